/*
 * Holds one feedback entry of text, kind and optional exception; the exception defaults to null,
 * and each property stays settable after construction.
 */
using System;

namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.Business
{
    [Serializable]
    public sealed class EngineFeedbackItem
    {
        public EngineFeedbackItem(EngineFeedbackItemType type, string text, Exception exception = null)
        {
            this.Text = text;
            this.Type = type;
            this.Exception = exception;
        }

        public string Text { get; set; }

        public EngineFeedbackItemType Type { get; set; }

        public Exception Exception { get; set; }
    }
}
