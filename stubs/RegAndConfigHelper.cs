// Stand-in for Keysight's instrument configuration library (Xsa.InstConfiguration): error and warning reporting,
// handed on to the program's IRacHelper; until the program sets one, the default externals write to the trace.
using System.Diagnostics;

namespace Xsa.InstConfiguration
{
    /// <summary>
    /// External dependencies of the configuration library, supplied by the runtime.
    /// </summary>
    public interface IRacHelper
    {
        void OnProductNameValueAccessError(string unknownMsg);

        void PostDebugWarning(string codeSegment, string msg, RegAndConfigHelper.PostInstErrorEnum postInstError);
    }

    public static class RegAndConfigHelper
    {
        private static IRacHelper _implementation = new DefaultRacHelper();

        /// <summary>
        /// Whether a report is also posted as an instrument error.
        /// </summary>
        public enum PostInstErrorEnum
        {
            DoNotPostInstrumentError
        }

        /// <summary>
        /// The runtime's external dependencies; null sets the default externals.
        /// </summary>
        public static IRacHelper Implementation
        {
            get
            {
                return _implementation;
            }

            set
            {
                _implementation = value ?? new DefaultRacHelper();
            }
        }

        public static void PostDebugWarning(string codeSegment, bool assert, string msg, PostInstErrorEnum postInstError)
        {
            Debug.Assert(!assert, msg);
            _implementation.PostDebugWarning(codeSegment, msg, postInstError);
        }

        public static void OnProductNameValueAccessError(string unknownMsg)
        {
            _implementation.OnProductNameValueAccessError(unknownMsg);
        }

        private class DefaultRacHelper : IRacHelper
        {
            public void OnProductNameValueAccessError(string unknownMsg)
            {
                Trace.WriteLine(unknownMsg, "RegAndConfigHelper");
            }

            public void PostDebugWarning(string codeSegment, string msg, PostInstErrorEnum postInstError)
            {
                Trace.WriteLine(string.Format("[{0}] {1}: {2}", postInstError, codeSegment, msg), "RegAndConfigHelper");
            }
        }
    }
}
