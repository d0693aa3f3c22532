using System;

namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results
{
    /// <summary>
    /// Cracking coefficient of one plate element under one combination, before or after cracking.
    /// </summary>
    [Serializable]
    public sealed class PlateCracking
    {
        public PlateCracking()
        {
        }

        public PlateCracking(PlateCracking other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }
            ElementId = other.ElementId;
            CombinationIndex = other.CombinationIndex;
            PostCracking = other.PostCracking;
            CrackingCoefficientOutPlane = other.CrackingCoefficientOutPlane;
        }

        public Int32 ElementId { get; set; }

        public Int32 CombinationIndex { get; set; }

        /// <summary>True for the coefficient that takes the crack width into account.</summary>
        public Boolean PostCracking { get; set; }

        public Single CrackingCoefficientOutPlane { get; set; }
    }
}
