/*
 * Event data carrying a stiffener definition together with its extended section type, both fixed
 * at construction.
 */
using System;
using MeldaZa.Products.Wall.Editor.Stiffeners;
using MeldaZa.Products.Wall.Model.Entities.Definitions;

namespace App.Diagrams
{
    internal sealed class StiffenerDefinitionEventArgs(StiffenerDefinitionModel definition, StiffenerSectionTypeExt sectionType)
        : EventArgs
    {
        public StiffenerDefinitionModel Definition { get; } = definition;
        public StiffenerSectionTypeExt SectionType { get; } = sectionType;
    }
}
