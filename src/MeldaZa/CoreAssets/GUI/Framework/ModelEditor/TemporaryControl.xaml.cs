/*
 * Empty user control whose constructor only loads its markup-defined content.
 */
using System.Windows.Controls;

namespace MeldaZa.CoreAssets.GUI.Framework.ModelEditor
{
    public sealed partial class TemporaryControl : UserControl
    {
        public TemporaryControl()
        {
            InitializeComponent();
        }
    }
}
