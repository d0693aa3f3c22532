/*
 * Holds the settings for a legacy import and the event payload that reports which import stage has
 * been reached.
 */
using System;

namespace CadDocument
{
    public sealed class ImportProgressInfo : EventArgs
    {
        private readonly EditorSlot _progress;

        public ImportProgressInfo(EditorSlot progress)
        {
            _progress = progress;
        }

        public EditorSlot Progress => _progress;
    }

    public sealed class ImportOptions
    {
        public bool MergeSimilarElements { get; set; }

        public int LargeNumberOfElementsThreshold { get; set; }
        
        public bool EnableValidation { get; set; } = true;

        /// <summary>
        /// The legacy import overwrites this on every call, so any value a caller sets is replaced.
        /// </summary>
        public bool ForceMergeElements { get; set; }

        /// <summary>
        /// A static, mutable field; the constructor copies it, so changing it affects only options
        /// created afterwards.
        /// </summary>
        public static int DefaultLargeNumberOfElementsThreshold = 2000;
        public ImportOptions()
        {
            LargeNumberOfElementsThreshold = DefaultLargeNumberOfElementsThreshold;
        }
    }
}
