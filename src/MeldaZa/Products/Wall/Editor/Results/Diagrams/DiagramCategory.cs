/*
 * Names the result diagram kinds, from stiffener internal forces to wall concrete shear, with None
 * meaning no diagram.
 */
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results;

namespace MeldaZa.Products.Wall.Editor.Results.Diagrams
{
    internal enum DiagramCategory
    {
        None,
        StiffenerInternalForce,
        WallCrossSectionalForce,
        WallConcreteShearForce
    }
}
