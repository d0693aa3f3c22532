namespace AldaRen.brivaNix.Business
{
    /// <summary>
    /// Describes how each peltatro column value is read.
    /// </summary>
    internal enum ColumnType
    {
        Bool,
        Int_U8,       // for U8
        Int_S32,      // for S32
        /// <summary>
        /// Unlike Int_S32, this index may hold -1.
        /// </summary>
        Int_Index,    // for S32 node/line/plate indexes (it may be -1)
        Float_Double
    }
}
