/*
 * Reports whether analytical change detection is off, and suspends it through a returned
 * IDisposable.
 */
using System;

namespace EditorSupport
{
    internal interface IAnalyticalScopeGuard
    {
        bool IsAnalyticalChangesDetectionDisabled { get; }

        bool ScopeAffectSolver { get; }

        IDisposable DisableAnalyticalChangesDetection(bool refresh = true);
    }
}
