using System;
using System.IO;
using App.Bootstrap;
using EditorSupport;
using Xunit;

namespace Wall.Tests
{
    /// <summary>
    /// Project commands (B1, B3, B8), below the views and behind the licence check: the services
    /// are the ones the program registers.
    /// </summary>
    public class ProjectTests
    {
        private static IProjectController CreateProjectController(out IWallProjectContext context)
        {
            var registration = new AppDependencyRegistration(true);
            registration.RegisterAll();
            context = registration.Resolve<IWallProjectContext>();
            return registration.Resolve<IProjectController>();
        }

        [Fact]
        public void NewProjectIsSavedAndOpenedAgain()
        {
            var controller = CreateProjectController(out var context);
            var path = Path.Combine(Path.GetTempPath(), "ProjectTests-" + Guid.NewGuid().ToString("N") + ".walx");
            try
            {
                Assert.True(controller.CreateNewProject());
                Assert.Null(context.CurrentlyLoadedFilePath);

                context.CurrentlyLoadedFilePath = path;
                Assert.True(controller.SaveProject());
                Assert.True(File.Exists(path));

                Assert.True(controller.LoadFile(path, false));
                Assert.Equal(path, context.CurrentlyLoadedFilePath);
                Assert.Equal(Path.GetFileName(path), context.CurrentProjectFileName);
            }
            finally
            {
                File.Delete(path);
                File.Delete(path + ".bak");
            }
        }

        [Fact]
        public void OpeningAMissingFileIsReported()
        {
            var controller = CreateProjectController(out var context);
            var path = Path.Combine(Path.GetTempPath(), "ProjectTests-missing-" + Guid.NewGuid().ToString("N") + ".walx");

            Assert.False(controller.LoadFile(path, false));
            Assert.Null(context.CurrentlyLoadedFilePath);
        }
    }
}
