using Telerik.Windows.Controls;
using Telerik.Windows.Documents.Fixed;
using Telerik.Windows.Documents.Fixed.Model;
using System;
using System.Reflection;
using System.Windows;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Application
{
    /// <summary>
    /// Provides helper methods for <see cref="RadPdfViewer"/>
    /// </summary>
    public static class RadPdfViewerHelper
    {
        /// <summary>
        /// Reads a non-public field of FixedDocumentViewerBase by name; the field is looked up
        /// once, on first use.
        /// </summary>
        private static readonly Lazy<FieldInfo> IsBusyField = new Lazy<FieldInfo>(() => typeof(FixedDocumentViewerBase).GetField("isBusy", BindingFlags.NonPublic | BindingFlags.Instance));

        /// <summary>
        /// Sets the specified document to the viewer.
        /// </summary>
        /// <param name="viewer">The viewer.</param>
        /// <param name="document">The document.</param>
        public static void SetDocument(this RadPdfViewer viewer, RadFixedDocument document)
        {
            if (viewer == null)
            {
                throw new ArgumentNullException(nameof(viewer));
            }

            // Assigning the same instance again is skipped.
            if (viewer.Document == document)
            {
                return;
            }

            viewer.Document = document;
        }

        /// <summary>
        /// Sets the specified documentSource to the viewer.
        /// </summary>
        /// <param name="viewer">The viewer.</param>
        /// <param name="source">The document source.</param>
        public static void SetDocumentSource(this RadPdfViewer viewer, FixedDocumentStreamSource source)
        {
            if (viewer == null)
            {
                throw new ArgumentNullException(nameof(viewer));
            }

            if (viewer.DocumentSource == source)
            {
                return;
            }

            // Allows 20 retries at half-second delays before the source is assigned regardless.
            TrySetDocumentSource(20, viewer, source, 0);
        }

        /// <summary>
        /// Gives the viewer the document source to show; null clears the viewer.
        /// </summary>
        public static void SetPdfDataProvider(RadPdfViewer viewer, FixedDocumentStreamSource provider)
        {
            if (viewer == null)
            {
                return;
            }

            viewer.DocumentSource = provider;
            if (provider == null)
            {
                viewer.Document = null;
            }
        }

        /// <summary>
        /// Determines whether this instance is busy.
        /// </summary>
        /// <param name="viewer">The viewer.</param>
        public static bool IsViewerBusy(this RadPdfViewer viewer)
        {
            if (viewer == null)
            {
                throw new ArgumentNullException(nameof(viewer));
            }

            return (bool)IsBusyField.Value.GetValue(viewer);
        }

        /// <summary>
        /// The attempt count starts at 0. While the viewer reports busy, each check passes a 0.5 s
        /// delay. At attempt 20 the delayed call assigns the source, so at most 21 delays, about
        /// 10.5 s, pass before the source is set even if the viewer is still busy.
        /// </summary>
        private static void TrySetDocumentSource(int maxAttempts, RadPdfViewer viewer, FixedDocumentStreamSource source, int attempt)
        {
            if (IsViewerBusy(viewer))
            {
                LayoutHelper.DelayOperation(TimeSpan.FromSeconds(0.5), () =>
                {
                    if (IsViewerBusy(viewer) && attempt < maxAttempts)
                    {
                        TrySetDocumentSource(maxAttempts, viewer, source, attempt + 1);
                    }
                    else
                    {
                        viewer.DocumentSource = source;
                    }
                });
            }
            else
            {
                // An idle viewer gets the source at once.
                viewer.DocumentSource = source;
            }
        }
    }
}
