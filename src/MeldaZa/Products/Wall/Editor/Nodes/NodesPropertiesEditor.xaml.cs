/*
 * Code-behind for a XAML properties editor view that builds its markup in the constructor and
 * hands out the restraints properties element from that markup to callers through a read-only
 * property.
 */
using System.Windows;
using App.Restraints.Editors;
using NodesEditing;
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using VisualTree;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Nodes
{
    /// <summary>
    /// Interaction logic for NodesPropertiesEditor.xaml
    /// </summary>
    public sealed partial class NodesPropertiesEditor : BaseView, IDockLayoutHost,
        IPanelView, INodesPropertiesEditor
    {
        public NodesPropertiesEditor()
        {
            InitializeComponent();
        }

        public IRestraintsPropertiesView RestraintsPropertiesEditor
        {
            // The returned field is the element named in the XAML, assigned when
            // InitializeComponent runs in the constructor.
            get { return MyRestraintsPropertiesEditor; }
        }
    }
}
