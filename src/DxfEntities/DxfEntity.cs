/*
 * Base for parsed DXF entities. The constructor fills the common fields (layer from code 8, line
 * type from code 6, X, Y and Z from codes 10, 20 and 30) and a 2D bounding box, which subclasses
 * then reset and widen through ExpandBounds once the base constructor has run.
 */
using System.Collections.Generic;
using MeldaZa.CoreAssets.DataExchange.DXF.Legacy;
using DxfImport;

namespace DxfEntities
{
    /// <summary>
    /// Base class for all elements
    /// </summary>
   internal abstract class DxfEntity
    {
        #region Constructors

        /// <summary>
        /// Layer and line type default to a single space when the pairs carry no code 8 or 6 pair;
        /// coordinates default to 0.
        /// </summary>
        private DxfEntity()
        {
            Layer = " ";
            LineType = " ";
            ResetBounds();
            X = 0;
            Y = 0;
            Z = 0;
        }

        /// <summary>
        /// Base class for all elements having Minx, Max, Miny, Mayx etc. For ex: Line geometry
        /// </summary>
        /// <param name="info"></param>
        protected DxfEntity(List<GroupPair> info) : this()
        {
           CoreUtilities.Guard.RequireNotNull(info, "info", 
              MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.DataExchange, "{83918AF3-8575-492D-A780-493C238C8D7A}");
            // Runs before any derived constructor body, so subclasses can already use X and Y when
            // computing their own bounds.
            ReadFields(info);
        }

        /// <summary>
        /// When several code 10 or 20 pairs occur, X and Y keep the last value while the bounds
        /// span all of them; Z never affects the bounds, and codes 7 and 9 are skipped like any
        /// other unhandled code.
        /// </summary>
        protected void ReadFields(List<GroupPair> info)
        {
            ResetBounds();
            for (int i = 0; i < info.Count; i++)
            {
                GroupPair info2 = info[i];
                switch (info2.GroupCode)
                {
                    case 7:
                        break;
                    case 9:
                        break;
                    case 30:
                        Z = DxfHelper.ParseDouble(info2.GetValueText());
                        break;
                    case 20:
                        Y = DxfHelper.ParseDouble(info2.GetValueText());
                        if (Y < MinY)
                        { MinY = Y; }
                        if (Y > MaxY)
                        { MaxY = Y; }
                        break;
                    case 6:
                        LineType = info2.GetValueText();
                        break;
                    case 8:
                        Layer = info2.GetValueText();
                        break;
                    case 10:
                        X = DxfHelper.ParseDouble(info2.GetValueText());
                        if (X < MinX)
                        { MinX = X; }
                        if (X > MaxX)
                        { MaxX = X; }
                        break;
                }
            }
        }

        /// <summary>
        /// Sets each minimum to double.MaxValue and each maximum to double.MinValue so the first
        /// point recorded sets both ends; until then MinX exceeds MaxX, which marks an empty box.
        /// </summary>
        protected void ResetBounds()
        {
           MinX = double.MaxValue;
           MaxX = double.MinValue;
           MinY = double.MaxValue;
           MaxY = double.MinValue;
        }

        /// <summary>
        /// Widens each axis independently; for a box from (1,2) to (3,4), ExpandBounds(5,0) gives X
        /// from 1 to 5 and Y from 0 to 4.
        /// </summary>
        protected void ExpandBounds(double x, double y)
        {
            if (x < MinX)
            { MinX = x; }
            if (x > MaxX)
            { MaxX = x; }
            if (y < MinY)
            { MinY = y; }
            if (y > MaxY)
            { MaxY = y; }
        }
        #endregion
        #region Public Properties

        public string Layer
        {
            get { return layer; }
            set { layer = value; }
        }

        public string LineType
        {
            get { return lineType; }
            set { lineType = value; }
        }

        public double X
        {
            get { return x; }
            set { x = value; }
        }

        public double Y
        {
            get { return y; }
            set { y = value; }
        }

        public double Z
        {
            get { return z; }
            set { z = value; }
        }

        public double MinX
        {
            get { return minX; }
            set { minX = value; }
        }

        public double MaxX
        {
            get { return maxX; }
            set { maxX = value; }
        }

        public double MinY
        {
            get { return minY; }
            set { minY = value; }
        }

        public double MaxY
        {
            get { return maxY; }
            set { maxY = value; }
        }
        #endregion
        #region Fields

        private string layer;
        private string lineType;
        private double x;
        private double y;
        private double z;
        private double minX;
        private double maxX;
        private double minY;
        private double maxY;
        #endregion
    }
}
