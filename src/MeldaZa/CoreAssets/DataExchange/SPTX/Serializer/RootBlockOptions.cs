namespace MeldaZa.CoreAssets.DataExchange.SPTX.Serializer
{
    /// <summary>
    /// SptxDeserialization Options
    /// </summary>
    internal sealed class RootBlockOptions
    {
        private readonly string rootBlockName;

        private readonly bool checkForUnknownNodes;


        /// <summary>
        /// Unknown-node checking is on unless a caller turns it off.
        /// </summary>
        public RootBlockOptions(string rootBlockName, bool checkForUnknownNodes = true)
        {
            this.rootBlockName = rootBlockName;
            this.checkForUnknownNodes = checkForUnknownNodes;
        }

        /// <summary>
        /// Gets Among the parse-tree children there should exist at least one block that has its name equal to the one specified in rootBlockName. This block is the one which the deserializer will attempt to deserialize into the object returned from method call
        /// </summary>
        public string RootBlockName
        {
            get
            {
                return rootBlockName;
            }
        }

        /// <summary>
        /// Gets Enable or Disable the non recognized Nodes if exists sptx text will throw exception when it is  True or Ignore it when it is False
        /// </summary>
        public bool CheckForUnknownNodes
        {
            get
            {
                return checkForUnknownNodes;
            }
        }
    }

}
