using MessagePack;
using System;
namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model
{
    /// <summary>
    /// Represents a wall element and a load case to which a pressure load is applied
    /// and the (x, y, z) linearly-varying pressure.
    /// </summary>
    [Serializable]
    [MessagePackObject]
    public sealed class AreaLoadAssignment
    {
        /// <summary>
        /// Px, Py and Pz are stored per element and load case. The same element can receive several
        /// assignments.
        /// </summary>
        public AreaLoadAssignment(Int32 plateElementIndex, LoadCases loadCase, Single px, Single py, Single pz)
        {
            PlateElementIndex = plateElementIndex;
            LoadCase = loadCase;
            Px = px;
            Py = py;
            Pz = pz;
        }

        /// <summary>
        /// Parameterless constructor for MessagePack.
        /// </summary>
        public AreaLoadAssignment() { }

        /// <summary>
        /// Gets the index of the wall element on which the pressure acts.
        /// </summary>
        /// <value>The index of the wall element on which the pressure acts.</value>
        [Key(0)] public Int32 PlateElementIndex { get; set; }

        /// <summary>
        /// Gets the load case to which pressure load belongs.
        /// </summary>
        /// <value>The load case to which pressure load belongs.</value>
        [Key(1)] public LoadCases LoadCase { get; set; }

        /// <summary>
        /// Gets the x pressure.
        /// </summary>
        /// <value>The x pressure.</value>
        [Key(2)] public Single Px { get; set; }

        /// <summary>
        /// Gets the y pressure.
        /// </summary>
        /// <value>The y pressure.</value>
        [Key(3)] public Single Py { get; set; }

        /// <summary>
        /// Gets the z pressure.
        /// </summary>
        /// <value>The z pressure.</value>
        [Key(4)] public Single Pz { get; set; }
    }
}
