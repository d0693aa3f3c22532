namespace CadDocument
{
    /// <summary>
    /// Progress of a legacy import. The first eighteen, 0 to 17, are the steps the import dialog
    /// reports (the last two, failure and cancel, are not counted as steps); the numeric values
    /// may be stored, so keep them fixed. The values after them are the stages the storage
    /// provider and the dialog name on their own.
    /// </summary>
    public enum EditorSlot
    {
        StartedReadingInputFile = 0,
        FinishedReadingInputFile = 1,
        StartedValidatingImportedModel = 2,
        StartedMergingPlates = 3,
        StartedMergingStiffeners = 4,
        StartedMergingOpenings = 5,
        StartedPreprocessingOpenings = 6,
        StartedMergingStiffener3YElong = 7,
        StartedMergingYStiffeners = 8,
        StartedMergingXYPlates = 9,
        StartedMergingOpeningsPart2 = 10,
        StartedOrderingPlatesAdjacentToOpenings = 11,
        StartedFilteringOLDOpenings = 12,
        FinishedFilteringOLDOpenings = 13,
        FinishedReorderingPlateAdjacentToOpening = 14,
        FinishedAndCompletedSuccessfuly = 15,
        FinishedAndFailed = 16,
        FinishedAndCancelled = 17,
        LoadingFile,
        UpdatingModelVersion,
        ConvertingBasicPlates,
        MergingConvertedElements,
        BuildingFinalDomainModel,
        ResolvingNonOverlappingPlates,
        MergingSimilarPlates,
        CheckingImportedData,
        BuildingBasicPlates,
        CreatingGroups,
        ConvertingPlates,
        ResolvingOverlaps,
        SimplifyingOpenings,
        BuildingFinalModel,
        Done,
        LargeNumberOfElements
    }
}
