/*
 * Names four ways reinforcement can be laid out in a stiffener.
 */
namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model
{
    [System.Serializable]
    public enum StiffenerReinforcementArrangement { LeftRight, TopBottom, Rectangle, Circle }
}
