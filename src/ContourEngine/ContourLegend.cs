/*
 * Holds legend data for contour output: a caption, an info text, a list of legend items and a
 * value precision that starts at 3.
 */
using System.Collections.Generic;
using MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.Core;

namespace ContourEngine
{
    public class ContourLegend
    {

        public List<ContourLegendItem> LegendItems
        {
            get
            {
                return _legendItems;
            }
        }

        public string LegendCaption
        {
            get
            {
                return _legendCaption;
            }
            set
            {
                _legendCaption = value;
            }
        }

        public string LegendInfo
        {
            get
            {
                return _legendInfo;
            }
            set
            {
                _legendInfo = value;
            }
        }

        public int EffectiveValuePrecision
        {
            get
            {
                return _effectiveValuePrecision;
            }
            set
            {
                _effectiveValuePrecision = value;
            }
        }

        /// <summary>
        /// Copies caption and info and appends the source's items after any already present, so
        /// calling it twice on the same target lists every source item twice.
        /// EffectiveValuePrecision is not copied and keeps its own value. A null source throws
        /// NullReferenceException at the first read.
        /// </summary>
        public virtual void CopyLegendFrom(ContourLegend source)
        {
            LegendInfo = source.LegendInfo;
            LegendCaption = source.LegendCaption;
            LegendItems.AddRange(source.LegendItems);
        }

        /// <summary>
        /// Readonly and created once, so LegendItems always returns the same list, and callers fill
        /// it in place rather than replacing it.
        /// </summary>
        private readonly List<ContourLegendItem> _legendItems = new List<ContourLegendItem>();
        private string _legendCaption;
        private string _legendInfo;
        private int _effectiveValuePrecision = 3;
    }
}
