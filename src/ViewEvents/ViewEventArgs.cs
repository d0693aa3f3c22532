/*
 * Small event-argument types for view events, each carrying one payload: a scope, a three-state
 * result, a load-invalidation flag, a path with a flag, a changed model with two flags, or an
 * editor tool. Most are fixed after construction; ResultEventArgs and InvalidateLoadsEventArgs
 * expose setters.
 */
using System;
using App.Diagrams;
using EditorContracts;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;

namespace ViewEvents
{
    internal sealed class ScopeEventArgs : EventArgs
    {
        private readonly ScopeActivationParameters scope;

        public ScopeEventArgs(ScopeActivationParameters scope)
        {
            this.scope = scope;
        }

        public ScopeActivationParameters Scope => scope;
    }

    internal sealed class ResultEventArgs : EventArgs
    {
        /// <summary>
        /// Nullable, so a handler can leave it unset as a third state besides true and false.
        /// </summary>
        public bool? Result { get; set; }
    }

    internal sealed class InvalidateLoadsEventArgs : EventArgs
    {
        /// <summary>
        /// Defaults to true, so a new instance asks for invalidation unless told otherwise.
        /// </summary>
        public bool InvalidateLoads { get; set; } = true;

        /// <summary>
        /// One shared instance: setting InvalidateLoads on it changes the value that every later
        /// user of Default sees.
        /// </summary>
        public static InvalidateLoadsEventArgs Default => defaultInstance;

        private static readonly InvalidateLoadsEventArgs defaultInstance = new InvalidateLoadsEventArgs();
    }

    internal sealed class FilePathEventArgs : EventArgs
    {
        private readonly bool isFilePath;
        private readonly string path;

        public FilePathEventArgs(bool isFilePath, string path)
        {
            this.isFilePath = isFilePath;
            this.path = path;
        }

        public bool IsFilePath => isFilePath;

        public string Path => path;
    }

    internal sealed class ModelChangedEventArgs : EventArgs
    {
        private readonly WallStorageModel model;
        private readonly bool isNewProject;
        private readonly bool isInternalChange;

        internal ModelChangedEventArgs(WallStorageModel model, bool isNewProject, bool isInternalChange)
        {
            this.model = model;
            this.isNewProject = isNewProject;
            this.isInternalChange = isInternalChange;
        }

        public WallStorageModel Model => model;

        public bool IsNewProject => isNewProject;

        public bool IsInternalChange => isInternalChange;
    }

    internal sealed class ToolEventArgs : EventArgs
    {
        private readonly IEditorTool tool;

        public ToolEventArgs(IEditorTool tool)
        {
            this.tool = tool;
        }

        public IEditorTool Tool => tool;
    }
}
