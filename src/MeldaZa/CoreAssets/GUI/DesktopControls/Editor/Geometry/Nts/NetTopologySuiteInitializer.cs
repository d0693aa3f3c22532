/*
 * Replaces the global NtsGeometryServices instance once per process. The new instance uses packed
 * coordinate sequences, the shared precision model from NtsGeometryHelper and SRID 0. A lock with
 * a re-check ensures concurrent first calls install it only once.
 */
using NetTopologySuite;
using NetTopologySuite.Geometries.Implementation;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Nts;

public static class NetTopologySuiteInitializer
{
    private static bool isInitialized;
    private static readonly object Locker = new object();
    public static void Initialize()
    {
        if (!isInitialized)
        {
            lock (Locker)
            {
                if (!isInitialized)
                {
                    NtsGeometryServices.Instance =
                        new NtsGeometryServices(new PackedCoordinateSequenceFactory(), NtsGeometryHelper.PrecisionModel, 0);
                    isInitialized = true;
                }
            }
        }
    }
}
