/*
 * Project-wide settings, all settable: unit system, design code, project name, description and
 * date, vertical and horizontal edge extensions as doubles, and label order, type and location for
 * each direction.
 */
using System;

using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.Units;

namespace Wall.Project
{
    public interface IModelInfo
    {
        UnitSystem UnitSystem
        {
            get;
            set;
        }

        DesignCode DesignCode
        {
            get;
            set;
        }

        string Project
        {
            get;
            set;
        }

        string Description
        {
            get;
            set;
        }

        DateTime Date
        {
            get;
            set;
        }

        double EdgeExtensionVertical
        {
            get;
            set;
        }

        double EdgeExtensionHorizontal
        {
            get;
            set;
        }

        /// <summary>
        /// Order and type share one LabelOrderAndType value per direction, while location uses
        /// separate VerticalLocation and HorizontalLocation types.
        /// </summary>
        LabelOrderAndType VerticalLabelOrderAndType
        {
            get;
            set;
        }

        LabelOrderAndType HorizontalLabelOrderAndType
        {
            get;
            set;
        }

        VerticalLocation VerticalLabelsLocation
        {
            get;
            set;
        }

        HorizontalLocation HorizontalLabelsLocation
        {
            get;
            set;
        }
    }
}
