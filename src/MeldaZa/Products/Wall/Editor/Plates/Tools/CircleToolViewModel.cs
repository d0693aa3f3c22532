/*
 * Holds the tooltip, tool, name and icon shown for one radio-button entry; every setter only
 * stores its value and raises no change notification, so a bound view sees a later change only
 * when it reads the property again.
 */
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.Products.Wall.Editor;
using MeldaZa.Products.Wall.Editor.API;
using MeldaZa.Products.Wall.Editor.Core.Tools;
using MeldaZa.Products.Wall.ViewModels.Dto;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace MeldaZa.Products.Wall.Editor.Plates.Tools
{
    using SlabTools;

    /// <summary>
    /// Radiobutton display model
    /// </summary>
    public sealed class CircleToolViewModel : NotifyPropertyChangedObjectBase
    {
        private TooltipContent _tooltip;
        private IToolbarHost _tool;
        private string _name;
        private ImageSource _icon;

        /// <inheritdoc/>
        public TooltipContent Tooltip
        {
            get { return _tooltip; }
            set { _tooltip = value; }
        }

        /// <inheritdoc/>
        internal IToolbarHost Tool
        {
            // Internal, so code in this assembly can read the tool behind the entry, but WPF data
            // binding, which reads only public properties, cannot.
            get { return _tool; }
            set { _tool = value; }
        }

        /// <inheritdoc/>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <inheritdoc/>
        public ImageSource Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }
    }
}
