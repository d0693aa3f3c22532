/*
 * Holds lists of value ranges grouped by load selection and displacement component.
 * ContourExtremes wraps one list of MinMax plus optional scale values. ExtremeValueSet owns eight
 * of them, for envelope/service and ultimate crossed with Dx, Dy, Dz and Dxyz. SelectExtremes maps
 * a selection type and a quantity enum to one of those eight. Envelope and service lookups return
 * the same objects, so their ranges are pooled together.
 */
using System.Collections.Generic;
using devDept.Geometry;

using MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours;

namespace ContourEngine
{
    /// <summary>
    /// Extremes returns the live list, so callers can change it directly. AddExtreme appends
    /// without sorting or removing duplicates.
    /// </summary>
    public sealed class ContourExtremes
    {
        private readonly System.Collections.Generic.List<MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.MinMax> extremes = new System.Collections.Generic.List<MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.MinMax>();
        public System.Collections.Generic.List<MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.MinMax> Extremes
        {
            get
            {
                return extremes;
            }
        }
        /// <summary>
        /// The three scale values stay null until a caller assigns them.
        /// </summary>
        public double? Scale { get; set; }
        public double? MinScale { get; set; }
        public double? MaxScale { get; set; }
        public void AddExtreme(MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.MinMax a)
        {
            Extremes.Add(a);
        }
    }
    public sealed class ExtremeValueSet
    {
        public ContourExtremes EnvelopeAndServiceDx { get; } = new ContourExtremes();
        public ContourExtremes EnvelopeAndServiceDy { get; } = new ContourExtremes();
        public ContourExtremes EnvelopeAndServiceDz { get; } = new ContourExtremes();
        public ContourExtremes EnvelopeAndServiceDxyz { get; } = new ContourExtremes();
        public ContourExtremes UltimateDx { get; } = new ContourExtremes();
        public ContourExtremes UltimateDy { get; } = new ContourExtremes();
        public ContourExtremes UltimateDz { get; } = new ContourExtremes();
        public ContourExtremes UltimateDxyz { get; } = new ContourExtremes();
        /// <summary>
        /// Envelope expects a DirectionalContourType, and the positive and negative directions of
        /// an axis share one list. For example, (Envelope, DyNegative) returns the same object as
        /// (Service, Dy). Service and ultimate expect a ContourQuantityType. A value of the wrong
        /// enum type, an unlisted value, or envelope with Dxyz returns null.
        /// </summary>
        public ContourExtremes SelectExtremes(ContourSelectionType a, System.Enum b)
        {
            if (a == ContourSelectionType.Envelope && b is DirectionalContourType directional)
            {
                switch (directional)
                {
                    case DirectionalContourType.DxPositive:
                    case DirectionalContourType.DxNegative:
                        return EnvelopeAndServiceDx;
                    case DirectionalContourType.DyPositive:
                    case DirectionalContourType.DyNegative:
                        return EnvelopeAndServiceDy;
                    case DirectionalContourType.DzPositive:
                    case DirectionalContourType.DzNegative:
                        return EnvelopeAndServiceDz;
                }
                return null;
            }
            if (a == ContourSelectionType.Service && b is ContourQuantityType service)
            {
                switch (service)
                {
                    case ContourQuantityType.Dx:
                        return EnvelopeAndServiceDx;
                    case ContourQuantityType.Dy:
                        return EnvelopeAndServiceDy;
                    case ContourQuantityType.Dz:
                        return EnvelopeAndServiceDz;
                    case ContourQuantityType.Dxyz:
                        return EnvelopeAndServiceDxyz;
                }
                return null;
            }
            if (a == ContourSelectionType.Ultimate && b is ContourQuantityType ultimate)
            {
                switch (ultimate)
                {
                    case ContourQuantityType.Dx:
                        return UltimateDx;
                    case ContourQuantityType.Dy:
                        return UltimateDy;
                    case ContourQuantityType.Dz:
                        return UltimateDz;
                    case ContourQuantityType.Dxyz:
                        return UltimateDxyz;
                }
            }
            return null;
        }
    }
}
