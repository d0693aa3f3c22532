/*
 * Gives the rest of the app a single render target that passes each call on to every viewport held
 * by the ViewportsManager. The constructor creates one forwarder per renderer kind, all given the
 * same manager, and exposes them through read-only properties. Most bulk methods loop over
 * manager.Viewports, skip anything that is not an EditorViewport2, and call a method on its
 * Renderer. Some of them wrap that loop in BeginRenderScope, so each editor viewport's own scope
 * stays open for the whole pass and is closed when the scope is disposed. Dispose releases seven
 * of the forwarders through DisposableExtensions.DisposeSafely.
 */
using System;
using System.Collections.Generic;
using CustomEntities;
using MeldaZa.Products.Wall.Viewports.Rendering;
using Logging2;
using Runtime.Utilities;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.Products.Wall.Viewports;
using ViewportState;

namespace App.Rendering
{
	internal sealed class ViewportRenderers : IDisposable, ViewportRenderer, IRenderTarget
	{
		private readonly ViewportsManager _manager;
		private readonly INodesRenderer _nodesRenderer;
		private readonly IPointLoadsRenderer _pointLoadsRenderer;
		private readonly ILinearLoadsRenderer _linearLoadsRenderer;
		private readonly IUniformAreaLoadsRenderer _uniformAreaLoadsRenderer;
		private readonly ILinearAreaLoadsRenderer _linearAreaLoadsRenderer;
		private readonly ISlabsRenderer _slabsRenderer;
		private readonly ExtrudedModelRendererBase _extrudedModelRenderer;
		private readonly IRestraintsRenderer _restraintsRenderer;
		private readonly DynamicDimensionsRendererBase _dynamicDimensionsRenderer;
		private readonly EditorMessage _grid;
		private readonly IStiffenersRenderer _stiffenersRenderer;
		private readonly AnalyticalModelRendererBase _analyticalModelRenderer;
		private readonly ContoursRendererBase _contoursRenderer;
		private readonly IDiagramsRenderer _diagramsRenderer;
		private readonly CombinedDisplacementContoursRendererBase _combinedDisplacementContoursRenderer;

		/// <summary>
		/// Created once here; Options always returns this same instance, so changes made through it
		/// are seen by every caller.
		/// </summary>
		private readonly WallRenderOptions _options = new WallRenderOptions();
		public INodesRenderer NodesRenderer => _nodesRenderer;
		public IPointLoadsRenderer PointLoadsRenderer => _pointLoadsRenderer;
		public ILinearLoadsRenderer LinearLoadsRenderer => _linearLoadsRenderer;
		public IUniformAreaLoadsRenderer UniformAreaLoadsRenderer => _uniformAreaLoadsRenderer;
		public ILinearAreaLoadsRenderer LinearAreaLoadsRenderer => _linearAreaLoadsRenderer;
		public ISlabsRenderer SlabsRenderer => _slabsRenderer;
		public ExtrudedModelRendererBase ExtrudedModelRenderer => _extrudedModelRenderer;
		public IRestraintsRenderer RestraintsRenderer => _restraintsRenderer;
		public DynamicDimensionsRendererBase DynamicDimensionsRenderer => _dynamicDimensionsRenderer;
		public EditorMessage Grid => _grid;
		public IStiffenersRenderer StiffenersRenderer => _stiffenersRenderer;
		public AnalyticalModelRendererBase AnalyticalModelRenderer => _analyticalModelRenderer;
		public ContoursRendererBase ContoursRenderer => _contoursRenderer;
		public IDiagramsRenderer DiagramsRenderer => _diagramsRenderer;
		public CombinedDisplacementContoursRendererBase CombinedDisplacementContoursRenderer => _combinedDisplacementContoursRenderer;

		public WallRenderOptions Options => _options;

		public ViewportRenderers(ViewportsManager manager)
		{
			// A null manager fails here, because every forwarder and every loop below depends on
			// it.
			_manager = manager ?? throw new ArgumentNullException(nameof(manager));
			_grid = new GridForwarder(manager);
			_nodesRenderer = new NodesForwarder(manager);
			_pointLoadsRenderer = new PointLoadsForwarder(manager);
			_linearLoadsRenderer = new ViewportsLoadsRenderer(manager);
			_uniformAreaLoadsRenderer = new UniformAreaLoadsForwarder(manager);
			_slabsRenderer = new SlabsForwarder(manager);
			_linearAreaLoadsRenderer = new LinearAreaLoadsForwarder(manager);
			_restraintsRenderer = new RestraintsForwarder(manager);
			_stiffenersRenderer = new StiffenersForwarder(manager);
			_extrudedModelRenderer = new RendererForwarder(manager);
			_analyticalModelRenderer = new AnalyticalModelForwarder(manager);
			_dynamicDimensionsRenderer = new DynamicDimensionsForwarder(manager);
			_contoursRenderer = new MeshContoursForwarder(manager);
			_diagramsRenderer = new DiagramsForwarder(manager);
			_combinedDisplacementContoursRenderer = new ContoursViewportForwarder(manager);
		}

		/// <summary>
		/// Passes onlySelected and onlyVisible on to each editor viewport's renderer.
		/// </summary>
		public void RenderView(bool onlySelected = false, bool onlyVisible = false, bool zoomToFit = true)
		{
			foreach (var viewport in _manager.Viewports)
			{
				// Viewports can hold other kinds of viewport; only EditorViewport2 exposes the
				// Renderer used here, so the others are skipped without error.
				if (viewport is not EditorViewport2 editorViewport)
				{
					continue;
				}

				editorViewport.Renderer.RenderView(onlySelected, onlyVisible);
			}
		}

		public void RefreshAll()
		{
			foreach (var viewport in _manager.Viewports)
			{
				if (viewport is not EditorViewport2 editorViewport)
				{
					continue;
				}

				editorViewport.Renderer.InvalidateEditor();
			}
		}

		/// <summary>
		/// This explicit interface member means a call made through ViewportRenderer refreshes
		/// every editor viewport, not just one.
		/// </summary>
		void ViewportRenderer.InvalidateEditor() => RefreshAll();

		public void ResetAll()
		{
			foreach (var viewport in _manager.Viewports)
			{
				if (viewport is not EditorViewport2 editorViewport)
				{
					continue;
				}

				editorViewport.Renderer.RenderView();
			}
		}

		/// <summary>
		/// Makes the same per-viewport call as ResetAll, but inside one render scope. All viewport
		/// scopes are opened before the first render and closed only after the last one.
		/// </summary>
		public void ReloadAll()
		{
			using (BeginRenderScope())
			{
				foreach (var viewport in _manager.Viewports)
				{
					if (viewport is not EditorViewport2 editorViewport)
					{
						continue;
					}

					editorViewport.Renderer.RenderView();
				}
			}
		}

		public void UpdateAll()
		{
			foreach (var viewport in _manager.Viewports)
			{
				if (viewport is not EditorViewport2 editorViewport)
				{
					continue;
				}

				editorViewport.Renderer.UpdateAll();
			}
		}

		/// <summary>
		/// Renders with resetSelection inside a shared scope; SyncAll and DrawAll make the same
		/// call without a scope.
		/// </summary>
		public void RebuildAll()
		{
			using (BeginRenderScope())
			{
				foreach (var viewport in _manager.Viewports)
				{
					if (viewport is not EditorViewport2 editorViewport)
					{
						continue;
					}

					editorViewport.Renderer.RenderView(resetSelection: true);
				}
			}
		}

		public void EmptyHook()
		{
		}

		public void SyncAll()
		{
			foreach (var viewport in _manager.Viewports)
			{
				if (viewport is not EditorViewport2 editorViewport)
				{
					continue;
				}

				editorViewport.Renderer.RenderView(resetSelection: true);
			}
		}

		/// <summary>
		/// The caller owns the returned scope and must dispose it, for example with using.
		/// Otherwise the per-viewport scopes it opened stay open.
		/// </summary>
		public IDisposable BeginRenderScope()
		{
			return new RenderScope(_manager);
		}

		public void PrepareAllRenderers()
		{
			foreach (var viewport in _manager.Viewports)
			{
				if (viewport is not EditorViewport2 editorViewport)
				{
					continue;
				}

				editorViewport.Renderer.PrepareAllRenderers();
			}
		}

		public void DrawAll()
		{
			foreach (var viewport in _manager.Viewports)
			{
				if (viewport is not EditorViewport2 editorViewport)
				{
					continue;
				}

				editorViewport.Renderer.RenderView(resetSelection: true);
			}
		}

		public void CleanupAll()
		{
			foreach (var viewport in _manager.Viewports)
			{
				if (viewport is not EditorViewport2 editorViewport)
				{
					continue;
				}

				editorViewport.Renderer.PrepareAllRenderers();
			}
		}

		public void RenderExtruded(RenderMode mode)
		{
			using (BeginRenderScope())
			{
				foreach (var viewport in _manager.Viewports)
				{
					if (viewport is not EditorViewport2 editorViewport)
					{
						continue;
					}

					editorViewport.Renderer.RenderExtruded(mode);
				}
			}
		}

		public void StyleAll()
		{
			using (BeginRenderScope())
			{
				foreach (var viewport in _manager.Viewports)
				{
					if (viewport is not EditorViewport2 editorViewport)
					{
						continue;
					}

					editorViewport.Renderer.RenderView();
				}
			}
		}

		public void LayoutAll()
		{
			using (BeginRenderScope())
			{
				foreach (var viewport in _manager.Viewports)
				{
					if (viewport is not EditorViewport2 editorViewport)
					{
						continue;
					}

					editorViewport.Renderer.RenderView();
				}
			}
		}

		/// <summary>
		/// Only invalidates each editor, the same as RefreshAll; nothing is re-rendered directly
		/// here.
		/// </summary>
		public void ResizeAll()
		{
			foreach (var viewport in _manager.Viewports)
			{
				if (viewport is not EditorViewport2 editorViewport)
				{
					continue;
				}

				editorViewport.Renderer.InvalidateEditor();
			}
		}

		/// <summary>
		/// Does nothing when there is no active editor viewport or it has no renderer.
		/// </summary>
		public void UpdateActive()
		{
			_manager.ActiveEditorViewport?.Renderer?.UpdateAll();
		}

		public void RenderActive()
		{
			_manager.ActiveEditorViewport?.Renderer?.RenderView();
		}

		/// <summary>
		/// Each of these seven forwarders is checked for null and released through DisposeSafely,
		/// with LogService.LogWarning passed as its logger.
		/// </summary>
		public void Dispose()
		{
			if (PointLoadsRenderer != null)
			{
				DisposableExtensions.DisposeSafely(PointLoadsRenderer, LogService.LogWarning);
			}

			if (LinearLoadsRenderer != null)
			{
				DisposableExtensions.DisposeSafely(LinearLoadsRenderer, LogService.LogWarning);
			}

			if (UniformAreaLoadsRenderer != null)
			{
				DisposableExtensions.DisposeSafely(UniformAreaLoadsRenderer, LogService.LogWarning);
			}

			if (LinearAreaLoadsRenderer != null)
			{
				DisposableExtensions.DisposeSafely(LinearAreaLoadsRenderer, LogService.LogWarning);
			}

			if (ExtrudedModelRenderer != null)
			{
				DisposableExtensions.DisposeSafely(ExtrudedModelRenderer, LogService.LogWarning);
			}

			if (ContoursRenderer != null)
			{
				DisposableExtensions.DisposeSafely(ContoursRenderer, LogService.LogWarning);
			}

			if (DiagramsRenderer != null)
			{
				DisposableExtensions.DisposeSafely(DiagramsRenderer, LogService.LogWarning);
			}
		}

		/// <summary>
		/// Opens one scope per editor viewport when it is constructed, and disposes all of them
		/// together.
		/// </summary>
		private sealed class RenderScope : IDisposable
		{
			private readonly List<IDisposable> _batches = [];

			public RenderScope(ViewportsManager manager)
			{
				// Covers manager.EditorViewports as they are when the scope is created; viewports
				// added later are not part of it.
				foreach (var viewport in manager.EditorViewports)
				{
					_batches.Add(viewport.Renderer.BeginRenderScope());
				}
			}

			public void Dispose()
			{
				// Scopes are disposed in the order they were opened. Null entries are skipped,
				// because a viewport's BeginRenderScope result is stored without a check.
				foreach (var batch in _batches)
				{
					if (batch != null)
					{
						DisposableExtensions.DisposeSafely(batch, null);
					}
				}
			}
		}
	}
}
