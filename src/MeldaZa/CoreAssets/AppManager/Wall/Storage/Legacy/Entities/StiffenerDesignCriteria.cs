/*
 * Holds labelled reinforcement design criteria for a stiffener: two cover pairs, ratio limits, an
 * arrangement code and a TreatAsColumn integer. Load reads them after the base class's data in a
 * single fixed layout with no version checks, so no other stream layout is adapted here. The
 * stream arranges the fields differently from both the declarations and the constructor, so Load
 * alone defines where each value sits.
 */
using Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy.Entities
{
    [ArchiveClass("WALL_StiffenerDesignCriteria")]
    internal sealed class StiffenerDesignCriteria : ArchiveObjectBase
    {
        private string _Label;
        private float _CoverLeftRight;
        private float _CoverTopBot;
        private float _CoverLeftRight_st;
        private float _CoverTopBot_st;
        private int _RFT_Arrangement;
        private float _MaxRatioOfRFT;
        private float _MinRatioOfRFT;
        private int _TreatAsColumn;

        /// <summary>
        /// Sets every field from its argument. The rftArrangement and treatAsColumn values are
        /// stored as plain integers with no validation.
        /// </summary>
        public StiffenerDesignCriteria(string label, float coverLeftRight, float coverTopBot, float coverLeftRightSt, float coverTopBotSt, int rftArrangement, float maxRatioOfRft, float minRatioOfRft, int treatAsColumn)
        {
            this.Label = label;
            this.CoverLeftRight = coverLeftRight;
            this.CoverTopBot = coverTopBot;
            this.CoverLeftRight_st = coverLeftRightSt;
            this.CoverTopBot_st = coverTopBotSt;
            this.RFT_Arrangement = rftArrangement;
            this.MaxRatioOfRFT = maxRatioOfRft;
            this.MinRatioOfRFT = minRatioOfRft;
            this.TreatAsColumn = treatAsColumn;
        }
        public StiffenerDesignCriteria()
        {
        }

        public string Label
        {
            get { return _Label; }
            set { _Label = value; }
        }
        public float CoverLeftRight
        {
            get { return _CoverLeftRight; }
            set { _CoverLeftRight = value; }
        }
        public float CoverTopBot
        {
            get { return _CoverTopBot; }
            set { _CoverTopBot = value; }
        }
        public float CoverLeftRight_st
        {
            get { return _CoverLeftRight_st; }
            set { _CoverLeftRight_st = value; }
        }
        public float CoverTopBot_st
        {
            get { return _CoverTopBot_st; }
            set { _CoverTopBot_st = value; }
        }
        public int RFT_Arrangement
        {
            get { return _RFT_Arrangement; }
            set { _RFT_Arrangement = value; }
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
        public int TreatAsColumn
        {
            get { return _TreatAsColumn; }
            set { _TreatAsColumn = value; }
        }
        public override void Load(ArchiveReader msg)
        {
            base.Load(msg);

            // Each cover is followed by its _st partner, but the ratio limits sit between the two
            // cover pairs. Reordering these reads would put a ratio into a cover field without
            // raising any error.
            this.CoverLeftRight = msg.ReadSingle();
            this.CoverLeftRight_st = msg.ReadSingle();
            this.MaxRatioOfRFT = msg.ReadSingle();
            this.MinRatioOfRFT = msg.ReadSingle();
            this.CoverTopBot = msg.ReadSingle();
            this.CoverTopBot_st = msg.ReadSingle();
            // The two integers come after all six floats and before the label, which closes the
            // record.
            this.RFT_Arrangement = msg.ReadInt32();
            this.TreatAsColumn = msg.ReadInt32();
            this.Label = msg.ReadString();
        }
    }
}
