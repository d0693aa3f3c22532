using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using Microsoft.VisualBasic.Devices;

namespace WallDesign.Host
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    [GeneratedCode("MyTemplate", "11.0.0.0")]
    internal sealed class MyComputer2 : Computer
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerHidden]
        public MyComputer2()
        {
        }
    }
}
