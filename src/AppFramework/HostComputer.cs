using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using Microsoft.VisualBasic.Devices;

namespace AppFramework;

[EditorBrowsable(EditorBrowsableState.Never)]
[GeneratedCode("MyTemplate", "11.0.0.0")]
internal sealed class HostComputer : Computer
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DebuggerHidden]
    public HostComputer()
    {
    }
}
