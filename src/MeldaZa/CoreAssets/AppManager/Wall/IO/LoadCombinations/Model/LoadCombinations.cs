/*
 * Plain mutable holders for parsed load combinations: a self-weight flag plus service and ultimate
 * lists of definitions. Each definition carries a label, its coefficients and the file position
 * used in validation messages.
 */
using System.Collections.Generic;
using MeldaZa.CoreAssets.AppManager.Wall.IO.Common;

namespace MeldaZa.CoreAssets.AppManager.Wall.IO.LoadCombinations.Model
{
    public sealed class LoadCombinations
    {
        private bool selfWeight;
        private List<CombinationDefinition> loadCombinations;
        private List<CombinationDefinition> ultimateDefinitions;

        public bool SelfWeight
        {
            get => selfWeight;
            set => selfWeight = value;
        }

        /// <summary>
        /// Backed by the field named loadCombinations; the validator takes its first entry as the
        /// reference coefficient count.
        /// </summary>
        public List<CombinationDefinition> ServiceDefinitions
        {
            get => loadCombinations;
            set => loadCombinations = value;
        }

        public List<CombinationDefinition> UltimateDefinitions
        {
            get => ultimateDefinitions;
            set => ultimateDefinitions = value;
        }
    }

    /// <summary>
    /// The class does not override equality, so the validator locates a definition's predecessors
    /// by reference.
    /// </summary>
    public sealed class CombinationDefinition
    {
        private string label;
        private List<double> coefficients;
        private Position position;

        public string Label
        {
            get => label;
            set => label = value;
        }

        public List<double> Coefficients
        {
            get => coefficients;
            set => coefficients = value;
        }

        public Position FilePosition
        {
            get => position;
            set => position = value;
        }
    }
}
