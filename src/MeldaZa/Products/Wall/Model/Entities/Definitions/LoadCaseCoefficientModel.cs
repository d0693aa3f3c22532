/*
 * Pairs a load case with a numeric coefficient and a string Guid, keeping the case both as a name
 * and as a LoadCaseDefinitionModel. New coefficients get a freshly generated Guid. The copy
 * constructors carry the source Guid over, so a copy keeps the identity of its source.
 */
using System;
using Data.Validation;
using MeldaZa.Products.Wall.Model.Validation.Core;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;

namespace MeldaZa.Products.Wall.Model.Entities.Definitions;

[Validator(typeof(LoadCaseCoefficientDto), false)]
internal sealed class LoadCaseCoefficientModel : ValidatedModel, ILoadCaseCoefficientData, ILoadCaseCoefficient
{
    private LoadCaseDefinitionModel loadCaseDefinition;

    private double coefficient;

    private string loadCaseName;

    private string guid;

    /// <summary>
    /// Starts the coefficient at 0.0.
    /// </summary>
    public LoadCaseCoefficientModel(LoadCaseDefinitionModel loadCase)
        : this(loadCase, 0.0)
    {
    }

    public LoadCaseCoefficientModel(LoadCaseDefinitionModel loadCase, double coefficient)
    {
        // A null definition throws ArgumentNullException before any field is written; the name is
        // taken from the definition's Case.
        loadCaseDefinition = loadCase ?? throw new ArgumentNullException("loadCase");
        loadCaseName = loadCase.Case;
        this.coefficient = coefficient;
        guid = SchemaAndOptions.IdHelpers.GenerateId();
    }

    /// <summary>
    /// From stored data only the name, coefficient and Guid are known; the definition stays null
    /// until SetLoadCaseDefinition links it.
    /// </summary>
    public LoadCaseCoefficientModel(MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions.ILoadCaseCoefficient other)
    {
        _ = other ?? throw new ArgumentNullException("other");
        loadCaseName = other.LoadCase;
        coefficient = other.Coefficient;
        guid = other.Guid;
    }

    public LoadCaseCoefficientModel(ILoadCaseCoefficientData other)
    {
        _ = other ?? throw new ArgumentNullException("other");
        // The definition instance is shared with other, not copied.
        loadCaseDefinition = other.LoadCaseDefinition;
        loadCaseName = other.LoadCase;
        coefficient = other.Coefficient;
        guid = other.Guid;
    }

    public string LoadCase
    {
        get
        {
            return loadCaseName;
        }
        set
        {
            SetProperty(ref loadCaseName, value, "LoadCase");
        }
    }

    public LoadCaseDefinitionModel LoadCaseDefinition
    {
        get
        {
            return loadCaseDefinition;
        }
        set
        {
            if (loadCaseDefinition != value)
            {
                // The changing notice is raised before the fields move; the LoadCase setter then
                // raises its own notice.
                RaisePropertyChanging("LoadCaseDefinition");
                loadCaseDefinition = value;
                LoadCase = value?.Case;
                RaisePropertyChanged("LoadCaseDefinition");
            }
        }
    }

    public double Coefficient
    {
        get
        {
            return coefficient;
        }
        set
        {
            SetPropertyValue(ref coefficient, value, "Coefficient");
        }
    }

    public string Guid
    {
        get
        {
            return guid;
        }
        set
        {
            SetProperty(ref guid, value, "Guid");
        }
    }

    public void SetLoadCaseDefinition(LoadCaseDefinitionModel definition, bool raiseNotifications)
    {
        // Writes fields directly, skipping the equality guards; notices are raised only when
        // raiseNotifications is true.
        loadCaseDefinition = definition;
        loadCaseName = definition?.Case;
        if (raiseNotifications)
        {
            RaisePropertyChanged("LoadCaseDefinition");
            RaisePropertyChanged("LoadCase");
        }
    }
}
