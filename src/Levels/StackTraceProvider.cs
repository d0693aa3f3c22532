/*
 * Gives a short description of one stack frame, or the whole current stack trace, built from a new
 * System.Diagnostics.StackTrace on each call.
 */
using System.Diagnostics;
using System.Reflection;
using Runtime.Utilities;
using MeldaZa.CoreAssets.Infrastructure.Extensions;

namespace Levels
{
    internal sealed class StackTraceProvider : IStackTraceProvider
    {
        public string GetFrameDescription(int frameNumber)
        {
            // Frame 0 is this method itself, so callers count frames from here.
            MethodBase frame = new StackTrace().GetFrame(frameNumber).GetMethod();
            // Combines the method name with its function pointer value.
            string formatedFrame = "{0}(ID: {1})".ToInvariant(frame.Name, frame.MethodHandle.GetFunctionPointer());
            return formatedFrame;
        }
        
        public string GetStackTrace()
        {
            return new StackTrace().ToString();
        }
    }
}
