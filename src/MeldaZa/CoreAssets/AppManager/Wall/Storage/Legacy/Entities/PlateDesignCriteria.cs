/*
 * Holds labelled reinforcement design criteria for plates and restores them from archives of
 * different schema versions. The criteria are ratio limits, two pairs of covers, a curtain count
 * and two integer flags. Load takes the version from the model metadata, or the reader's current
 * schema version when the metadata has none. It then reads a fixed prefix, a version-dependent
 * block and a fixed suffix. The stream order differs from both the field declarations and the
 * constructor parameters, so Load, not the declarations, defines the layout.
 */
using CadDocument;
using Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy.Entities
{
    [ArchiveClass("WALL_PlateDesignCriteria")]
    internal sealed class PlateDesignCriteria : ArchiveObjectBase
    {
        private string _Label;
        private int _NumCurtain;
        private float _CoverToYRFT;
        private float _CoverToXRFT;
        private float _MaxRatioOfRFT;
        private float _MinRatioOfRFT;
        private float _MaxRatioOfRFT_v;
        private float _MinRatioOfRFT_v;
        private float _CoverToYRFT2;
        private float _CoverToXRFT2;
        private int _OneCurtainInThickWalls;
        private int _AllowMinimumBelowCode;

        /// <summary>
        /// Sets every field directly. Unlike Load, it applies no version defaults, so CoverToYRFT2
        /// and CoverToXRFT2 are taken exactly as given.
        /// </summary>
        public PlateDesignCriteria(string label, int numCurtain, float coverToYrft, float coverToXrft, float maxRatioOfRft, float minRatioOfRft, float maxRatioOfRftV, float minRatioOfRftV, float coverToYrft2, float coverToXrft2, int oneCurtainInThickWalls, int allowMinimumBelowCode)
        {
            this.Label = label;
            this.NumCurtain = numCurtain;
            this.CoverToYRFT = coverToYrft;
            this.CoverToXRFT = coverToXrft;
            this.MaxRatioOfRFT = maxRatioOfRft;
            this.MinRatioOfRFT = minRatioOfRft;
            this.MaxRatioOfRFT_v = maxRatioOfRftV;
            this.MinRatioOfRFT_v = minRatioOfRftV;
            this.CoverToYRFT2 = coverToYrft2;
            this.CoverToXRFT2 = coverToXrft2;
            this.OneCurtainInThickWalls = oneCurtainInThickWalls;
            this.AllowMinimumBelowCode = allowMinimumBelowCode;
        }
        public PlateDesignCriteria()
        {
        }

        public string Label
        {
            get { return _Label; }
            set { _Label = value; }
        }
        public int NumCurtain
        {
            get { return _NumCurtain; }
            set { _NumCurtain = value; }
        }
        public float CoverToYRFT
        {
            get { return _CoverToYRFT; }
            set { _CoverToYRFT = value; }
        }
        public float CoverToXRFT
        {
            get { return _CoverToXRFT; }
            set { _CoverToXRFT = value; }
        }
        public float MaxRatioOfRFT
        {
            get { return _MaxRatioOfRFT; }
            set { _MaxRatioOfRFT = value; }
        }
        public float MinRatioOfRFT
        {
            get { return _MinRatioOfRFT; }
            set { _MinRatioOfRFT = value; }
        }
        public float MaxRatioOfRFT_v
        {
            get { return _MaxRatioOfRFT_v; }
            set { _MaxRatioOfRFT_v = value; }
        }
        public float MinRatioOfRFT_v
        {
            get { return _MinRatioOfRFT_v; }
            set { _MinRatioOfRFT_v = value; }
        }
        public float CoverToYRFT2
        {
            get { return _CoverToYRFT2; }
            set { _CoverToYRFT2 = value; }
        }
        public float CoverToXRFT2
        {
            get { return _CoverToXRFT2; }
            set { _CoverToXRFT2 = value; }
        }
        public int OneCurtainInThickWalls
        {
            get { return _OneCurtainInThickWalls; }
            set { _OneCurtainInThickWalls = value; }
        }
        public int AllowMinimumBelowCode
        {
            get { return _AllowMinimumBelowCode; }
            set { _AllowMinimumBelowCode = value; }
        }
        public override void Load(ArchiveReader msg)
        {
            base.Load(msg);

            // The metadata's PlateDesignCriteriaVersion wins when it has a value, and a null falls
            // back to CurrentSchemaVersion.
            int version = ((ModelMetadata)msg.Metadata).PlateDesignCriteriaVersion ?? msg.CurrentSchemaVersion;

            // These six reads are present in every version. The four ratio limits come in max,
            // min, max_v, min_v order, then the X cover comes before the Y cover.
            this.MaxRatioOfRFT = msg.ReadSingle();
            this.MinRatioOfRFT = msg.ReadSingle();
            this.MaxRatioOfRFT_v = msg.ReadSingle();
            this.MinRatioOfRFT_v = msg.ReadSingle();
            this.CoverToXRFT = msg.ReadSingle();
            this.CoverToYRFT = msg.ReadSingle();
            // Version 1 and later add four values. Y2 comes before X2 here, the reverse of the
            // first cover pair, so reading them in the other order would silently swap the covers.
            if (version >= 1)
            {
                this.CoverToYRFT2 = msg.ReadSingle();
                this.CoverToXRFT2 = msg.ReadSingle();
                this.OneCurtainInThickWalls = msg.ReadInt32();
                this.AllowMinimumBelowCode = msg.ReadInt32();
            }
            else
            {
                // For version 0 the second covers copy the first ones, so a CoverToXRFT of 40
                // gives a CoverToXRFT2 of 40. The two integer flags are not read and keep their
                // prior values, which are zero on a fresh object.
                this.CoverToXRFT2 = this.CoverToXRFT;
                this.CoverToYRFT2 = this.CoverToYRFT;
            }
            // NumCurtain and Label follow the optional block in every version, so where they sit
            // in the stream depends on the version check above.
            this.NumCurtain = msg.ReadInt32();
            this.Label = msg.ReadString();
        }
    }
}
