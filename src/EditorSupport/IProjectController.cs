using System;

namespace EditorSupport
{
    /// <summary>
    /// Opens, saves and creates projects for the shell.
    /// </summary>
    internal interface IProjectController
    {
        event EventHandler LoadingProject;

        bool? LoadFile(string path, bool askAboutUnsavedChanges);

        bool? OpenProjectWithDialog(string initialPath);

        bool? SaveProject();

        bool? SaveProjectAs();

        bool? CreateNewProject(Action loadProjectAction = null);

        bool? CanDiscardChanges();
    }
}
