namespace FeaAnalysis
{
    /// <summary>
    /// A 3x12 element matrix, 1-based: Values[1..3, 1..12].
    /// </summary>
    internal struct ElementMatrix
    {
        public double[,] Values;
    }
}
