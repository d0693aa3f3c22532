/*
 * Wraps application-level services: running actions synchronously, asynchronously or on a new
 * returned thread, shutting down, and loading or invalidating resources from a URI or a URL list.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace MeldaZa.CoreAssets.GUI.Framework;

public interface IApplicationWrapper
{
	Task LoadResourcesAsync(Uri uri);

	Task InvokeAsync(Action action);

	Thread InvokeInNewThread(Action action);

	void Invoke(Action action);

	void Shutdown();

	void LoadResources(Uri uri);

	void LoadResourcesCore(IEnumerable<string> urls);

	void InvalidateResources();
}
