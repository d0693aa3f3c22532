/*
 * Sink for engine feedback that collects feedback items and receives text messages, notes, errors
 * with their exceptions, and progress stages given as EngineMessage values.
 */
using System;
using System.Collections.Generic;

using MeldaZa.Kernel.CoreAssets.Engine.Wall.Business;

namespace EngineSupport
{
    public interface IEngineEventSink
    {
        IList<EngineFeedbackItem> Items
        {
            get;
        }

        void WriteMessage(string message);
        void AddNoteItem(string message);
        void ReportError(string message, Exception exception);
        void WriteException(Exception exception);
        void ReportProgress(EngineMessage message);
    }
}
