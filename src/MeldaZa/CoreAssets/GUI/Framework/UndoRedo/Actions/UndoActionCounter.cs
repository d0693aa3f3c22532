/*
 * Hands out increasing sequence numbers, atomically across threads; the first call returns 1.
 */
using System.Threading;

namespace MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Actions
{
    internal static class UndoActionCounter
    {

        private static long _counter;

        public static long NextSequence()
        {
            return Interlocked.Increment(ref _counter);
        }
    }
}
