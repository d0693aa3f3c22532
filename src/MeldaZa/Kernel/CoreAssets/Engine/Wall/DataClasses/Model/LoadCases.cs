/*
 * Names up to twenty-six load cases by the letters A to Z.
 */
namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model
{
    [System.Serializable]
    public enum LoadCases
    {
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }
}
