namespace FeaAnalysis
{
    /// <summary>
    /// A packed upper triangle of a 12x12 element matrix, row by row, 1-based: Values[1..78].
    /// </summary>
    internal struct ElementVector
    {
        public double[] Values;
    }
}
