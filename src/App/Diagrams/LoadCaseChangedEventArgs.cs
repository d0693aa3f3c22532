/*
 * Event data for a load-case change, carrying the load case and whether the change should be
 * silent.
 */
using System;
using MeldaZa.Products.Wall.Model.Entities.Definitions;

namespace App.Diagrams
{
    internal sealed class LoadCaseChangedEventArgs(LoadCaseDefinitionModel loadCase, bool silentChange)
        : EventArgs
    {
        public LoadCaseDefinitionModel LoadCase { get; } = loadCase;
        public bool SilentChange { get; } = silentChange;
    }
}
