/*
 * Immutable set of three permissions fixed at construction. Printing defaults to allowed, so new
 * FeatureFlags(true, false) gives edit true, export false, print true.
 */
namespace Configuration
{
    public sealed class FeatureFlags
    {
        private readonly bool canEdit;
        private readonly bool canExport;
        private readonly bool canPrint;

        public FeatureFlags(bool canEdit, bool canExport, bool canPrint = true)
        {
            this.canEdit = canEdit;
            this.canExport = canExport;
            this.canPrint = canPrint;
        }

        public bool GetCanEdit()
        {
            return this.canEdit;
        }

        public bool GetCanExport()
        {
            return this.canExport;
        }

        public bool GetCanPrint()
        {
            return this.canPrint;
        }
    }
}
