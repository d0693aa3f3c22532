/*
 * Names the supported design codes; Undefined is minus one, so the default value zero already
 * means a real code.
 */
namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model
{
    [System.Serializable]
    public enum DesignCodes
    {
        Undefined = -1,

        ACI02 = 0,
        CSA94 = 1,
        ACI05 = 2,
        CSA04 = 3,
        ACI08 = 4,
        ACI11 = 5,
        CSA14 = 6,
        ACI14 = 7
    }
}
