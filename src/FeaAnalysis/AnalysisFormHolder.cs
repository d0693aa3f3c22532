/*
 * Holds one AnalysisForm, created when the class is first used. ResetInstance swaps in a new form
 * without closing or disposing the old one.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace FeaAnalysis
{
    internal sealed class AnalysisFormHolder
    {

        private static AnalysisForm _instance = new AnalysisForm();
        internal static AnalysisForm FrmAnalysis
        {
            [DebuggerStepThrough()]
            get
            {
                var instance = _instance;
                return instance;
            }
        }

        [DebuggerStepThrough()]
        internal static void ResetInstance()
        {
            // Later FrmAnalysis reads return this new form.
            _instance = new AnalysisForm();
        }
    }
}
