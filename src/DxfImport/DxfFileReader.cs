/*
 * Imports a DXF text file into a drawing model. DxfHelper cuts the stream into sections, the
 * entities section becomes an EntityCollection, and its circles, polylines and lightweight
 * polylines are converted to drawing objects whose layers are created on demand and shared by
 * name. The header's $INSUNITS variable sets the drawing unit. The reader owns the stream and
 * releases it in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Geometry;
using MeldaZa.CoreAssets.DataExchange.DXF.Legacy;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using DxfEntities;
using DxfImport.Drawing;

namespace DxfImport
{
    internal sealed class DxfFileReader : IDisposable, IDrawingReader
    {
        #region Fields

        private readonly System.IO.StreamReader reader;
        /// <summary>
        /// Layer cache filled by GetLayer during conversion; it lives as long as the reader, so
        /// repeated ReadDrawing calls reuse the same layer objects.
        /// </summary>
        private readonly Dictionary<string, DrawingLayer> layers = new Dictionary<string, DrawingLayer>();

        #endregion
        #region Constructors

        /// <summary>
        /// Every failure to open the file becomes a DrawingImportException: access and I/O errors
        /// are tagged as import component failures, anything else as unknown, with the original
        /// exception kept as the inner one.
        /// </summary>
        public DxfFileReader(string file)
        {
            try
            {
                reader = System.IO.File.OpenText(file);
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new DrawingImportException(MeldaZa.CoreAssets.Localizer.Strings.StringImportFileProcessAborted.Localize(), 
                   "{CBABD262-1D11-48B8-BB52-EA1CDA9C3207}", 
                   MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.DataExchange, 
                   Failures.ErrorCode.Importing, Failures.ErrorCode2.ComponentInvocation, ex);
            }
            catch (System.IO.IOException ex)
            {
                throw new DrawingImportException(MeldaZa.CoreAssets.Localizer.Strings.StringImportFileProcessAborted.Localize(), 
                   "{F4B266B8-DF66-423B-8563-57F4B2989D9F}", 
                   MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.DataExchange, 
                   Failures.ErrorCode.Importing, Failures.ErrorCode2.ComponentInvocation, ex);

            }
            catch (Exception exception)
            {
                throw new DrawingImportException(MeldaZa.CoreAssets.Localizer.Strings.StringImportFileProcessAborted.Localize(), 
                   "{4CBE4493-5410-4590-AAD2-8E6D461C0948}", 
                   MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.DataExchange, 
                   Failures.ErrorCode.Unknown, exception);
            }
            
        }

        /// <summary>
        /// The given reader is taken over and disposed together with this instance.
        /// </summary>
        internal DxfFileReader(System.IO.StreamReader streamReader)
        {
           CoreUtilities.Guard.RequireNotNull(streamReader, "streamReader",
              MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.DataExchange, "{035D221F-543A-45E1-AAF8-581F84B0648F}");
            reader = streamReader;
        }

        #endregion Constructors
        #region Public Methods

        public IDrawing ReadDrawing(ITargetDrawing current)
        {
            DxfDrawing model = new DxfDrawing();
            var contents = DxfHelper.ReadSections(reader);
            // Index 4 is the entities section because ReadSections returns header, classes,
            // tables, blocks, entities and thumbnail image in that order; splitting on code 0
            // gives one group per entity.
            var entitySection = DxfHelper.SplitSection(contents[4]);
            EntityCollection entities = new EntityCollection(entitySection);
            
            model.Circles.AddRange(entities.Circles.Select(circle => new DrawingCircle(ToPoint(circle), circle.Radius, GetLayer(circle.Layer))));
            model.Polylines.AddRange(entities.Polylines.Select(ToPolyline));
            model.Polylines.AddRange(entities.LwPolylines.Select(ToPolyline));


            // Must follow the conversions above, since only they populate the layer cache.
            layers.Values.ToList().ForEach(layer => model.Layers.Add(layer));
            
            #region GetInsUnits
            var headerContent = contents[0];
            // Splitting on code 9 puts each $-variable name together with the value pairs that
            // follow it.
            var headerSection = DxfHelper.SplitSection(headerContent, 9); 
            var HeaderUtil = new HeaderSection(headerSection); 
            var import = HeaderUtil.FindVariable("$INSUNITS"); 
            // A file without $INSUNITS gets unit 0; otherwise the integer value is cast directly
            // to the unit enumeration.
            model.DrawingUnit = (MeldaZa.CoreAssets.DataExchange.ExternFormat.ExternDrawingUnit)(import != null ? import.IntValue : 0);  
            #endregion
            
            return model;
        }

        public bool CanRead()
        {
            return true;
        }

        public string GetDescription()
        {
            return null;
        }

        public string GetExtension()
        {
            return null;
        }

        #endregion Public Methods
        #region Private Methods

        private void Dispose(bool disposing)
        {
            if (reader != null)
            {
                reader.Dispose();
            }
        }

        #region Implementaion of IDisposable

        /// <summary>Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.</summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
        #region Dxf related
        
        private DrawingPolyline ToPolyline(LwPolyline polyline)
        {
            return new DrawingPolyline(polyline.Points.Select(ToVertex).ToList(), polyline.IsClosed, GetLayer(polyline.Layer));
        }

        private DrawingPolyline ToPolyline(Polyline polyline)
        {
           return new DrawingPolyline(polyline.Points.Select(ToVertex).ToList(), polyline.IsClosed, GetLayer(polyline.Layer));
        }

        /// <summary>
        /// Only the point's position and layer are carried over into the vertex.
        /// </summary>
        private ArcVertex ToVertex(DxfEntity point)
        {
            return new ArcVertex(ToPoint(point));
        }

        private DrawingPoint ToPoint(DxfEntity point)
        {
            return new DrawingPoint(point.X, point.Y, point.Z, GetLayer(point.Layer));
        }
        /// <summary>
        /// An unseen layer name gets a new layer coloured black (0, 0, 0), stored so that later
        /// entities on that layer share the same instance.
        /// </summary>
        private DrawingLayer GetLayer(string name)
        {
            DrawingLayer layer;
            if (!layers.TryGetValue(name, out layer))
            {
                layer = new DrawingLayer(name, new DrawingColor(0, 0, 0));
                layers.Add(name, layer);
            }
            return layer;
        }
        #endregion

        #endregion Private Methods
    }
}
