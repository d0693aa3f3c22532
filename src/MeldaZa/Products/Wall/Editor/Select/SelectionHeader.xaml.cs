/*
 * Declares a WPF user control with four dependency properties: a header text, a flag and a command
 * for a remove-from-selection button, and the kind of selected object. Each can be set by binding
 * or style through the WPF property system. Defaults are null text, a false flag, a null command
 * and SelectionObjectType.Nodes.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace MeldaZa.Products.Wall.Editor.Select
{
    public sealed partial class SelectionHeader : UserControl
    {
        public static readonly DependencyProperty HeaderTextProperty = DependencyProperty.Register(
            "HeaderText",
            typeof(string),
            typeof(SelectionHeader),
            new PropertyMetadata(null)
        );

        /// <summary>
        /// Defaults to false, so the flag reads false until a caller or binding sets it.
        /// </summary>
        public static readonly DependencyProperty RemoveFromSelectionButtonVisibleProperty = DependencyProperty.Register(
            "RemoveFromSelectionButtonVisible",
            typeof(bool),
            typeof(SelectionHeader),
            new PropertyMetadata(false)
        );

        public static readonly DependencyProperty RemoveFromSelectionCommandProperty = DependencyProperty.Register(
            "RemoveFromSelectionCommand",
            typeof(DelegateCommand),
            typeof(SelectionHeader),
            new PropertyMetadata(null)
        );

        /// <summary>
        /// Defaults to Nodes when no value is set.
        /// </summary>
        public static readonly DependencyProperty SelectionObjectTypeProperty = DependencyProperty.Register(
            "SelectionObjectType",
            typeof(SelectionObjectType),
            typeof(SelectionHeader),
            new PropertyMetadata(SelectionObjectType.Nodes)
        );

        public SelectionHeader()
        {
            // Loads the control's XAML markup; the generated InitializeComponent must run before
            // any named element in the markup exists.
            InitializeComponent();
        }

        /// <summary>
        /// Each wrapper reads and writes through GetValue and SetValue, so values set by binding
        /// and values set through the property share one store.
        /// </summary>
        public string HeaderText
        {
            get { return (string)GetValue(HeaderTextProperty); }
            set { SetValue(HeaderTextProperty, value); }
        }

        public bool RemoveFromSelectionButtonVisible
        {
            get { return (bool)GetValue(RemoveFromSelectionButtonVisibleProperty); }
            set { SetValue(RemoveFromSelectionButtonVisibleProperty, value); }
        }

        public DelegateCommand RemoveFromSelectionCommand
        {
            get { return (DelegateCommand)GetValue(RemoveFromSelectionCommandProperty); }
            set { SetValue(RemoveFromSelectionCommandProperty, value); }
        }

        public SelectionObjectType SelectionObjectType
        {
            get { return (SelectionObjectType)GetValue(SelectionObjectTypeProperty); }
            set { SetValue(SelectionObjectTypeProperty, value); }
        }
    }
}
