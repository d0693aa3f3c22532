/*
 * Sorts the entity groups of a DXF entities section by type into typed lists, identifying each
 * group by the value of its first pair and building the matching entity object. A POLYLINE
 * swallows the following groups up to its SEQEND, so its vertices are not seen as separate
 * entities. Kinds with no case in the constructor switch, such as SPLINE or HATCH, are recognised
 * and then dropped.
 */
using System;
using System.Collections.Generic;
using DxfEntities;
using MeldaZa.CoreAssets.DataExchange.DXF.Legacy;

namespace DxfImport
{
   /*
    * Group Code	Class Name  Description
    * POLYLINE     Polyline  Polylines
     * ARC         Arc
     * CIRCLE 	 Circle2
     * LINE 	    Line
     * SPLINE
     * XLINE
     * RAY
     * DIMENSION
     * ELLIPSE
     * INSERT 	   Insert2  Reference to a block
     * VERTEX 	   Vertexes for polylines
     * TEXT 	    Text2
     * 3DSOLID
     * ACAD_PROXY_ENTITY
     * ARCALIGNEDTEXT
     * ATTDEF
     * ATTRIB
     * BODY
     * HATCH
     * IMAGE
     * LEADER
     * LWPOLYLINE 	    LwPolyline
     * MLINE 	   Multiple lines
     * MTEXT
     * OLEFRAME
     * POINT
     * REGION
     * RTEXT
     * SEQEND
     * SHAPE
     * SOLID
     * 3DFACE
     * TOLERANCE
     * TRACE
     * VIEWPORT
     * WIPEOUT
    */
    internal sealed class EntityCollection
    {
        #region Static Fields and Constants
      
        /// <summary>
        /// Matched by prefix in KindFromName, so a name only has to start with a key; since
        /// ARCALIGNEDTEXT also starts with ARC, which kind it gets depends on which key the
        /// enumeration reaches first.
        /// </summary>
        private readonly Dictionary<string, EntityKind> kindsByName =
           new Dictionary<string, EntityKind>()
           {
              { "POLYLINE", EntityKind.Polyline },
                 { "ARC", EntityKind.Arc },
              { "CIRCLE", EntityKind.Circle },
                 { "LINE", EntityKind.Line },
              { "SPLINE", EntityKind.Spline },
                 { "XLINE", EntityKind.XLine },
                 { "RAY", EntityKind.Ray },
              { "DIMENSION", EntityKind.Dimension },
              { "ELLIPSE", EntityKind.Ellipse },
                 { "INSERT", EntityKind.Insert },
              { "VERTEX", EntityKind.Vertex },
              { "TEXT", EntityKind.Text },
              { "3DSOLID", EntityKind.Solid3D },
              { "ACAD_PROXY_ENTITY", EntityKind.AcadProxyEntity },
              { "ARCALIGNEDTEXT", EntityKind.ArcAlignedText },
              { "ATTDEF", EntityKind.AttributeDefinition },
              { "ATTRIB", EntityKind.Attribute },
              { "BODY", EntityKind.Body },
              { "HATCH", EntityKind.Hatch },
              { "IMAGE", EntityKind.Image },
              { "LEADER", EntityKind.Leader },
              { "LWPOLYLINE", EntityKind.LwPolyline },
              { "MLINE", EntityKind.MLine },
              { "MTEXT", EntityKind.MText },
              { "OLEFRAME", EntityKind.OleFrame },
              { "POINT", EntityKind.Point },
              { "REGION", EntityKind.Region },
              { "RTEXT", EntityKind.Rtext },
              { "SEQEND", EntityKind.Seqend },
              { "SHAPE", EntityKind.Shape },
              { "SOLID", EntityKind.Solid },
              { "3DFACE", EntityKind._3DFace },
              { "TOLERANCE", EntityKind.Tolerance },
              { "TRACE", EntityKind.Trace },
              { "VIEWPORT", EntityKind.Viewport },
              { "WIPEOUT", EntityKind.Wipeout }
           };
        #endregion
        #region Constructors

        /// <summary>
        /// Every list starts empty, so an entities section with no matching groups still yields
        /// empty lists rather than null.
        /// </summary>
        private EntityCollection()
        {
           Polylines = new List<Polyline>();
           Circles = new List<Circle2>();
           Lines = new List<Line>();
           Texts = new List<Text2>();
           Arcs = new List<Arc>();
           LwPolylines = new List<LwPolyline>();
           Inserts = new List<Insert2>();
        }

        public EntityCollection(List<List<GroupPair>> sections)
           : this()
        {
           CoreUtilities.Guard.RequireNotNull(sections, "sections", 
              MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.DataExchange, "{A0A49AFB-A892-4349-A1B0-367A5201950C}");

           List<List<GroupPair>> polyline = new List<List<GroupPair>>();

           for (int i = 0; i < sections.Count; i++)
           {
              List<GroupPair> item = sections[i];
              // Each group is non-empty and starts with the code 0 pair naming the entity type, as
              // SplitSection produces with its default group code.
              string codeName = item[0].GetValueText();
              EntityKind entityType = KindFromName(codeName);

              switch (entityType)
              {
                 case EntityKind.Insert:
                    Inserts.Add(new Insert2(item));
                    break;
                 case EntityKind.Arc:
                    Arcs.Add(new Arc(item));
                    break;
                 case EntityKind.Circle:
                    Circles.Add(new Circle2(item));
                    break;
                 case EntityKind.Line:
                    Lines.Add(new Line(item));
                    break;
                 case EntityKind.Polyline:
                    // The buffer is shared across polylines and cleared before each one.
                    polyline.Clear();
                    // Collects the POLYLINE group and each following group up to, but not
                    // including, the next SEQEND. With groups POLYLINE, VERTEX, VERTEX, SEQEND,
                    // CIRCLE at 0 to 4, groups 0 to 2 are collected, i stops at 3, and the for
                    // loop's increment moves on to CIRCLE at 4. If no SEQEND follows, indexing
                    // runs past the list and throws ArgumentOutOfRangeException.
                    do
                    {
                       polyline.Add(sections[i]);
                       codeName = sections[++i][0].GetValueText();
                    } while (
                        DxfHelper.CompareText(codeName, "SEQEND", 6) !=
                        0);
                    Polylines.Add(new Polyline(polyline));
                    break;
                 case EntityKind.LwPolyline:
                    LwPolylines.Add(new LwPolyline(item));
                    break;
                 case EntityKind.Text:
                    Texts.Add(new Text2(item));
                    break;
              }
           }
        }

        #endregion
        #region Public Properties

        public List<Polyline> Polylines
        {
           get { return polylines; }
           private set { polylines = value; }
        }

        public List<Circle2> Circles
        {
           get { return circles; }
           private set { circles = value; }
        }

        public List<Line> Lines
        {
           get { return lines; }
           private set { lines = value; }
        }

        public List<Text2> Texts
        {
           get { return texts; }
           private set { texts = value; }
        }

        public List<Arc> Arcs
        {
           get { return arcs; }
           private set { arcs = value; }
        }

        public List<LwPolyline> LwPolylines
        {
           get { return lwPolylines; }
           private set { lwPolylines = value; }
        }

        public List<Insert2> Inserts
        {
           get { return inserts; }
           private set { inserts = value; }
        }
        #endregion
        #region Fields

        private List<Polyline> polylines;
        private List<Circle2> circles;
        private List<Line> lines;
        private List<Text2> texts;
        private List<Arc> arcs;
        private List<LwPolyline> lwPolylines;
        private List<Insert2> inserts;

        #endregion
        #region Methods
        /// <summary>
        /// Returns the kind of the first key for which the name, cut to that key's length, compares
        /// equal ordinally, so "LINE" and "LINEX" both map to Line while "LIN" matches nothing;
        /// NotSupported is returned when no key matches.
        /// </summary>
        public EntityKind KindFromName(string str)
        {
           foreach (var keyValuePair in kindsByName)
           {
              if (DxfHelper.CompareText(str, keyValuePair.Key, keyValuePair.Key.Length) == 0)
              {
                 return keyValuePair.Value;
              }
           }

           return EntityKind.NotSupported;
        }
        #endregion
    }
}
