/*
 * Tells whether loads are at service level or at ultimate level.
 */
namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model
{
    [System.Serializable]
    public enum LoadLevel { Service, Ultimate }
}
