/*
 * Bundles the state shared by the rendering helpers: the storage model, the editor, settings,
 * render options, selection, cached geometry and render data. Settings and options start from
 * default instances and can be replaced as a whole, while the caches are created once and only
 * emptied. ResetCaches empties the model collections and caches but leaves settings, options,
 * selection, definitions and units as they are.
 */
using App.UnitDisplay;
using Palettes;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor;
using MeldaZa.CoreAssets.Wall.Core.Core.Settings;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;

namespace PointComparison
{
    public sealed class RenderContext2
    {
        /// <summary>
        /// Readonly caches are exposed through getter-only properties, so every helper shares the
        /// same instances for the life of the context.
        /// </summary>
        private readonly GeometryCache _geometry = new GeometryCache();
        private ObjectsSettings _objectsSettings = ObjectsSettings.Default;
        private GeneralSettings _generalSettings = GeneralSettings.Default;
        private GridLineSettings _gridLineSettings = GridLineSettings.Default;
        private WallRenderOptions _wallRenderOptions = new WallRenderOptions();
        private readonly NodeRenderSettings _settings = new NodeRenderSettings();
        private readonly RenderDataCache _wallRenderData = new RenderDataCache();
        private SelectionSets _wallSelection = new SelectionSets();
        private readonly AssignmentCollections _wallTemporaryAssignments = new AssignmentCollections();
        public GeometryCache Geometry => _geometry;

        public WallStorageModel Model { get; set; }
        public EyeshotEditor Editor { get; set; }

        /// <summary>
        /// Replacing a settings object takes effect for any helper that reads it afterwards; the
        /// linear-load helper compares colour and scale on its next refresh.
        /// </summary>
        public ObjectsSettings ObjectsSettings { get => _objectsSettings; set => _objectsSettings = value; }
        public GeneralSettings GeneralSettings { get => _generalSettings; set => _generalSettings = value; }

        public GridLineSettings GridLineSettings { get => _gridLineSettings; set => _gridLineSettings = value; }
        public WallRenderOptions Options { get => _wallRenderOptions; set => _wallRenderOptions = value; }
        public NodeRenderSettings Settings => _settings;

        public RenderDataCache WallRenderData => _wallRenderData;
        public SelectionSets Selection { get => _wallSelection; set => _wallSelection = value; }
        public AssignmentCollections TemporaryAssignments { get => _wallTemporaryAssignments; }
        public DefinitionsCacheCore Definitions { get; set; }

        public UnitDisplaySettings Units { get; set; }
        public AnalyticalModel AnalyticalModel { get; set; }

        /// <summary>
        /// Clears data but keeps the objects themselves, so references held by helpers remain
        /// valid.
        /// </summary>
        public void ResetCaches()
        {
            Geometry.ClearPlates();

            // When no model is set, the model collections are skipped but the remaining caches are
            // still cleared.
            Model?.Nodes.Clear();
            Model?.LinearObjects.Clear();
            Model?.Plates.Clear();
            WallRenderData.ClearAll();
            TemporaryAssignments.ClearAll();
        }
    }
}
