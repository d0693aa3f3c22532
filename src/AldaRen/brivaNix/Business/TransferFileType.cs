/*
 * Names the transfer file kinds the program can tell apart.
 */
namespace AldaRen.brivaNix.Business
{
    public enum TransferFileType
    {
        /// <summary>
        /// Unknown is zero, so an unset value reads as Unknown.
        /// </summary>
        Unknown,
        spWallModelTransferFile
    }
}
