/*
 * Collects the stiffener definitions to store for a wall. At construction it makes one base
 * definition for each stiffener section of the document. FindOrCreateDefinition picks a base by an
 * element's section index for one direction, then builds a definition from it with labels that
 * other indices select from the model. It reuses a matching entry in FinalDefinitions or adds the
 * new definition there. AddFinalDefinitions adds base definitions whose label is not yet taken, so
 * the order of the two calls decides which definition keeps a shared label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CadDocument;
using CoreUtilities;
using LegacyRecords;
using MeldaZa.CoreAssets.AppManager.Wall.Core;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;

namespace MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy
{
    internal sealed class StiffenerDefinitionsHelper
    {
      private readonly WallStorageModel model;
      private readonly WallDocument document;
      private readonly List<StiffenerDefinition> finalDefinitions = new List<StiffenerDefinition>();
      private readonly List<StiffenerDefinition> baseDefinitions = new List<StiffenerDefinition>();

      public StiffenerDefinitionsHelper(WallStorageModel model, WallDocument document)
      {
        this.model = model ?? throw new ArgumentNullException(nameof (model));
        this.document = document ?? throw new ArgumentNullException(nameof (document));
        // Base definitions keep the order of the sections, because FindOrCreateDefinition looks
        // them up by the element's SectionX or SectionY as a position.
        BaseDefinitions.AddRange(document.WallData.StiffenerSections.Select<Entities.StiffenerSection, StiffenerDefinition>(section => new StiffenerDefinition(section)));
      }

      public List<StiffenerDefinition> FinalDefinitions => this.finalDefinitions;

      public List<StiffenerDefinition> BaseDefinitions => this.baseDefinitions;

      public void AddFinalDefinitions()
      {
        foreach (StiffenerDefinition baseDefinition in BaseDefinitions)
        {
          StiffenerDefinition stiff = baseDefinition;
          // Labels are compared with AssignmentsHelper.AreEqual; if two bases share a label, only
          // the first one is added.
          if (!FinalDefinitions.Any<StiffenerDefinition>(d => AssignmentsHelper.AreEqual(d.Label, stiff.Label)))
            FinalDefinitions.Add(stiff);
        }
      }

      public StiffenerDefinition FindOrCreateDefinition(GridElement element, bool isX)
      {
        short sectionIndex = isX ? element.SectionX : element.SectionY;
        // A negative section index means no stiffener in this direction, and an index past the end
        // also returns null below.
        if (sectionIndex < 0)
          return null;
        StiffenerDefinition stiffenerDefinitionAdjusted = BaseDefinitions.ElementAtOrDefault<StiffenerDefinition>(sectionIndex);
        if (stiffenerDefinitionAdjusted == null)
          return null;
        short concreteIndex = isX ? element.ConcreteX : element.ConcreteY;
        short crackingIndex = isX ? element.StiffCrakingX : element.StiffCrakingY;
        short criteriaIndex = isX ? element.StiffCriteriaX : element.StiffCriteriaY;
        short steelIndex = isX ? element.SteelX : element.SteelY;
        StiffenerDefinition definition = new StiffenerDefinition(stiffenerDefinitionAdjusted);
        // ElementAtOrDefault gives null for a negative or out-of-range index, so such an index
        // leaves that label null instead of throwing.
        definition.ConcreteLabel = model.ConcreteDefinitions.ElementAtOrDefault<ConcreteDefinition>(concreteIndex)?.Label;
        definition.DesignCriteriaLabel = model.StiffenerDesignCriteriaDefinitions.ElementAtOrDefault<StiffenerDesignCriteriaDefinition>(criteriaIndex)?.Label;
        definition.CrackingCoefficientsLabel = model.StiffenerCrackingCoefficientDefinitions.ElementAtOrDefault<StiffenerCrackingCoefficientDefinition>(crackingIndex)?.Label;
        definition.ReinforcementLabel = model.ReinforcementDefinitions.ElementAtOrDefault<ReinforcementDefinition>(steelIndex)?.Label;
        // A definition already present with the same properties and assignments is returned, so
        // elements that resolve to the same indices share one instance.
        StiffenerDefinition existingDefinition = FinalDefinitions.FirstOrDefault<StiffenerDefinition>(d => d.PropertiesMatch(definition) && d.AssignmentsMatch(definition));
        if (existingDefinition != null)
          return existingDefinition;
        if (!FinalDefinitions.Any<StiffenerDefinition>(d => AssignmentsHelper.AreEqual(d.Label, definition.Label)))
        {
          FinalDefinitions.Add(definition);
          return definition;
        }
        // When the label is taken by a definition that differs, the new one gets the next code
        // after all existing labels, using StiffenerDefinition.LabelPrefix.
        List<string> existingLabels = FinalDefinitions.Select<StiffenerDefinition, string>(d => d.Label).ToList<string>();
        definition.Label = LabelSequencer.GetNextPrefixedCode(existingLabels, StiffenerDefinition.LabelPrefix);
        FinalDefinitions.Add(definition);
        return definition;
      }
    }
}
