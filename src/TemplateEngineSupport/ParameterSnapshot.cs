using System.Collections.Generic;

namespace TemplateEngineSupport
{
    /// <summary>
    /// Literal parameter values saved by TemplateEngine.BeginScope, by parameter key.
    /// </summary>
    internal sealed class ParameterSnapshot
    {
        public Dictionary<string, object> Parameters { get; } = new Dictionary<string, object>();
    }
}
