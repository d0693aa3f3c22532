/*
 * Event data for a slab type change, carrying the plate definition and its new shape type.
 */
using System;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.Products.Wall.Model.Entities.Definitions;

namespace App.Diagrams
{
    internal sealed class SlabTypeChangedEventArgs(PlateDefinitionModel slab, ShapeType slabType)
        : EventArgs
    {
        public PlateDefinitionModel Slab { get; } = slab;
        public ShapeType SlabType { get; } = slabType;
    }
}
