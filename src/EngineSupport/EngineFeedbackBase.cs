/*
 * Collects engine feedback into one list that Items exposes directly rather than as a copy.
 * Messages and notes become Info entries without an exception, and errors become Error entries
 * carrying theirs. Bare exceptions and progress messages are dropped unless a subclass overrides
 * them.
 */
using global::MeldaZa.Kernel.CoreAssets.Engine.Wall.Business;
using System;
using System.Collections.Generic;

namespace EngineSupport;

internal abstract class EngineFeedbackBase : IEngineEventSink
{
    public IList<EngineFeedbackItem> Items => this.items;

    public virtual void WriteMessage(string text)
    {
        this.items.Add(new EngineFeedbackItem(EngineFeedbackItemType.Info, text, null));
    }

    /// <summary>
    /// Notes route through WriteMessage, so overriding WriteMessage also changes how notes are
    /// recorded.
    /// </summary>
    public virtual void AddNoteItem(string text) => WriteMessage(text);

    public virtual void ReportError(string text, Exception exception)
    {
        this.items.Add(new EngineFeedbackItem(EngineFeedbackItemType.Error, text, exception));
    }

    public virtual void WriteException(Exception exception)
    {
    }

    public virtual void ReportProgress(EngineMessage message)
    {
    }

    protected EngineFeedbackBase()
    {
    }

    private readonly List<EngineFeedbackItem> items = new List<EngineFeedbackItem>();
}
