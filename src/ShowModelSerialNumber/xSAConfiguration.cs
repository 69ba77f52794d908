using System.Diagnostics;
using System.Text;
using Keysight.SA.InstConfInterfaces;

namespace ShowModelSerialNumber
{
    using System;

    // This is the xSA Configuration singleton.  It delegates to the abstract parent class for
    // implementation details, and supplies the runtime specific info to the parent.
    internal class xSAConfiguration : Xsa.InstConfiguration.XsaConfigInstanceBase
    {
        /// <summary>
        /// Private, so instances come only from CreateInstance, which always supplies a
        /// ConfigRacHelper.
        /// </summary>
        private xSAConfiguration(string currentConfig, string configFile, Xsa.InstConfiguration.IRacHelper racHelper)
            : base(currentConfig, configFile, racHelper)
        {
        }

        internal static xSAConfiguration CreateInstance(string currentConfig = "N/A", string configFile = null)
        {
            // Returns the registered instance when it is an xSAConfiguration. If none is
            // registered, a new one is built and registered. If another subclass is registered,
            // the base constructor refuses to register the new object, and the returned object has
            // no interface.
            xSAConfiguration validInstance = TheInstance as xSAConfiguration;
            if (validInstance == null)
            {
                validInstance = new xSAConfiguration(currentConfig, configFile, new ConfigRacHelper());
            }

            return validInstance;
        }

        internal static IxSAConfiguration Instance
        {
            get
            {
                // Reads the registered instance directly, so CreateInstance must have run first.
                return TheInstance.PublicInterface;
            }
        }

        internal static Xsa.InstConfiguration.IxSAConfigMaintenance MaintenanceInstance
        {
            get
            {
                return TheInstance.MaintenanceInterface;
            }
        }

        internal static bool IsLoaded
        {
            get
            {
                return ConfigIsLoaded;
            }
        }

        internal static void Reset()
        {
            ResetStatics();
        }
    }

    internal class ConfigRacHelper : Xsa.InstConfiguration.IRacHelper
    {
        /// <summary>
        /// "RegAndConfigHelper" is the name under which the switch level is read from the
        /// application configuration. Its DisplayName is used as the trace category below.
        /// </summary>
        private TraceSwitch m_debug = new TraceSwitch("RegAndConfigHelper", "Control debug output from XSA.InstConfiguration utilities");
        public TraceSwitch DebugSwitch
        {
            get
            {
                return this.m_debug;
            }
        }

        /// <summary>
        /// Common error reporting logic to standardize how the config classes report errors.
        /// </summary>
        /// <param name="unknownMsg">The string with the error in it.</param>
        public void OnProductNameValueAccessError(string unknownMsg)
        {
            // Errors go to both trace and standard error; warnings and status messages go only to
            // trace.
            Trace.WriteLine(unknownMsg, DebugSwitch.DisplayName);
            Console.Error.WriteLine("[Error] " + unknownMsg);
        }

        /// <summary>
        /// Common warning reporting logic to standardize how the config classes report warnings.
        /// </summary>
        /// <param name="codeSegment">The name of the method/property/realm of code reporting the warning.</param>
        /// <param name="msg">Tthe warning to report.</param>
        /// <param name="postInstError">Flag controlling instrument error message posting.</param>
        public void PostDebugWarning(string codeSegment, string msg, Xsa.InstConfiguration.RegAndConfigHelper.PostInstErrorEnum postInstError)
        {
            Trace.WriteLine(string.Format("[{0}] {1}: {2}", postInstError, codeSegment, msg), this.DebugSwitch.DisplayName);
        }

        /// <summary>
        /// Common error reporting logic to standardize how the config classes report errors.
        /// </summary>
        /// <param name="codeSegment">The name of the method/property/realm of code reporting the error.</param>
        /// <param name="msg">Tthe string with the error in it.</param>
        /// <param name="postInstError">Flag controlling instrument error message posting.</param>
        public void PostDebugError(string codeSegment, string msg, Xsa.InstConfiguration.RegAndConfigHelper.PostInstErrorEnum postInstError)
        {
            string minText = string.Format("[{0}] {1}: {2}", postInstError, codeSegment, msg);
            Trace.WriteLine(minText, this.DebugSwitch.DisplayName);
            Console.Error.WriteLine("[Error] " + minText);
        }

        /// <summary>
        /// Common warning reporting logic to standardize how the config classes report exceptions.
        /// </summary>
        /// <param name="codeSegment">The name of the method/property/realm of code reporting the warning.</param>
        /// <param name="msg">Tthe exception to report.</param>
        /// <param name="ex">The exception being handled.</param>
        /// <param name="assert">Flag to control whether to assert or not.</param>
        /// <param name="postInstError">Up The flag to activate XS error posting to a limp mode inst error.</param>
        public void PostDebugException(string codeSegment, string msg, Exception ex, bool assert, Xsa.InstConfiguration.RegAndConfigHelper.PostInstErrorEnum postInstError)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(codeSegment + ": " + msg);
            if (ex != null)
            {
                // The full exception type, message and stack go to trace only. Standard error gets
                // one line with the short type name, or "<null>" when no exception was passed.
                sb.Append(Environment.NewLine).Append(ex.GetType().ToString() + ", " + ex.Message);
                sb.Append(Environment.NewLine).Append(ex.StackTrace);
            }

            string text = sb.ToString();
            Trace.WriteLine(text, DebugSwitch.DisplayName);

            string minBase = string.Format("{0}: {1}", codeSegment, msg);
            string minEx = ex == null ? "<null>" : string.Format("{0}: {1}", ex.GetType().Name, ex.Message);
            Console.Error.WriteLine(string.Format("[Error] {0}; {1}", minBase, minEx));
        }

        /// <summary>
        /// Development trace logging.
        /// </summary>
        /// <param name="codeSegment">The name of the method/property/realm of code reporting the error.</param>
        /// <param name="msg">Tthe string with the error in it.</param>
        public void ReportDebugStatus(string codeSegment, string msg)
        {
            Trace.WriteLine(string.Format("{0}: {1}", codeSegment, msg), DebugSwitch.DisplayName);
        }
    }
}
