/*
 * Groups several static helpers and one small class: an error-handler extension that wraps a
 * caller string in OperationSourceInfo, lookups of the running executable's path and folder,
 * recursive loading of referenced assemblies into the current AppDomain, and a thread-safe queue
 * of Benchmark objects that prints as one block of text. Only BenchmarkSink holds state, in its
 * queue.
 */
using System;

namespace MeldaZa.CoreAssets.GUI.Framework
{
    public static class ErrorHandlingServiceExtensions
    {
        public static void HandleUnexpectedException(this IErrorsHandlingService handler, string message,
            Exception exception, string callerInfo)
        {
            // An extension method can be called on a null reference, so this check gives
            // ArgumentNullException instead of a failure inside the forwarded call.
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }
            handler.HandleUnexpectedException(message, exception,
                new global::MeldaZa.CoreAssets.GUI.Framework.Tools.OperationSourceInfo(callerInfo));
        }
    }

    public static class ApplicationHelper
    {
        /// <summary>
        /// Processes the queued Windows Forms messages before returning; the attribute demands
        /// unmanaged-code permission of callers.
        /// </summary>
        [global::System.Security.Permissions.SecurityPermission(global::System.Security.Permissions.SecurityAction.Demand,
            Flags = global::System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        public static void DoEvents()
        {
            global::System.Windows.Forms.Application.DoEvents();
        }

        public static string GetApplicationFilePath()
        {
            var mainModule = global::System.Diagnostics.Process.GetCurrentProcess().MainModule;
            // MainModule may be null, and then the returned path is null too.
            return (mainModule != null) ? mainModule.FileName : null;
        }

        public static string GetApplicationFileDirectoryPath()
        {
            var applicationFilePath = global::MeldaZa.CoreAssets.GUI.Framework.ApplicationHelper.GetApplicationFilePath();
            // A null, empty or whitespace path is returned unchanged rather than passed to
            // GetDirectoryName.
            return string.IsNullOrWhiteSpace(applicationFilePath)
                ? applicationFilePath
                : global::Alphaleonis.Win32.Filesystem.Path.GetDirectoryName(applicationFilePath);
        }
    }

    public static class AssemblyHelper
    {
        /// <summary>
        /// Walks the reference graph depth first: each reference not yet loaded is loaded and its
        /// own references are walked in turn. Returns false when a Load at this level throws, but
        /// still goes on with the remaining references.
        /// </summary>
        public static bool LoadReferencedAssemblies(global::System.Reflection.Assembly assembly)
        {
            global::CoreUtilities.Guard.RequireNotNull(assembly, "assembly",
                global::MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.GUIFramework,
                "{0018E9DB-F21E-4107-AED6-FAD8FC86A388}");
            var result = true;
            foreach (var referencedAssemblyName in assembly.GetReferencedAssemblies())
            {
                // Matching is by exact full name, so a loaded assembly of another version does not
                // count; the domain's list is read again for each reference, so assemblies loaded
                // by earlier recursion are seen.
                if (
                    global::System.Linq.Enumerable.All<global::System.Reflection.Assembly>(
                        global::System.AppDomain.CurrentDomain.GetAssemblies(),
                        (global::System.Reflection.Assembly item) => { return item.FullName != referencedAssemblyName.FullName; }))
                {
                    try
                    {
                        global::MeldaZa.CoreAssets.GUI.Framework.AssemblyHelper.LoadReferencedAssemblies(
                            global::System.AppDomain.CurrentDomain.Load(referencedAssemblyName));
                    }
                    catch (global::System.Exception)
                    {
                        result = false;
                    }
                }
            }
            return result;
        }
    }

    /// <summary>
    /// A ConcurrentQueue backs the sink, so Add and Reset can run on several threads; items keep
    /// their Add order.
    /// </summary>
    public sealed class BenchmarkSink
    {
        public void Add(MeldaZa.CoreAssets.Infrastructure.Helpers.Benchmark benchmark)
        {
            if (benchmark == null)
            {
                throw new ArgumentNullException("benchmark");
            }
            this.benchmarks.Enqueue(benchmark);
        }

        public override string ToString()
        {
            var stringBuilder = new global::System.Text.StringBuilder();
            global::Helpers.CollectionExtensions2.ForEachIndexed<MeldaZa.CoreAssets.Infrastructure.Helpers.Benchmark>(this.benchmarks,
                delegate(MeldaZa.CoreAssets.Infrastructure.Helpers.Benchmark item)
                {
                    stringBuilder.AppendLine(item.ToString());
                    stringBuilder.AppendLine();
                });
            // Each benchmark is followed by a blank line; Trim drops the last one, and an empty
            // sink gives an empty string.
            return stringBuilder.ToString().Trim();
        }

        public void Reset()
        {
            // Drains by dequeuing until empty; items added meanwhile by other threads may be
            // removed too.
            while (this.benchmarks.Count > 0)
            {
                MeldaZa.CoreAssets.Infrastructure.Helpers.Benchmark benchmark;
                this.benchmarks.TryDequeue(out benchmark);
            }
        }

        private readonly global::System.Collections.Concurrent.ConcurrentQueue<MeldaZa.CoreAssets.Infrastructure.Helpers.Benchmark> benchmarks =
            new global::System.Collections.Concurrent.ConcurrentQueue<MeldaZa.CoreAssets.Infrastructure.Helpers.Benchmark>();
    }
}
