namespace DiagramKinds
{
	/// <summary>
	/// What a result diagram plots. Each category is one contiguous block (DiagramCategoryMapper
	/// tests ranges): stiffener internal forces Mmb..ShElStiff, wall cross-sectional forces
	/// NuxMembrane..NuxyTotal, concrete shear VuzX..VuzY. The long names the tree items use are the
	/// same members as the short names the renderers use.
	/// </summary>
	internal enum DiagramType
	{
		None,

		Mmb,
		SPx,
		SPy,
		SPz,
		STx,
		SMy,
		SMz,
		ShElStiff,

		NuxMembrane,
		Nuy,
		Vux,
		Vuz,
		Mux,
		Muy,
		Muz,
		NuxyTotal,

		VuzX,
		InPlaneConcreteShear,
		WallConcreteShearStrengthOutOfPlaneShear,
		WallVERUInterceptAtAxial,
		LoadZ,
		VuzY,

		StiffenerInternalForceNx = SPx,
		StiffenerInternalForceVy = SPy,
		StiffenerInternalForceVz = SPz,
		StiffenerInternalForceTx = STx,
		StiffenerInternalForceMy = SMy,
		StiffenerInternalForceMz = SMz,
		WallCrossSectionalForceNuy = Nuy,
		WallCrossSectionalForceVux = Vux,
		WallCrossSectionalForceVuz = Vuz,
		WallCrossSectionalForceMux = Mux,
		WallCrossSectionalForceMuy = Muy,
		WallCrossSectionalForceMuz = Muz,
		WallConcreteShearStrengthInPlaneShear = InPlaneConcreteShear
	}
}
