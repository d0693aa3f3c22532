/*
 * Runs a template model through a TemplateEvaluator that holds the live parameter values. Callers
 * set values with ApplyEffectiveValues, ApplyOverrides or SetParameterValue, then call Evaluate.
 * Evaluate runs the geometry code, merges the result into a freshly built base wall model,
 * recomputes grid spacing and validates the model. The evaluator reads the unit system and design
 * code from Model through delegates each time. BeginScope and EndScope share a stack of parameter
 * snapshots, so values can be changed temporarily and restored in nested last-in first-out order.
 * Read-only flags, overrides and validators also run as expressions on the same evaluator, so they
 * see the currently set values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using App.UnitDisplay;
using App.WallModelValidation;
using DesignCodeSupport;
using Failures;
using MeldaZa.CoreAssets;
using MeldaZa.CoreAssets.AppManager.Wall.Helpers;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine.DTO;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine.Runtime;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Storage;
using MeldaZa.CoreAssets.GUI.Framework.Core;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Units;
using TemplateEngineSupport;
using TemplateParsing;
using TemplateResults;

namespace MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine
{
    /// <summary>
    /// Evaluates a <see cref="TemplateEngineModel"/>
    /// </summary>
    public sealed class TemplateEngine
    {
        /// <summary>
        /// Used by Evaluate only when its caller asks for it; otherwise CreateDefaultBaseModel
        /// builds the base.
        /// </summary>
        private readonly global::System.Func<global::MeldaZa.CoreAssets.AppManager.Wall.StorageModel.WallStorageModel> createBaseModel;

        private readonly TemplateEvaluator templateEvaluator;

        private readonly TemplateEngineModel model;

        /// <summary>
        /// Snapshots pushed by BeginScope and popped by EndScope; the top belongs to the innermost
        /// open scope.
        /// </summary>
        private readonly global::System.Collections.Generic.Stack<global::TemplateEngineSupport.ParameterSnapshot> states;

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateEngine"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="baseModelFactory">The base model </param>
        /// <param name="configuration">The configuration.</param>
        public TemplateEngine(TemplateEngineModel model, global::System.Func<global::MeldaZa.CoreAssets.AppManager.Wall.StorageModel.WallStorageModel> baseModelFactory, EngineConfiguration configuration)
        {
            states = new global::System.Collections.Generic.Stack<global::TemplateEngineSupport.ParameterSnapshot>();
            createBaseModel = baseModelFactory;
            this.model = model;
            // Method groups rather than values are passed, so the evaluator picks up later changes
            // to Model.UnitSystem and Model.DesignCode.
            templateEvaluator = new TemplateEvaluator(configuration.Logger, GetUnitSystem, GetDesignCode, configuration.EvaluatorTimeout);
            // DumpParameterValues is callable from template code only on a development machine.
            if (global::MeldaZa.CoreAssets.GUI.Framework.Core.DevelopmentHelper.ExecutesOnDevelopmentMachine())
            {
                templateEvaluator.RegisterFunction("DumpParameterValues", DumpParameterValues);
            }
        }

        public TemplateEngineModel Model => model;

        /// <summary>
        /// Saves the current literal parameter values of the template engine. Call <see cref="EndScope" /> to restore them
        /// </summary>
        /// <returns>
        /// A disposable object
        /// </returns>
        public global::System.IDisposable BeginScope()
        {
            global::TemplateEngineSupport.ParameterSnapshot parameterSnapshot = new global::TemplateEngineSupport.ParameterSnapshot();
            foreach (ParameterRuntime allParameter in Model.AllParameters)
            {
                // The current value is read back as command text and kept only if it parses as a
                // literal of the parameter's type. Parameters whose text does not parse are left
                // out of the snapshot and are therefore not restored by EndScope.
                string command = templateEvaluator.GetCommand(allParameter.Definition.Key);
                if (global::TemplateParsing.TemplateValueParser.TryParseParameterValue(allParameter.Definition.Type, command, out ParameterValue literalValue))
                {
                    parameterSnapshot.Parameters[allParameter.Definition.Key] = literalValue.ToValue(allParameter.Definition.Type);
                }
            }
            // The returned scope calls EndScope on Dispose, so a using block restores the values
            // even if its body throws.
            states.Push(parameterSnapshot);
            return new ParameterScope(this);
        }

        /// <summary>
        /// Restores the state that has been saved by <see cref="BeginScope" />
        /// </summary>
        public void EndScope()
        {
            // Stack.Pop throws InvalidOperationException when no scope is open, so each EndScope
            // must match an earlier BeginScope.
            global::TemplateEngineSupport.ParameterSnapshot parameterSnapshot = states.Pop();
            if (parameterSnapshot == null)
            {
                return;
            }
            // Only snapshot entries are written back; parameters outside the snapshot keep
            // whatever value they have now.
            foreach (global::System.Collections.Generic.KeyValuePair<string, object> parameter in parameterSnapshot.Parameters)
            {
                templateEvaluator.SetParameterValue(parameter.Key, parameter.Value);
            }
        }

        /// <summary>
        /// Collects the errors and debug messages of the last evaluation
        /// </summary>
        public TemplateRunResult GetEvaluationResult()
        {
            TemplateRunResult runResult = new TemplateRunResult();
            // Reports the evaluator's last recorded run; no evaluation happens here.
            EvaluationResult evaluationResult = templateEvaluator.GetLastEvaluationResult();
            runResult.Errors.AddRange(evaluationResult.Errors);
            runResult.DebugMessages.AddRange(evaluationResult.DebugMessages);
            return runResult;
        }

        /// <summary>
        /// Executes the template engine model
        /// </summary>
        /// <param name="useBaseModelFactory">Flag indicating whether to start from the base model factory passed to the constructor</param>
        /// <returns>
        /// Execution report
        /// </returns>
        public TemplateRunResult Evaluate(bool useBaseModelFactory = false)
        {
            templateEvaluator.UpdateEvaluationTimestamp();
            EvaluationResult templateEvaluationResult = templateEvaluator.EvaluateTemplateModel(Model.Definition.Geometry.Code);
            TemplateRunResult runResult = new TemplateRunResult();
            // The base model comes from the constructor's factory only when useBaseModelFactory is
            // true; otherwise it is built from Model.DesignCode and Model.UnitSystem.
            FinalModelMerger finalModelMerger = new FinalModelMerger(useBaseModelFactory ? createBaseModel : CreateDefaultBaseModel);
            runResult.Model = finalModelMerger.Merge(templateEvaluationResult);
            // Grid lines are appended after the merge and before the UpdateSpacing calls below,
            // which read them from the model.
            runResult.Model.GridLines.AddRange(templateEvaluationResult.GridLines);
            runResult.Errors.AddRange(templateEvaluationResult.Errors);
            runResult.DebugMessages.AddRange(templateEvaluationResult.DebugMessages);
            runResult.ParameterNames.AddRange(Model.AllParameters.Select((ParameterRuntime p) => new TemplateParameterName(p)));
            runResult.ColoredZones.AddRange(templateEvaluationResult.ColoredZones);
            // Spacing is recomputed separately for horizontal and vertical lines, so each family
            // is spaced only against lines of its own orientation.
            global::MeldaZa.CoreAssets.AppManager.Wall.Helpers.GridHelperCore.UpdateSpacing(runResult.Model.GridLines.Where((global::MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others.GridLine gl) => gl.IsHorizontal).OfType<global::MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others.IGridLine>().ToList());
            global::MeldaZa.CoreAssets.AppManager.Wall.Helpers.GridHelperCore.UpdateSpacing(runResult.Model.GridLines.Where((global::MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others.GridLine gl) => !gl.IsHorizontal).OfType<global::MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others.IGridLine>().ToList());
            // Validation problems land in ResultValidationFailures or Errors on the report;
            // ValidateResult catches its own exceptions, so Evaluate returns the report instead of
            // throwing from validation.
            ValidateResult(runResult, runResult.Model);
            return runResult;
        }

        /// <summary>
        /// Evaluates the read-only status of all template model parameters
        /// </summary>
        public void UpdateReadOnlyFlags()
        {
            foreach (ParameterRuntime allParameter in Model.AllParameters)
            {
                // An empty or whitespace expression means editable; otherwise the expression is
                // evaluated against the values currently set.
                allParameter.IsReadOnly = !string.IsNullOrWhiteSpace(allParameter.Definition.IsReadOnlyExpression) && EvaluateCondition(allParameter.Definition.IsReadOnlyExpression);
            }
        }

        /// <summary>
        /// Evaluates the parameters override values
        /// </summary>
        public void ApplyOverrides()
        {
            // Flags are refreshed first because both loops below depend on IsReadOnly.
            UpdateReadOnlyFlags();
            foreach (ParameterRuntime allParameter in Model.AllParameters)
            {
                // Editable parameters get their effective values first, so the override
                // expressions evaluated next see the user's values.
                if (!allParameter.IsReadOnly)
                {
                    SetParameterValue(allParameter.Definition.Key, allParameter.EffectiveValue);
                }
            }
            // Overrides run in ParameterOverrideOrder, so an override can use a read-only
            // parameter set by an earlier one. If B's expression uses A and A has the lower order,
            // B sees A's new value.
            foreach (ParameterRuntime item in Model.AllParameters.OrderBy((ParameterRuntime p) => p.ParameterOverrideOrder))
            {
                if (item.IsReadOnly && !string.IsNullOrWhiteSpace(item.ParameterOverrideExpression))
                {
                    string command = ResolveExpression(item.ParameterOverrideExpression);
                    // If the resolved text does not parse as the parameter's type, the parameter
                    // keeps its previous value and nothing is reported.
                    if (global::TemplateParsing.TemplateValueParser.TryParseParameterValue(item.Definition.Type, command, out ParameterValue literalValue))
                    {
                        object objectValue = literalValue.ToValue(item.Definition.Type);
                        SetParameterValue(item.Definition.Key, objectValue);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the initial values of the parameters
        /// </summary>
        public void ApplyEffectiveValues()
        {
            // Sets every parameter, read-only ones included, to its effective value without
            // evaluating any expression.
            foreach (ParameterRuntime allParameter in Model.AllParameters)
            {
                SetParameterValue(allParameter.Definition.Key, allParameter.EffectiveValue);
            }
        }

        /// <summary>
        /// Sets a value for a parameter
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public void SetParameterValue(string key, object value)
        {
            templateEvaluator.SetParameterValue(key, value);
        }

        /// <summary>
        /// Evaluates a boolean expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns>True/false result of the evaluation</returns>
        public bool EvaluateCondition(string expression)
        {
            return templateEvaluator.EvaluateIfCondition(expression);
        }

        /// <summary>
        /// Returns the evaluator's command text for an expression or parameter key; ApplyOverrides
        /// and BeginScope parse this text back into typed values.
        /// </summary>
        public string ResolveExpression(string expression)
        {
            return templateEvaluator.GetCommand(expression);
        }

        /// <summary>
        /// Sets the value of a parameter and validates it
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>TRUE if the value is acceptable. FALSE otherwise</returns>
        public bool TryValidateParameter(string key, object value, out string errorMessage)
        {
            errorMessage = null;
            // A key that matches no parameter returns false with errorMessage left null, so
            // callers cannot rely on a message being present.
            ParameterRuntime parameterRuntime = Model.AllParameters.FirstOrDefault((ParameterRuntime r) => r.Definition.Key == key);
            if (parameterRuntime == null)
            {
                return false;
            }
            // The value is applied before checking and stays applied even when validation fails.
            SetParameterValue(key, value);
            // Checks run as lower bound, then upper bound, then custom validators; the first
            // failure stops the rest and supplies the message.
            if (!ValidateRange(parameterRuntime, parameterRuntime.Definition.LowerRangeValidator.Code, out errorMessage))
            {
                return false;
            }
            if (!ValidateRange(parameterRuntime, parameterRuntime.Definition.UpperRangeValidator.Code, out errorMessage))
            {
                return false;
            }
            foreach (ValidatorDefinition validator in parameterRuntime.Definition.Validators)
            {
                if (!templateEvaluator.EvaluateIfCondition(validator.Code))
                {
                    // Custom validator messages are localized to Model.LanguageCode, while range
                    // messages come straight from the rule.
                    errorMessage = LocalizationService.GetLocalizedValue(validator.Message, Model.LanguageCode);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds an otherwise default storage model that carries only the given unit system and
        /// design code, and converts it to a validation context.
        /// </summary>
        public static ValidationContext2 CreateWallModelSettings(UnitSystem unitSystem, DesignCode designCode)
        {
            return WallStorageExtensions.ToReportModel(new WallStorageModel
            {
                ModelInfo =
                {
                    UnitSystem = unitSystem,
                    DesignCode = designCode
                }
            });
        }

        private void DumpParameterValues()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("Bound parameter values:");
            foreach (ParameterRuntime allParameter in Model.AllParameters)
            {
                string text;
                // Each parameter is read in its own try, so one failing read is logged as a FAIL
                // line instead of stopping the dump.
                try
                {
                    text = templateEvaluator.GetCommand(allParameter.Definition.Key);
                }
                catch (global::System.Exception ex)
                {
                    text = "<< FAIL >> - " + ex.ExceptionToFullString();
                }
                stringBuilder.AppendLine(allParameter.Definition.Key + ":\t" + text);
            }
            templateEvaluator.DumpToLog(stringBuilder.ToString());
        }

        private void ValidateResult(TemplateRunResult report, WallStorageModel final)
        {
            try
            {
                ValidationContext2 validationContext = WallStorageExtensions.ToReportModel(final);
                // Load requirements are not checked when validating a template result.
                validationContext.ValidateLoadsRequirements = false;
                global::FluentValidation.Results.ValidationResult validationResult = new MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.WallStorageModelValidator(validationContext).Validate(final);
                if (!validationResult.IsValid)
                {
                    report.ResultValidationFailures.AddRange(validationResult.Errors);
                }
            }
            catch (global::System.Exception e)
            {
                // Any exception while building the context or validating becomes a localized error
                // message on the report.
                report.Errors.Add(new global::MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine.DTO.TemplateMessage("Could not validate execution result".Localize(true) + e.ExceptionToFullString()));
            }
        }

        private bool ValidateRange(ParameterRuntime parameterRuntime, string expression, out string errorMessage)
        {
            errorMessage = null;
            // Rules are built for the model's current unit system on every call.
            ValidationRuleProvider validationRuleProvider = new ValidationRuleProvider(Model.UnitSystem);
            ValidationRule validationRule = validationRuleProvider.ValidateRange(parameterRuntime.Definition.Key, expression);
            // A rule is skipped when it is null or lacks execution code or an error message;
            // otherwise the range fails when its condition evaluates to false.
            if (validationRule != null && !string.IsNullOrWhiteSpace(validationRule.ExecutionCode) && !string.IsNullOrWhiteSpace(validationRule.ErrorMessage) && !templateEvaluator.EvaluateIfCondition(new global::MeldaZa.CoreAssets.AppManager.Wall.Templates.Storage.CodeItem(validationRule.ExecutionCode)))
            {
                errorMessage = validationRule.ErrorMessage;
                return false;
            }
            return true;
        }

        private UnitSystem GetUnitSystem()
        {
            return Model.UnitSystem;
        }

        private DesignCode GetDesignCode()
        {
            return Model.DesignCode;
        }

        private WallStorageModel CreateDefaultBaseModel()
        {
            return WallModelFactory.CreateBaseModel(Model.DesignCode, Model.UnitSystem, true);
        }

        /// <summary>
        /// Returned by BeginScope; disposing it pops and restores the latest snapshot, whichever
        /// scope pushed it.
        /// </summary>
        private sealed class ParameterScope : global::System.IDisposable
        {
            private readonly TemplateEngine engine;

            public ParameterScope(TemplateEngine engine)
            {
                this.engine = engine;
            }

            public void Dispose()
            {
                engine.EndScope();
            }
        }
    }
}
