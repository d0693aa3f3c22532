/*
 * Reads the legacy material and load data set from an archive stream into in-memory collections,
 * one section after another in a fixed order. Load takes the schema version from the reader and
 * adjusts the reader's metadata for old schemas. It then reads the header, the material and design
 * tables, the load-case labels, six arrays per load kind and both combination sets. For some
 * schemas it also reads a trailing binary record. Every collection is created with the object and
 * filled in place.
 */
using System.Collections.Generic;
using CadDocument;
using Serialization;

namespace LegacyRecords
{
    [ArchiveClass("MAT_AllData")]
    sealed class MaterialDataSet : ArchiveObjectBase
    {
        /// <summary>
        /// This is both the number of load-case labels and the number of arrays read for each load
        /// kind, and the count is fixed rather than read from the stream.
        /// </summary>
        public const int MaxLoadCasesLabels = 6;
        private readonly FileHeader2 info = new FileHeader2();
        public FileHeader2 Info {get{ return info;}}

        private readonly MatThicknessArray matThickness = new MatThicknessArray();
        public MatThicknessArray MatThickness { get { return matThickness; } }

        private readonly StiffenerSectionArray stiffenerSections = new StiffenerSectionArray();
        public StiffenerSectionArray StiffenerSections { get { return stiffenerSections; } }

        private readonly PlateCrackingArray plateCrackingCoefficients = new PlateCrackingArray();
        public PlateCrackingArray PlateCrackingCoefficients { get { return plateCrackingCoefficients; } }

        private readonly StiffenerCrackingCoefficientArray stiffenerCrackingCoefficients = new StiffenerCrackingCoefficientArray();
        public StiffenerCrackingCoefficientArray StiffenerCrackingCoefficients { get { return stiffenerCrackingCoefficients; } }

        private readonly ConcreteArray concretes = new ConcreteArray();
        public ConcreteArray Concretes { get { return concretes; } }

        private readonly SteelArray steels = new SteelArray();
        public SteelArray Steels { get { return steels; } }

        private readonly PlateDesignCriteriaArray plateDesignCriterias = new PlateDesignCriteriaArray();
        public PlateDesignCriteriaArray PlateDesignCriterias { get { return plateDesignCriterias; } }

        private readonly StiffenerDesignCriteriaArray stiffenerDesignCriterias = new StiffenerDesignCriteriaArray();
        public StiffenerDesignCriteriaArray StiffenerDesignCriterias { get { return stiffenerDesignCriterias; } }

        private readonly RestraintArray restraints = new RestraintArray();
        public RestraintArray Restraints { get { return restraints; } }

        private readonly SpringArray springs = new SpringArray();
        public SpringArray Springs { get { return springs; } }


        /// <summary>
        /// The List fields are only appended to, so a second Load on the same object leaves twelve
        /// arrays per load kind instead of six.
        /// </summary>
        private readonly List<string> loadCaseLabels = new List<string>();
        public List<string> LoadCaseLabels { get { return loadCaseLabels; } }

        private readonly List<NodalArray> pointLoads = new List<NodalArray>();
        public List<NodalArray> PointLoads { get { return pointLoads; } }

        private readonly List<SurfaceLoadArray> uniformSurfaceLoads = new List<SurfaceLoadArray>();
        public List<SurfaceLoadArray> UniformSurfaceLoads { get { return uniformSurfaceLoads; } }

        private readonly List<UniformLineLoadArray> uniformLinearLoads = new List<UniformLineLoadArray>();
        public List<UniformLineLoadArray> UniformLinearLoads { get { return uniformLinearLoads; } }

        private readonly List<LinearAreaLoadArray> linearAreaLoads = new List<LinearAreaLoadArray>();
        public List<LinearAreaLoadArray> LinearAreaLoads { get { return linearAreaLoads; } }

        private readonly LoadCombinationArray serviceLoadCombinations = new LoadCombinationArray();
        public LoadCombinationArray ServiceLoadCombinations { get { return serviceLoadCombinations; } }

        private readonly LoadCombinationArray ultimateLoadCombinations = new LoadCombinationArray();
        public LoadCombinationArray UltimateLoadCombinations { get { return ultimateLoadCombinations; } }

        private readonly BinaryFileRecord binaryFileMat19 = new BinaryFileRecord();
        internal BinaryFileRecord BinaryFileMat19 { get {return binaryFileMat19 ;}}

        public override void Load(ArchiveReader a)
        {
            base.Load(a);
            // The version comes from the reader, not the stream, and is recorded before the header
            // so the version checks below can use it.
            Info.MainSchemaVersion = a.CurrentSchemaVersion;
            if(Info.MainSchemaVersion <= 5)
            {
                // The cast throws if the reader's metadata is not a ModelMetadata. For schema 5
                // and earlier both versions are set to 0 before any section is read, so they are
                // already in place when the plate cracking and plate design criteria tables load.
                ModelMetadata md = (ModelMetadata)a.Metadata;
                md.PlateCrackingVersion = 0;
                md.PlateDesignCriteriaVersion = 0;
            }
            
            // The stream is sequential, so these calls must keep this order; swapping two would
            // read one section's bytes as another's.
            Info.ReadHeader(a);
            MatThickness.Load(a);
            StiffenerSections.Load(a);
            PlateCrackingCoefficients.Load(a);
            StiffenerCrackingCoefficients.Load(a);
            Concretes.Load(a);
            Steels.Load(a);
            PlateDesignCriterias.Load(a);
            StiffenerDesignCriterias.Load(a);
            Restraints.Load(a);
            Springs.Load(a);
            if (Info.MainSchemaVersion >= 6)
            {
                // Schema 6 and later store exactly six label strings here; older schemas have
                // none, which leaves LoadCaseLabels empty.
                for (int i = 0; i < MaxLoadCasesLabels; i++)
                {
                    LoadCaseLabels.Add(a.ReadString());
                }
            }
            // Six arrays per load kind are read whatever the schema; for example, PointLoads gains
            // six NodalArray entries.
            InternalRestoreArray<NodalArray, Nodal>(a, PointLoads, MaxLoadCasesLabels);
            InternalRestoreArray<SurfaceLoadArray, SurfaceLoad>(a, UniformSurfaceLoads, MaxLoadCasesLabels);
            InternalRestoreArray<UniformLineLoadArray, UniformLineLoad>(a, UniformLinearLoads, MaxLoadCasesLabels);
            InternalRestoreArray<LinearAreaLoadArray, LinearAreaLoad2>(a, LinearAreaLoads, MaxLoadCasesLabels);
            ServiceLoadCombinations.Load(a);
            UltimateLoadCombinations.Load(a);
            // The binary record exists only for schemas 3 through 6, so for schema 2 or 7 nothing
            // more is read.
            if (Info.MainSchemaVersion >= 3 && Info.MainSchemaVersion <= 6)
            {
                a.ReadObject(BinaryFileMat19);
            }
        }
        void InternalRestoreArray<T0, T1>(ArchiveReader a, List<T0> collection, int maxItems) where T0 : ArchiveObjectList<T1>, new() where T1 : class, IArchiveObject, new()
        {
            // Builds a fresh list for each slot, lets it read itself from the stream and appends
            // it; with maxItems 6 the collection grows by six, and with 0 nothing is read.
            for (int i = 0; i < maxItems; i++)
            {
                T0 item = new T0();

                item.Load(a);
                collection.Add(item);
            }
        }
    }
}
