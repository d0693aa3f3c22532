using System;
using System.Collections.Generic;

using MeldaZa.Kernel.CoreAssets.Engine.Wall.Business;

namespace EngineSupport
{
    /// <summary>
    /// Items is exposed as a mutable IList, so callers can add or remove entries outside the Add
    /// methods.
    /// </summary>
    public interface IEngineEventSink
    {
        IList<EngineFeedbackItem> Items
        {
            get;
        }

        void AddInfo(string message);
        void AddError(string message, Exception exception);
        void AddException(Exception exception);
        void Report(EngineMessage message);
    }
}
