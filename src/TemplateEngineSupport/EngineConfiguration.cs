/*
 * Settings handed to TemplateEngine's constructor: the evaluator timeout, which defaults to 5
 * seconds, and a logger that stays null unless set.
 */
using System;
using MeldaZa.CoreAssets.Logger;

namespace TemplateEngineSupport
{
    public sealed class EngineConfiguration
    {
        private TimeSpan evaluatorTimeout = TimeSpan.FromSeconds(5.0);

        public TimeSpan EvaluatorTimeout
        {
            get
            {
                return evaluatorTimeout;
            }
            set
            {
                evaluatorTimeout = value;
            }
        }

        public ILogger Logger { get; set; }
    }
}
