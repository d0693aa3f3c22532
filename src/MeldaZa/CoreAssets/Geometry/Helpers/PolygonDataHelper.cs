/*
 * Builds SQL Server query text that recreates polygons from their well-known text. ToSqlText wraps
 * one polygon's STAsText output in a geometry::STGeomFromText select with spatial reference id
 * 4326. ToUnionSqlText joins the non-empty results with UNION ALL.
 */
using MeldaZa.CoreAssets.Geometry.Data;

using System;
using System.Collections.Generic;
using System.Linq;

namespace MeldaZa.CoreAssets.Geometry.Helpers
{
    public static class PolygonDataHelper
    {
        public static string ToSqlText(PolygonData polygon)
        {
            if (polygon == null)
            {
                return string.Empty;
            }

            // A null polygon, a null geometry or blank text all produce an empty string.
            var text = polygon.SqlGeometry?.STAsText()?.ToSqlString().Value;
            // Single quotes are doubled so that the text stays inside the SQL string literal.
            return string.IsNullOrWhiteSpace(text)
                ? string.Empty
                : "select  geometry::STGeomFromText('" + text.Replace("'", "''") + "', 4326)";
        }


        public static string ToUnionSqlText(IEnumerable<PolygonData> polygons)
        {

            if (polygons == null)
            {
                return string.Empty;
            }

            var result =
                polygons.Select(ToSqlText)
                    .Where(x => !string.IsNullOrWhiteSpace(x))
                    .ToList();

            // An empty or all-blank input gives an empty string. Each later select starts on a new
            // line after UNION ALL.
            return string.Join(Environment.NewLine + "UNION ALL ", result);
        }


    }
}
