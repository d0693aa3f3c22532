/*
 * Names the six node freedoms: three translations and three rotations.
 */
namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results
{
    [System.Serializable]
    public enum DegreeOfFreedom
    {
        DX,
        DY,
        DZ,
        RX,
        RY,
        RZ
    }
}
