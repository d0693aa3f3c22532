/*
 * Holds a named load combination as an ordered list of load-case coefficients that can be added,
 * removed, reordered or cleared by load case. Building from load case definitions gives a new id
 * and adds one coefficient per distinct case. Building from prebuilt coefficients takes the list
 * as given. Copying from another definition or data object keeps its id and wraps each coefficient
 * anew. ModelCopy goes through the data-copy constructor, and ToDefinition passes the model to
 * LoadCombinationDefinition through its definition interface.
 */
#region usings

using System;
using System.Collections.Generic;
using System.Linq;

using Data.Validation;
using MeldaZa.Products.Wall.Model.Validation.Core;

using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;

#endregion

namespace MeldaZa.Products.Wall.Model.Entities.Definitions
{
  [Validator(typeof(ILoadCombinationValidator), false)]
  internal sealed class LoadCombinationDefinitionModel : ValidatedModel, IDefinition, ILoadCombinationData, ILoadCombinationDefinition
  {
    #region private fields

    private string _label;
    private string _guid;
    /// <summary>
    /// Order is meaningful and is what MoveLoadCaseDefinition changes; LoadCaseCoefficients returns
    /// this same list, so edits made through it change the model directly.
    /// </summary>
    private readonly List<LoadCaseCoefficientModel> _loadCaseCoefficients;

    #endregion

    #region constructor

    public LoadCombinationDefinitionModel(string label, IEnumerable<LoadCaseDefinitionModel> loadCaseDefinitions)
    {
      _label = label;
      // Each construction generates a fresh id, so two models built from the same input get
      // different Guids; the copy constructors keep the source's Guid instead.
      _guid = SchemaAndOptions.IdHelpers.GenerateId();

      if (loadCaseDefinitions == null)
      {
        throw new ArgumentNullException(nameof(loadCaseDefinitions));
      }

      _loadCaseCoefficients = new List<LoadCaseCoefficientModel>();
      foreach (var definition in loadCaseDefinitions)
      {
        // Going through AddLoadCaseDefinition means a case listed twice yields one coefficient,
        // and a null entry throws ArgumentNullException.
        AddLoadCaseDefinition(definition);
      }
    }

    public LoadCombinationDefinitionModel(string label, IEnumerable<LoadCaseCoefficientModel> loadCaseCoefficients)
    {
      _label = label;
      _guid = SchemaAndOptions.IdHelpers.GenerateId();

      if (loadCaseCoefficients == null)
      {
        throw new ArgumentNullException(nameof(loadCaseCoefficients));
      }

      // Only the sequence is copied: the coefficient objects stay shared with the caller, and
      // duplicate cases are not filtered out.
      _loadCaseCoefficients = loadCaseCoefficients.ToList();
    }

    public LoadCombinationDefinitionModel(ILoadCombinationDefinition other)
    {

      if (other == null)
      {
        throw new ArgumentNullException(nameof(other));
      }

      _label = other.Label;
      _guid = other.Guid;
      _loadCaseCoefficients = new List<LoadCaseCoefficientModel>();
      // Each coefficient is wrapped in a new LoadCaseCoefficientModel instead of reusing the
      // source's instance.
      _loadCaseCoefficients.AddRange(other.Coefficients.Select(a => new LoadCaseCoefficientModel(a)));
    }

    public LoadCombinationDefinitionModel(ILoadCombinationData other)
    {
      // Unlike the other copy constructor there is no null guard, so a null argument fails here on
      // the Label read.
      _label = other.Label;
      _guid = other.Guid;
      _loadCaseCoefficients = new List<LoadCaseCoefficientModel>();
      _loadCaseCoefficients.AddRange(other.LoadCaseCoefficients.Select(a => new LoadCaseCoefficientModel((ILoadCaseCoefficientData)a)));
    }

    #endregion

    #region public properties

    public string Label
    {
      get
      {
        return _label;
      }

      set
      {
        SetPropertyValue(ref _label, value, nameof(Label));
      }
    }

    public string Guid
    {
      get
      {
        return _guid;
      }

      set
      {
        SetProperty(ref _guid, value, nameof(Guid));
      }
    }

    /// <summary>
    /// A new list is built on every read, so adding to or removing from it leaves this model
    /// unchanged.
    /// </summary>
    IList<ILoadCaseCoefficient> ILoadCombinationDefinition.Coefficients => _loadCaseCoefficients.OfType<ILoadCaseCoefficient>().ToList();

    public IList<LoadCaseCoefficientModel> LoadCaseCoefficients => _loadCaseCoefficients;

    #endregion

    #region public method

    public void AddLoadCaseDefinition(LoadCaseDefinitionModel loadCaseDefinition)
    {
      if (loadCaseDefinition == null)
      {
        throw new ArgumentNullException(nameof(loadCaseDefinition));
      }

      // Matching is by load case, so adding a definition whose case already has a coefficient does
      // nothing.
      var loadCaseCoefficient = _loadCaseCoefficients.FirstOrDefault(lcc => lcc.LoadCase == loadCaseDefinition.Case);
      if (loadCaseCoefficient == null)
      {
        var coef = new LoadCaseCoefficientModel(loadCaseDefinition);
        _loadCaseCoefficients.Add(coef);
      }
    }

    public void RemoveLoadCaseDefinition(LoadCaseDefinitionModel loadCaseDefinition)
    {
      if (loadCaseDefinition == null)
      {
        throw new ArgumentNullException(nameof(loadCaseDefinition));
      }

      var loadCaseCoefficient = _loadCaseCoefficients.FirstOrDefault(lcc => lcc.LoadCase == loadCaseDefinition.Case);
      if (loadCaseCoefficient != null)
      {
        _loadCaseCoefficients.Remove(loadCaseCoefficient);
      }
    }

    public void MoveLoadCaseDefinition(LoadCaseDefinitionModel loadCaseDefinition, int index)
    {
      if (loadCaseDefinition == null)
      {
        throw new ArgumentNullException(nameof(loadCaseDefinition));
      }

      var coefToReorder = _loadCaseCoefficients.FirstOrDefault(lcc => lcc.LoadCase == loadCaseDefinition.Case);
      if (coefToReorder == null)
      {
        return;
      }

      int currentIndex = _loadCaseCoefficients.IndexOf(coefToReorder);
      if (index == currentIndex)
      {
        return;
      }

      // The target index counts positions after removal: with [A, B, C], moving A to 2 gives [B,
      // C] then [B, C, A].
      _loadCaseCoefficients.Remove(coefToReorder);

      // An index past the end, such as 5 for two remaining entries, appends; a negative index
      // makes Insert throw ArgumentOutOfRangeException.
      if (index > _loadCaseCoefficients.Count)
      {
        _loadCaseCoefficients.Add(coefToReorder);
      }
      else
      {
        _loadCaseCoefficients.Insert(index, coefToReorder);
      }
    }

    public void ClearLoadCases()
    {
      _loadCaseCoefficients.Clear();
    }

    public override object ModelCopy()
    {
      // The copy keeps this model's Guid, so the copy and the original share an id.
      return new LoadCombinationDefinitionModel((ILoadCombinationData)this);
    }

    public LoadCombinationDefinition ToDefinition()
    {
      return new LoadCombinationDefinition((ILoadCombinationDefinition)this);
    }

    #endregion
  }
}
