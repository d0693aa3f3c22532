/*
 * Names the two shear directions, along Y and along Z.
 */
namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results
{
    [System.Serializable]
    public enum ShearDirection
    {
        DIR_Y,
        DIR_Z
    };
}
