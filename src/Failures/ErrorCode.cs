namespace Failures
{
    /// <summary>
    /// The severity or kind of a failure, carried by every BaseException.
    /// </summary>
    public enum ErrorCode
    {
        None,
        Argument,
        ArgumentOutOfRange,
        Configuration,
        Critical,
        Error,
        Identifiable,
        Importing,
        InputInvalid,
        InternalServerError,
        InvalidArgument,
        InvalidFormat,
        KID_VIR_GUI_SettingsManager_Invalid,
        MayEffectSomePartiallyPictureIncludingPrint,
        NotSupported,
        Serialization,
        Unknown,
        Unspecified,
        Validation,
        WrongFormat,
    }
}
