/*
 * Names the outcome of a design check; the first two members are passes and every other member is
 * a distinct failure reason.
 */
namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results
{
    [System.Serializable]
    public enum DesignStatus
    {
        DESIGN_PASS,
        Pass_UseTies,
        Fail_MustUseTwoCurtains,
        Fail_RequiredRFTExceedMaximum,
        Fail_RFTOutOfSection,
        Fail_CoverTooLarge,
        Fail_MinRFTExceedMaximum,
        Fail_ShearStreessExceedMaximum_y,
        Fail_ShearStreessExceedMaximum_z,
    }
}
