namespace CadDocument
{
    /// <summary>
    /// Stages of merging similar plates: the first eight are raised by the merger, the others are
    /// the stages the storage provider reports progress for.
    /// </summary>
    internal enum EditorLevel
    {
        ReadingCells,
        CalculatingNotEmptyShapes,
        CalculatingEmptyShapes,
        StartThirdShapes,
        MergingEmptyShapes,
        ClearingNotEmptyParts,
        MergingPlates,
        Finish,
        CreateBasicPlates,
        CreateGroups,
        ConvertBasicPlates,
        MergeConvertedElements,
        MergeSimilarPlates,
        ResolveOverlaps,
        SimplifyOpenings,
        BuildFinalModel,
        MergeCompletedSuccessfully
    }
}
