/*
 * Holds the wall model for the definitions and lets the definitions be reset.
 */
using MeldaZa.Products.Wall.Model;

namespace MeldaZa.Products.Wall.ViewModels.Definitions
{
    interface IDefinitionsContext
    {
        WallModel Model { get; set; }

        void ResetDefinitions();
    }
}
