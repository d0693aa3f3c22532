/*
 * Code-behind for the Execute panel view. The constructor loads its markup, and a static property
 * builds the concrete-shear checkbox label.
 */
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using System.Windows;
using System.Windows.Controls;
using VisualTree;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Execute
{
    public sealed partial class ExecuteEditorScopePanelView : BaseView, IDockLayoutHost, IPanelView, EditorContracts.IPanelViewHost
    {
        public ExecuteEditorScopePanelView()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Joins the shear-check string, turned to sentence case, directly to the second localized
        /// string, with no separator added between them.
        /// </summary>
        public static string ConcreteShearCheckBoxText => $"{Strings.StringCheckConcreteShearStrengthOfWallCrossSections.ToSentenceCase()}{Strings.StringACIWithSolidWallsOnly}";
    }
}
