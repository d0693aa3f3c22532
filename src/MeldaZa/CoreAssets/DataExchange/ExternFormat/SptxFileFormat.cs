/*
 * Declares geometry contracts for an external format: a point with settable X, Y and Z, a line
 * joining start and end points, and a vertex pairing a point with an arc segment.
 */
namespace MeldaZa.CoreAssets.DataExchange.ExternFormat {
    using System.Xml.Serialization;
    

    public interface IPoint : IGeometryEntity {
        
        double X {
            get;
            set;
        }
        
        double Y {
            get;
            set;
        }
        
        double Z {
            get;
            set;
        }
    }

    public interface ILine : IGeometryEntity {
        
        IPoint EndPoint {
            get;
            set;
        }
        
        IPoint StartPoint {
            get;
            set;
        }
    }


    /// <summary>
    /// Unlike the point and line, a vertex does not extend IGeometryEntity.
    /// </summary>
    public interface IVertex {
        
        ArcSegment Arc {
            get;
            set;
        }
        
        IPoint Point {
            get;
            set;
        }
    }
}
