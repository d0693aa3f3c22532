/*
 * Classifies a diagram type by testing whether it falls inside one of three inclusive ranges of
 * DiagramType, checked in order: stiffener forces, wall cross-sectional forces, then wall concrete
 * shear. A type outside all three ranges maps to None.
 */
namespace DiagramKinds
{
	using MeldaZa.Products.Wall.Editor.Results.Diagrams;

	internal static class DiagramCategoryMapper
	{
		public static DiagramCategory CategoryOf(DiagramType diagramType)
		{
			if (IsStiffenerForceType(diagramType))
				return DiagramCategory.StiffenerInternalForce;
			if (IsCrossSectionalForceType(diagramType))
				return DiagramCategory.WallCrossSectionalForce;
			if (IsConcreteShearForceType(diagramType))
				return DiagramCategory.WallConcreteShearForce;
			return DiagramCategory.None;
		}

		public static bool IsStiffenerForceType(this DiagramType diagramType)
		{
			// The range comparisons depend on each group's members being declared contiguously in
			// DiagramType, between the two bounds named in each method.
			return diagramType >= DiagramType.Mmb && diagramType <= DiagramType.ShElStiff;
		}

		public static bool IsCrossSectionalForceType(this DiagramType diagramType)
		{
			return diagramType >= DiagramType.NuxMembrane && diagramType <= DiagramType.NuxyTotal;
		}

		public static bool IsConcreteShearForceType(this DiagramType diagramType)
		{
			return diagramType >= DiagramType.VuzX && diagramType <= DiagramType.VuzY;
		}
	}
}
