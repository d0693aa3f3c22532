/*
 * Two plain mutable data holders. ElementRanges keeps from/to bounds for node, plate element and
 * stiffener element numbers, and WallTableBase reads each pair as an inclusive range. LicenseInfo
 * keeps descriptive license fields. Neither type validates anything: each property simply reads or
 * writes its backing field.
 */
namespace Records
{
    /// <summary>
    /// Nothing enforces From &lt;= To. When From is greater than To, the inclusive checks in
    /// WallTableBase match no number.
    /// </summary>
    public sealed class ElementRanges
    {
        private int nodesFrom;
        private int nodesTo;
        private int plateElementsFrom;
        private int plateElementsTo;
        private int stiffenerElementsFrom;
        private int stiffenerElementsTo;

        /// <summary>
        /// Assigns through the setters, in the same order as the parameters.
        /// </summary>
        public ElementRanges(int nodesFrom, int nodesTo, int plateElementsFrom, int plateElementsTo, int stiffenerElementsFrom, int stiffenerElementsTo)
        {
            NodesFrom = nodesFrom;
            NodesTo = nodesTo;
            PlateElementsFrom = plateElementsFrom;
            PlateElementsTo = plateElementsTo;
            StiffenerElementsFrom = stiffenerElementsFrom;
            StiffenerElementsTo = stiffenerElementsTo;
        }

        /// <summary>
        /// Leaves all six bounds at zero, so each inclusive range matches only the number 0.
        /// </summary>
        public ElementRanges()
        {
        }

        public int NodesFrom
        {
            get
            {
                return nodesFrom;
            }
            set
            {
                nodesFrom = value;
            }
        }

        public int NodesTo
        {
            get
            {
                return nodesTo;
            }
            set
            {
                nodesTo = value;
            }
        }

        public int PlateElementsFrom
        {
            get
            {
                return plateElementsFrom;
            }
            set
            {
                plateElementsFrom = value;
            }
        }

        public int PlateElementsTo
        {
            get
            {
                return plateElementsTo;
            }
            set
            {
                plateElementsTo = value;
            }
        }

        public int StiffenerElementsFrom
        {
            get
            {
                return stiffenerElementsFrom;
            }
            set
            {
                stiffenerElementsFrom = value;
            }
        }

        public int StiffenerElementsTo
        {
            get
            {
                return stiffenerElementsTo;
            }
            set
            {
                stiffenerElementsTo = value;
            }
        }
    }

    /// <summary>
    /// Every string starts null and IsTrial starts false until set.
    /// </summary>
    public sealed class LicenseInfo
    {
        private string productAndVersion;
        private string fileName;
        private string licenseeName;
        private string licenseId;
        private bool isTrial;
        private string lockingCode;

        public string ProductAndVersion
        {
            get
            {
                return productAndVersion;
            }
            set
            {
                productAndVersion = value;
            }
        }

        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
            }
        }

        public string LicenseeName
        {
            get
            {
                return licenseeName;
            }
            set
            {
                licenseeName = value;
            }
        }

        public string LicenseId
        {
            get
            {
                return licenseId;
            }
            set
            {
                licenseId = value;
            }
        }

        public bool IsTrial
        {
            get
            {
                return isTrial;
            }
            set
            {
                isTrial = value;
            }
        }

        public string LockingCode
        {
            get
            {
                return lockingCode;
            }
            set
            {
                lockingCode = value;
            }
        }

    }
}
