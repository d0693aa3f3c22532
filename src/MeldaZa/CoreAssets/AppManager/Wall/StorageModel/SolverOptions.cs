/*
 * Holds the wall solver, cracking and meshing settings as a data contract. It can be filled in
 * three ways: by copying another options object, by default construction, or from a legacy file
 * header record. The DataMember orders fix the element sequence when serialized. The header path
 * sets only the analysis and cracking fields, so the shear check and meshing values keep their
 * defaults.
 */
using System;
using System.Runtime.Serialization;

using SchemaAndOptions;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel
{
    [DataContract(Name = "SolverOptions", Namespace = "http://wall-schemas.example/schemas/xml/spSPL/Wall_10_0_0/")]
    public sealed class SolverOptions : IWallCrackingOptions, IWallAnalysisOptions
    {
        /// <summary>
        /// Copies every value that the cracking interface exposes, meshing values included, so the
        /// new object matches the source field for field.
        /// </summary>
        public SolverOptions(IWallCrackingOptions other)
        {
            if (other == null) { throw new ArgumentNullException(nameof(other)); }

            IncludeSecondOrderEffects = other.IncludeSecondOrderEffects;
            RunOption = other.RunOption;
            MaxAllowedOutOfPlaneDeflectionType = other.MaxAllowedOutOfPlaneDeflectionType;
            UserDefinedMaxAllowedOutOfPlaneDeflection = other.UserDefinedMaxAllowedOutOfPlaneDeflection;
            CheckConcreteShearStrength = other.CheckConcreteShearStrength;
            MaxIterations = other.MaxIterations;
            MaxCrackOutOfPlane = other.MaxCrackOutOfPlane;
            MinCrackOutOfPlane = other.MinCrackOutOfPlane;
            MaximumMeshSize = other.MaximumMeshSize;
            MaxAllowedAspectRatio = other.MaxAllowedAspectRatio;
            NumberOfSegmentsInCircle = other.NumberOfSegmentsInCircle;
        }

        /// <summary>
        /// Leaves each value at its type default, except MaxCrackOutOfPlane, which starts at 1.0
        /// from its initializer.
        /// </summary>
        public SolverOptions()
        {
        }
        /// <summary>
        /// Shear check, mesh size, aspect ratio and circle segments are not read from the header,
        /// so they stay zero or the enum's zero value.
        /// </summary>
        internal SolverOptions(LegacyRecords.FileHeader2 info)
        {
            if (info == null) { throw new ArgumentNullException(nameof(info)); }

            // Any positive SecondOrder turns the effect on, so 2 gives true while 0 or -1 gives
            // false.
            IncludeSecondOrderEffects = info.SecondOrder > 0;
            // The header carries no run mode, so every converted header runs analysis and design.
            RunOption = RunOption.AnalysisAndDesign;
            // Throws ArgumentException when ChkMaxDisp is not a defined member, unless that enum
            // is marked Flags.
            MaxAllowedOutOfPlaneDeflectionType = EnumHelpers.ConvertToEnum<MaxAllowedOutOfPlaneDeflectionType>(info.ChkMaxDisp);
            UserDefinedMaxAllowedOutOfPlaneDeflection = info.MaxDispAllowed;
            MaxIterations = info.MaxIteration;
            MaxCrackOutOfPlane = info.MaxCrackOutPlane;
            MinCrackOutOfPlane = info.MinCrackOutPlane;
        }

        /// <summary>
        /// Order values step by ten, so DataContractSerializer writes and expects elements in this
        /// declared sequence.
        /// </summary>
        [DataMember(Name = nameof(IncludeSecondOrderEffects), Order = 0)]
        public bool IncludeSecondOrderEffects { get; set; }

        [DataMember(Name = nameof(RunOption), Order = 10)]
        public RunOption RunOption { get; set; }

        [DataMember(Name = nameof(MaxAllowedOutOfPlaneDeflectionType), Order = 20)]
        public MaxAllowedOutOfPlaneDeflectionType MaxAllowedOutOfPlaneDeflectionType { get; set; }

        [DataMember(Name = nameof(UserDefinedMaxAllowedOutOfPlaneDeflection), Order = 30)]
        public double UserDefinedMaxAllowedOutOfPlaneDeflection { get; set; }

        [DataMember(Name = nameof(CheckConcreteShearStrength), Order = 40)]
        public CheckConcreteShearStrength CheckConcreteShearStrength { get; set; }

        [DataMember(Name = nameof(MaxIterations), Order = 50)]
        public int MaxIterations { get; set; }

        /// <summary>
        /// DataContractSerializer skips constructors and initializers when reading, so a missing
        /// element deserializes as 0 rather than 1.0.
        /// </summary>
        [DataMember(Name = nameof(MaxCrackOutOfPlane), Order = 60)]
        public double MaxCrackOutOfPlane { get; set; } = 1.0;

        [DataMember(Name = nameof(MinCrackOutOfPlane), Order = 70)]
        public double MinCrackOutOfPlane { get; set; }

        [DataMember(Name = nameof(MaximumMeshSize), Order = 80)]
        public double MaximumMeshSize { get; set; }

        [DataMember(Name = nameof(MaxAllowedAspectRatio), Order = 90)]
        public double MaxAllowedAspectRatio { get; set; }

        [DataMember(Name = nameof(NumberOfSegmentsInCircle), Order = 100)]
        public int NumberOfSegmentsInCircle { get; set; }
    }
}
