/*
 * Returns the calling method's name and its line number, supplied at the call site by
 * CallerLineNumber; NoInlining keeps frame 1 pointing at the caller.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace StbVerwaltung.Helper.LoggerHelper
{
    public class LoggerHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetCurrentMethod([CallerLineNumber]int lineNumber = 0)
        {
            var st = new StackTrace();
            var sf = st.GetFrame(1);

            return sf.GetMethod().Name + " | LineNumber: " + lineNumber;

        }
    }
}
