using System;
using Codes;
using ContourEngine;

namespace MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours
{
    /// <summary>
    /// Contours Drawing Parameters.
    /// </summary>
    public sealed class ContoursDrawingParameters : IComparable<ContoursDrawingParameters>
    {
        /// <summary>
        /// Color Table.
        /// </summary>
        private Toggle colorTable;

        /// <summary>
        /// Selected Load Combination.
        /// </summary>
        private int selected;

        /// <summary>
        /// SubSelection.
        /// </summary>
        private Enum subSelection;

        /// <summary>
        /// Selection Type.
        /// </summary>
        private ContourSelectionType selectionType;

        /// <summary>
        /// X Y Z Selection Base.
        /// </summary>
        private DxyzBaseContour dxyzBaseContourType;

        /// <summary>
        /// Displacement Number of Decimals.
        /// </summary>
        private int displacementTranslationPrecision;

        /// <summary>
        /// Initializes a new instance of the <see cref="ContoursDrawingParameters"/> class.
        /// </summary>
        /// <param name="selectionType">Selection Type.</param>
        /// <param name="subSelection">SubSelection.</param>
        public ContoursDrawingParameters(ContourSelectionType selectionType, Enum subSelection)
        {
            SelectionType = selectionType;
            SubSelection = subSelection;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ContoursDrawingParameters"/> class.
        /// </summary>
        /// <param name="selectionType">Selection Type.</param>
        /// <param name="subSelection">SubSelection.</param>
        /// <param name="selected">Selected Load Combination.</param>
        public ContoursDrawingParameters(ContourSelectionType selectionType, Enum subSelection, int selected)
        {
            SelectionType = selectionType;
            SubSelection = subSelection;
            Selected = selected;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ContoursDrawingParameters"/> class.
        /// </summary>
        public ContoursDrawingParameters()
        {
        }

        /// <summary>
        /// Gets or sets Color Table.
        /// </summary>
        public Toggle ColorTable
        {
            get { return colorTable; }
            set { colorTable = value; }
        }

        /// <summary>
        /// Gets or sets Selected Load Combination.
        /// </summary>
        public int Selected
        {
            get { return selected; }
            set { selected = value; }
        }

        /// <summary>
        /// Gets or sets Sub selection.
        /// </summary>
        public Enum SubSelection
        {
            get { return subSelection; }
            set { subSelection = value; }
        }

        /// <summary>
        /// Gets or sets Selection Type.
        /// </summary>
        public ContourSelectionType SelectionType
        {
            get { return selectionType; }
            set { selectionType = value; }
        }

        /// <summary>
        /// Gets or sets X Y Z Selection Base.
        /// </summary>
        public DxyzBaseContour DxyzBaseContourType
        {
            get { return dxyzBaseContourType; }
            set { dxyzBaseContourType = value; }
        }

        /// <summary>
        /// Gets or sets Displacement Number of Decimals.
        /// </summary>
        public int DisplacementTranslationPrecision
        {
            get { return displacementTranslationPrecision; }
            set { displacementTranslationPrecision = value; }
        }

        /// <summary>
        /// Return a copy of current parameters.
        /// </summary>
        /// <returns>The copy.</returns>
        public ContoursDrawingParameters Clone()
        {
            // SubSelection is a boxed enum and enums are immutable, so sharing the reference does
            // not tie the copy to the original.
            return new ContoursDrawingParameters
            {
                DxyzBaseContourType = DxyzBaseContourType,
                Selected = Selected,
                SelectionType = SelectionType,
                SubSelection = SubSelection,
                ColorTable = ColorTable,
                DisplacementTranslationPrecision = DisplacementTranslationPrecision
            };
        }

        /// <summary>
        /// Checks whether the current selection is a displacement contour.
        /// </summary>
        /// <returns>True if the selection is a displacement contour.</returns>
        public bool IsValid()
        {
            // Despite the name, this returns true only for displacement selections. The range test
            // relies on DxPositive to DzNegative being contiguous in the enum.
            if (SelectionType == ContourSelectionType.Envelope)
            {
                if (SubSelection is DirectionalContourType type)
                {
                    if (type >= DirectionalContourType.DxPositive && type <= DirectionalContourType.DzNegative)
                    {
                        return true;
                    }
                }
            }
            else if (SelectionType == ContourSelectionType.Service || SelectionType == ContourSelectionType.Design)
            {
                if (SubSelection is ContourQuantityType contourType)
                {
                    // Dx to Dz must be contiguous in ContourQuantityType. Dxyz is matched
                    // separately.
                    if ((contourType >= ContourQuantityType.Dx && contourType <= ContourQuantityType.Dz) || contourType == ContourQuantityType.Dxyz)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Compares the parameters with other parameters.
        /// </summary>
        /// <param name="obj">Other parameters.</param>
        /// <returns>Comparison result.</returns>
        public int CompareTo(ContoursDrawingParameters obj)
        {
            // Same instance compares equal; any instance sorts after null.
            if (ReferenceEquals(this, obj))
            {
                return 0;
            }

            if (obj == null)
            {
                return 1;
            }

            // Keys are compared in this order: colour table, load combination, sub selection, Dxyz
            // base, selection type. DisplacementTranslationPrecision is not compared, so sets that
            // differ only in precision compare as equal.
            Toggle colorTableType = ColorTable;
            int temp = colorTableType.CompareTo(obj.ColorTable);
            if (temp != 0)
            {
                return temp;
            }

            temp = Selected.CompareTo(obj.Selected);
            if (temp != 0)
            {
                return temp;
            }

            // Enum.CompareTo throws for a different enum type, so mismatched types return 1 before
            // that call is made.
            if (SubSelection.GetType() != obj.SubSelection.GetType())
            {
                return 1;
            }

            temp = SubSelection.CompareTo(obj.SubSelection);
            if (temp != 0)
            {
                return temp;
            }

            temp = DxyzBaseContourType.CompareTo(obj.DxyzBaseContourType);
            return temp == 0 ? SelectionType.CompareTo(obj.SelectionType) : temp;
        }
    }
}
