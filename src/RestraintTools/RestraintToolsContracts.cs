using System.ComponentModel;
using EditorContracts;

namespace App.Diagrams
{
    /// <summary>
    /// The contract the program registers RestraintScopeViewModel under.
    /// </summary>
    internal interface IRestraintScope : IActivatableTool, INotifyPropertyChanged
    {
        ToolWrapper AssignRestraintToLinearObjectWrapper { get; }

        ToolWrapper AssignRestraintToNodalObjectWrapper { get; }
    }
}
