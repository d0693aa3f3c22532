/*
 * Holds a labelled set of service and ultimate cracking values for plates, plus an iteration
 * method code, and reads it from archives written under several schema versions. Load takes the
 * version from the model metadata and falls back to the reader's current schema version. It uses
 * that version to decide which fields the stream contains and how any missing ones are filled.
 */
using CadDocument;
using Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy.Entities
{
    [ArchiveClass("WALL_PlateCracking")]
    internal sealed class PlateCracking : ArchiveObjectBase
    {
        private string _Label;
        private float _InPlaneService;
        private float _OutPlaneService;
        private float _InPlaneUltimate;
        private float _OutPlaneUltimate;
        private short _CrackIterMethod;

        public PlateCracking(string label, float inPlaneService, float outPlaneService, float inPlaneUltimate, float outPlaneUltimate, short crackIterMethod)
        {
            this.Label = label;
            this.InPlaneService = inPlaneService;
            this.OutPlaneService = outPlaneService;
            this.InPlaneUltimate = inPlaneUltimate;
            this.OutPlaneUltimate = outPlaneUltimate;
            this.CrackIterMethod = crackIterMethod;
        }
        public PlateCracking()
        {
        }

        public string Label
        {
            get { return _Label; }
            set { _Label = value; }
        }
        public float InPlaneService
        {
            get { return _InPlaneService; }
            set { _InPlaneService = value; }
        }
        public float OutPlaneService
        {
            get { return _OutPlaneService; }
            set { _OutPlaneService = value; }
        }
        public float InPlaneUltimate
        {
            get { return _InPlaneUltimate; }
            set { _InPlaneUltimate = value; }
        }
        public float OutPlaneUltimate
        {
            get { return _OutPlaneUltimate; }
            set { _OutPlaneUltimate = value; }
        }
        public short CrackIterMethod
        {
            get { return _CrackIterMethod; }
            set { _CrackIterMethod = value; }
        }
        public override void Load(ArchiveReader msg)
        {
            base.Load(msg);

            // A per-type version recorded in the metadata wins, and the reader's current schema
            // version applies only when it is null. Metadata must be a ModelMetadata, or the cast
            // throws.
            int version = ((ModelMetadata)msg.Metadata).PlateCrackingVersion ?? msg.CurrentSchemaVersion;

            this.InPlaneService = msg.ReadSingle();
            this.OutPlaneService = msg.ReadSingle();
            // Version 2 added separate ultimate values. Older streams hold only the service pair,
            // so those are copied: a version 1 InPlaneService of 0.35 also becomes InPlaneUltimate
            // 0.35.
            if (version >= 2)
            {
                this.InPlaneUltimate = msg.ReadSingle();
                this.OutPlaneUltimate = msg.ReadSingle();
            }
            else
            {
                this.InPlaneUltimate = this.InPlaneService;
                this.OutPlaneUltimate = this.OutPlaneService;
            }
            this.Label = msg.ReadString();

            // Version 0 streams end after the label, so CrackIterMethod keeps whatever value the
            // object already had, which is zero on a new instance.
            if (version >= 1)
            {
                this.CrackIterMethod = msg.ReadInt16();
            }
        }
    }
}
