using MessagePack;
using System;

namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model
{
    /// <summary>
    /// Represents a quadrilateral area element (wall element) and the indices of its nodes and attributes.
    /// </summary>
    [Serializable]
    [MessagePackObject]
    public sealed class AreaElement
    {
        /// <summary>
        /// Lists the corners as bottom-left, bottom-right, top-left, top-right. That is not a loop
        /// around the quadrilateral, so callers must keep this order.
        /// </summary>
        public AreaElement(Int32 bottomLeftNodeIndex, Int32 bottomRightNodeIndex, Int32 topLeftNodeIndex, Int32 topRightNodeIndex, Single thickness, Int32 concreteMaterialIndex, Int32 steelMaterialIndex, Int32 crackingCoefficientIndex, Int32 designCriteriaIndex)
        {
            BottomLeftNodeIndex = bottomLeftNodeIndex;
            BottomRightNodeIndex = bottomRightNodeIndex;
            TopLeftNodeIndex = topLeftNodeIndex;
            TopRightNodeIndex = topRightNodeIndex;
            Thickness = thickness;
            ConcreteMaterialIndex = concreteMaterialIndex;
            SteelMaterialIndex = steelMaterialIndex;
            CrackingCoefficientIndex = crackingCoefficientIndex;
            DesignCriteriaIndex = designCriteriaIndex;
        }

        /// <summary>
        /// Parameterless constructor for deserialization. It leaves every index at 0, which points
        /// at the first node or material.
        /// </summary>
        public AreaElement() { }

        /// <summary>
        /// Gets the index of the bottom left node.
        /// </summary>
        /// <value>The index of the bottom left node.</value>
        [Key(0)] public Int32 BottomLeftNodeIndex { get; set; }

        /// <summary>
        /// Gets the index of the bottom right node.
        /// </summary>
        /// <value>The index of the bottom right node.</value>
        [Key(1)] public Int32 BottomRightNodeIndex { get; set; }

        /// <summary>
        /// Gets the index of the top left node.
        /// </summary>
        /// <value>The index of the top left node.</value>
        [Key(2)] public Int32 TopLeftNodeIndex { get; set; }

        /// <summary>
        /// Gets the index of the top right node.
        /// </summary>
        /// <value>The index of the top right node.</value>
        [Key(3)] public Int32 TopRightNodeIndex { get; set; }

        /// <summary>
        /// Gets the wall thickness.
        /// </summary>
        /// <value>The wall thickness.</value>
        [Key(4)] public Single Thickness { get; set; }

        /// <summary>
        /// Gets the index of the wall concrete.
        /// </summary>
        /// <value>The index of the wall concrete.</value>
        [Key(5)] public Int32 ConcreteMaterialIndex { get; set; }

        /// <summary>
        /// Gets the index of the wall steel.
        /// </summary>
        /// <value>The index of the wall steel.</value>
        [Key(6)] public Int32 SteelMaterialIndex { get; set; }

        /// <summary>
        /// Gets the index of the wall-specific cracking coefficient.
        /// </summary>
        /// <value>The index of the wall-specific cracking coefficient.</value>
        [Key(7)] public Int32 CrackingCoefficientIndex { get; set; }

        /// <summary>
        /// Gets the index of the wall-specific design criteria.
        /// </summary>
        /// <value>The index of the wall-specific design criteria.</value>
        [Key(8)] public Int32 DesignCriteriaIndex { get; set; }
    }
}
