/*
 * Maps each DesignCodes value to a design engine that the rest of the program can use through
 * IWallDesignEngine. The factory switch builds one of eight private sealed wrappers. Each wrapper
 * derives from an existing design class, adds the interface and declares no members of its own.
 * Any value outside the eight listed cases throws instead of returning.
 */
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model;
using System;

namespace EngineSupport
{
    internal static class EngineFactory
    {
        /// <summary>
        /// Builds a new wrapper instance on each call; nothing is cached or shared between callers.
        /// </summary>
        public static IWallDesignEngine CreateDesignEngine(DesignCodes code)
        {
            switch (code)
            {
                case DesignCodes.ACI02:
                    return new ACI02Engine();
                case DesignCodes.CSA94:
                    return new CSA94Engine();
                case DesignCodes.ACI05:
                    return new ACI05Engine();
                case DesignCodes.CSA04:
                    return new CSA04Engine();
                case DesignCodes.ACI08:
                    return new ACI08Engine();
                case DesignCodes.ACI11:
                    return new ACI11Engine();
                case DesignCodes.CSA14:
                    return new CSA14Engine();
                case DesignCodes.ACI14:
                    return new ACI14Engine();
                default:
                    // Undefined and any value not listed above end here, and the exception carries
                    // the value that was passed.
                    throw new ArgumentOutOfRangeException(nameof(code), code, null);
            }
        }

        /// <summary>
        /// The empty body only attaches IWallDesignEngine to the base design class, so the switch
        /// can return every engine through one interface type.
        /// </summary>
        private sealed class ACI02Engine : Design.AciDesign, IWallDesignEngine
        {
        }

        private sealed class CSA94Engine : App.Sections.CsaDesign, IWallDesignEngine
        {
        }

        private sealed class ACI05Engine : DesignTool.AciDesign, IWallDesignEngine
        {
        }

        private sealed class CSA04Engine : App.Csa04Design.CsaDesign, IWallDesignEngine
        {
        }

        private sealed class ACI08Engine : Analysis.Design.Aci08WallDesignService, IWallDesignEngine
        {
        }

        private sealed class ACI11Engine : Analysis.Aci11WallDesignService, IWallDesignEngine
        {
        }

        private sealed class CSA14Engine : App.Design.CsaDesign, IWallDesignEngine
        {
        }

        private sealed class ACI14Engine : DesignAnalysis.AciDesign, IWallDesignEngine
        {
        }
    }
}
