/*
 * Enumerates the kinds of physical quantity a value can carry, from angles and strains to forces,
 * moments, stiffnesses and areas. Both data-contract and XML-serializer attributes name it
 * UnitType in one namespace.
 */
namespace MeldaZa.CoreAssets.AppManager.Wall.Templates
{
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.example/spSPL/Wall/Templates", Name="UnitType")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schemas.example/spSPL/Wall/Templates", ElementName="UnitType")]
    public enum UnitType {
        
        /// <summary>
        /// None is the zero value, so an unset field of this type reads as None.
        /// </summary>
        None,
        
        Structure,
        
        Section,
        
        Angle,
        
        WeightVolume,
        
        YoungModulus,
        
        Strength,
        
        Strain,
        
        Stress,
        
        LinearStiffness,
        
        RotationalStiffness,
        
        Force,
        
        ForcePerLength,
        
        ForcePerArea,
        
        Moment,
        
        MomentPerLength,
        
        Rotation,
        
        Translation,
        
        Area,
        
        AreaPerLength,
    }
}
