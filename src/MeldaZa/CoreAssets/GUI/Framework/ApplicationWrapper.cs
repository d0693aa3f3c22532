/*
 * Gives the process one WPF Application, adopting the running one or starting its own on a
 * dedicated STA thread, and sends work to that application's dispatcher. Every loading method ends
 * in LoadResources, which merges a resource dictionary into the application and records its URI so
 * that repeats are skipped. The variants differ only in how they marshal that call. Shutdown ends
 * the dispatcher loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using CoreUtilities;
using MeldaZa.CoreAssets.GUI.FailureSurfaceVisualization;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using System.Threading.Tasks;

namespace MeldaZa.CoreAssets.GUI.Framework
{
    /// <summary>
    /// Singleton that represent the WPF application
    /// </summary>
    public sealed class ApplicationWrapper : IApplicationWrapper
    {
        private static readonly object Locker = new object();
        /// <summary>
        /// Volatile so that the double-checked read in Instance sees a fully constructed object
        /// published by another thread.
        /// </summary>
        private static volatile ApplicationWrapper thisInstance;

        /// <summary>
        /// URI strings merged so far, matched by exact string, so two spellings of one location
        /// both load.
        /// </summary>
        private readonly HashSet<string> loadedResources;

        private Application application;


        private ApplicationWrapper()
        {
            loadedResources = new HashSet<string>();

            if (Application.Current != null)
            {
                this.application = Application.Current;
            }
            else
            {

                // Blocks the constructor until the new thread has created the application object,
                // so the field is set before Instance returns it.
                var handler = new ManualResetEvent(false);

                var thread = new Thread(g =>
                {
                    try
                    {
                        this.application = new ApplicationWrapperApp();
                        // Without explicit shutdown mode the application would stop when its last
                        // window closed; here it runs until Shutdown is called.
                        this.application.ShutdownMode = ShutdownMode.OnExplicitShutdown;

                        // Set before Run, which does not return while the loop runs.
                        handler.Set();

                        this.application.Run();
                    }
                    catch (Exception ex)
                    {
                        // The exception is printed and rethrown, so it stays unhandled on this
                        // thread.
                        Console.WriteLine(ex);
                        throw;
                    }
                });

                // WPF needs an STA thread, and as a foreground thread it keeps the process alive
                // until the application shuts down.
                thread.SetApartmentState(ApartmentState.STA);
                thread.IsBackground = false;

                thread.Start();

                handler.WaitOne();
            }

        }

        /// <summary>
        /// Application instance
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        public static ApplicationWrapper Instance
        {
            get
            {
                if (thisInstance == null)
                {
                    lock (Locker)
                    {
                        if (thisInstance == null)
                        {
                            thisInstance = new ApplicationWrapper();
                        }
                    }
                }

                return thisInstance;
            }
        }

        public void LoadResourcesCore(IEnumerable<string> urls)
        {
            if (urls == null)
            {
                throw new ArgumentNullException(nameof(urls));
            }

            // The whole loop runs as one blocking dispatcher call; each string may be relative or
            // absolute, and ones already loaded are skipped by LoadResources.
            Invoke(
                delegate
                {
                    foreach (var url in urls)
                    {
                        LoadResources(new Uri(url, UriKind.RelativeOrAbsolute));
                    }
                });
        }

        /// <summary>
        /// Invalidates the resources.
        /// </summary>
        public void InvalidateResources()
        {
            // The sources are copied with ToList before the loop because adding to the collection
            // while enumerating it would throw. Each existing entry is removed and replaced by a
            // fresh copy loaded from the same source.
            foreach (var item in application.Resources.MergedDictionaries.ToList())
            {
                application.Resources.MergedDictionaries.Remove(item);
                application.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = item.Source });
            }
        }
        /// <summary>
        /// Load given resources
        /// </summary>
        /// <param name="uri">Resources path</param>
        public void LoadResources(Uri uri)
        {
            var uriAsString = uri.ToString();

            if (loadedResources.Contains(uriAsString))
            {
                return;
            }

            var resource = new ResourceDictionary { Source = uri };
            application.Resources.MergedDictionaries.Add(resource);

            loadedResources.Add(uriAsString);
        }

        /// <summary>
        /// Load resources
        /// </summary>
        /// <param name="uri">Resources path</param>
        public void LoadResources2(Uri uri)
        {
            // Same as LoadResources but marshalled to the application's dispatcher, blocking the
            // caller until it finishes.
            this.application.Dispatcher.Invoke(
                delegate
                {
                    LoadResources(uri);
                });
        }

        public Task LoadResourcesAsync(Uri uri)
        {
            Guard.RequireNotNull(uri, nameof(uri), Component.GUIFramework, "{AF277927-1D49-4E5F-81FC-0D2E66880660}");

            // Queues the load without waiting; the returned task completes once the dispatcher has
            // run it.
            return MyBeginInvoke(
                delegate
                {
                    LoadResources(uri);
                });
        }

        public Task InvokeAsync(Action action)
        {
            Guard.RequireNotNull(action, nameof(action), Component.GUIFramework, "{9704AA89-E433-429C-B8A9-6EA3EE804B18}");
            return MyBeginInvoke(action);
        }

        public Thread InvokeInNewThread(Action action)
        {
            Guard.RequireNotNull(action, nameof(action), Component.GUIFramework, "{1F0C2CEF-E486-41A9-810F-6E749ED767CC}");

            // STA so that the thread can host WPF content; it is a foreground thread by default.
            var thread = new Thread(action.Invoke);
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();

            return thread;
        }

        public void Invoke(Action action)
        {
            // Blocks until the action has run on the application's thread; when called from that
            // thread it runs directly.
            this.application.Dispatcher.Invoke(action);
        }

        /// <summary>
        /// Shutdown the application
        /// </summary>
        public void Shutdown()
        {
            // Marshalled because the Application must be shut down on its own thread.
            this.application.Dispatcher.Invoke(this.application.Shutdown);
        }


        private Task MyBeginInvoke(Action action)
        {
            return this.application.Dispatcher.BeginInvoke(action).Task;
        }
    }
}
