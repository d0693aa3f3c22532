using System;
using System.Globalization;
using Jint;
using Jint.Native;
using Jint.Runtime;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine.DTO;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Storage;
using MeldaZa.CoreAssets.Logger;
using MeldaZa.CoreAssets.Units;
using TemplateEngineSupport;

namespace MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine
{
    /// <summary>
    /// Runs template JavaScript with Jint. Parameter values are script variables named by their
    /// keys. The geometry script fills the global "model" (an <see cref="EvaluationResult"/>; the
    /// storage entity types are reachable through importNamespace) and reads "unitSystem" and
    /// "designCode"; debug(text) and error(text) add messages to the result. Syntax errors surface
    /// as Esprima.ParserException and script errors as Jint JavaScriptException.
    /// </summary>
    internal sealed class TemplateEvaluator
    {
        private readonly ILogger logger;
        private readonly Func<UnitSystem> getUnitSystem;
        private readonly Func<DesignCode> getDesignCode;
        private readonly Jint.Engine engine;
        private EvaluationResult lastResult = new EvaluationResult();
        private DateTime evaluationTimestamp;

        public TemplateEvaluator(ILogger logger, Func<UnitSystem> getUnitSystem, Func<DesignCode> getDesignCode, TimeSpan timeout)
        {
            this.logger = logger;
            this.getUnitSystem = getUnitSystem;
            this.getDesignCode = getDesignCode;
            engine = new Jint.Engine(options => options.TimeoutInterval(timeout).AllowClr(typeof(WallStorageModel).Assembly));
            engine.SetValue("debug", new Action<object>(message => lastResult.DebugMessages.Add(new TemplateMessage(Convert.ToString(message, CultureInfo.InvariantCulture)))));
            engine.SetValue("error", new Action<object>(message => lastResult.Errors.Add(new TemplateMessage(Convert.ToString(message, CultureInfo.InvariantCulture)))));
        }

        public void RegisterFunction(string name, Action function)
        {
            engine.SetValue(name, function);
        }

        public void SetParameterValue(string key, object value)
        {
            engine.SetValue(key, value);
        }

        /// <summary>
        /// Evaluates an expression and returns its value as literal text ("true", "2.5", ...), or
        /// null when it has no value.
        /// </summary>
        public string GetCommand(string expression)
        {
            JsValue value = Run(expression);
            if (value.IsBoolean())
            {
                return value.AsBoolean() ? "true" : "false";
            }
            if (value.IsNumber())
            {
                return value.AsNumber().ToString("R", CultureInfo.InvariantCulture);
            }
            if (value.IsUndefined() || value.IsNull())
            {
                return null;
            }
            return TypeConverter.ToString(value);
        }

        public bool EvaluateIfCondition(string expression)
        {
            return TypeConverter.ToBoolean(Run(expression));
        }

        public bool EvaluateIfCondition(CodeItem code)
        {
            return EvaluateIfCondition(code.Code);
        }

        public void UpdateEvaluationTimestamp()
        {
            evaluationTimestamp = DateTime.Now;
        }

        public EvaluationResult GetLastEvaluationResult()
        {
            return lastResult;
        }

        /// <summary>
        /// Runs the geometry script into a new result.
        /// </summary>
        public EvaluationResult EvaluateTemplateModel(string code)
        {
            lastResult = new EvaluationResult();
            engine.SetValue("model", lastResult);
            engine.SetValue("unitSystem", getUnitSystem().ToString());
            engine.SetValue("designCode", getDesignCode().ToString());
            Run(code);
            return lastResult;
        }

        public void DumpToLog(string text)
        {
            logger?.Log(LoggingLevel.Debug, () => "Template evaluation of " + evaluationTimestamp.ToString("O", CultureInfo.InvariantCulture) + ": " + text);
        }

        private JsValue Run(string code)
        {
            code = code ?? string.Empty;
            new Esprima.JavaScriptParser().ParseScript(code);
            return engine.Execute(code).GetCompletionValue();
        }
    }
}
