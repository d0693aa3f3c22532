/*
 * Names the specific failure a BaseException carries beside its ErrorCode; None is member zero and
 * so the default, and it is the value GeometryOperationException passes. After None the members
 * run in ordinal alphabetical order. Values are implicit, so inserting a member shifts the number
 * of every later one.
 */
namespace Failures
{
    /// <summary>
    /// The specific failure, carried by every BaseException next to its ErrorCode.
    /// </summary>
    public enum ErrorCode2
    {
        None,
        Assumption,
        ComponentInvocation,
        ConversionNotPossible,
        GenericException,
        InvalidCsvStructure,
        InvalidManifest,
        InvalidParameter,
        InvalidUnitConversion,
        Invalid_storage_input,
        Logger,
        ManifestDefinitionInvalid,
        ManifestNotFound,
        Settings_Save_Failure,
        Settings_XML_Read_Error,
        TypeMismatch,
        UnexpectedException,
        Validator_schema_exception,
        ValueNull,
        ValueOutOfRange,
        XML_File_Redundant_Keys,
        XML_Std_Incorrect_XML_XSD_Contradiction,
        XmlReadFailed,
        XmlWriteFailed,
    }
}
