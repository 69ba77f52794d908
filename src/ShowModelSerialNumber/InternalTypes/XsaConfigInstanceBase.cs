using System.Diagnostics;

using Keysight.SA.InstConfInterfaces;

namespace Xsa.InstConfiguration
{
    using System;

    /// <summary>
    /// Config singleton parent class.
    /// It is abstract so it cannot be instantiated.
    /// It handles multi-threading, but expects the child classes to supply the specifics.
    /// </summary>
    internal abstract class XsaConfigInstanceBase
    {
        /// <summary>
        /// Only one instance is registered per process. Access to it and to the loaded state goes
        /// through _stateLock.
        /// </summary>
        private static XsaConfigInstanceBase _theInstance = null;

        private static object _stateLock = new object();

        private IxSAConfiguration _publicInterface;

        /// <summary>
        /// Lock guarding the singleton state.
        /// </summary>
        protected static object StateLock
        {
            get
            {
                return _stateLock;
            }
        }

        /// <summary>
        /// Protected constructor creates the singleton
        /// </summary>
        /// <param name="currentConfig">The name of the initial process configuration.</param>
        /// <param name="configFile">The full path name for the configuration file, or null for no configuration.</param>
        /// <param name="racHelper">Optional RAC helper for external dependencies, or null to populate the default externals.</param>
        protected XsaConfigInstanceBase(string currentConfig, string configFile, IRacHelper racHelper = null)
        {
            // set the implementation dependent pieces
            RegAndConfigHelper.Implementation = racHelper;

            // The helper above is set outside the lock and before the duplicate check, so every
            // constructor call replaces it, even one that is then rejected.
            lock (_stateLock)
            {
                // Singleton check for multiple instances
                if (_theInstance != null)
                {
                    // A second construction is logged with its stack trace and then ignored. The
                    // new object is not registered, and its _publicInterface stays null, so its
                    // ToString reports "<null>".
                    StackTrace stackTrace = new StackTrace(true);
                    RegAndConfigHelper.PostDebugWarning("XsaConfigInstanceBase.CreateInstance()", false, "Singleton XsaConfigInstanceBase has already been created"
                        + Environment.NewLine + Environment.NewLine + "Stack Trace:" + Environment.NewLine + stackTrace.ToString(), RegAndConfigHelper.PostInstErrorEnum.DoNotPostInstrumentError);
                    return; // ignore this, return
                }

                _theInstance = this;

                // If the configuration is already loaded, the existing read-only interface is
                // reused instead of loading currentConfig and configFile again.
                if (xSAConfigMaintenance.IsLoaded)
                {
                    _publicInterface = xSAConfigMaintenance.GetReadOnlyInterface();
                }
                else
                {
                    _publicInterface = xSAConfigMaintenance.CreateInstance(currentConfig, configFile);
                }
            }
        }

        /// <summary>
        /// Public access to get the public interface to the singleton.
        /// </summary>
        public IxSAConfiguration PublicInterface
        {
            get
            {
                lock (_stateLock)
                {
                    if (_theInstance == null)
                    {
                        RegAndConfigHelper.PostDebugWarning("XsaConfigInstanceBase.Instance", false, "Singleton XsaConfigInstanceBase has not yet been created", RegAndConfigHelper.PostInstErrorEnum.DoNotPostInstrumentError);
                    }

                    return _theInstance._publicInterface;
                }
            }
        }

        /// <summary>
        /// Public access to get the interface to the maintenance functions.
        /// </summary>
        public IxSAConfigMaintenance MaintenanceInterface
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Singleton to guarantee that only one copy of a configuration is in use at any time. 
        /// </summary>
        protected static XsaConfigInstanceBase TheInstance
        {
            get
            {
                lock (_stateLock)
                {
                    return _theInstance;
                }
            }
        }

        /// <summary>
        /// Public property to indicate whether the configuration file has been loaded or not.
        /// </summary>
        protected static bool ConfigIsLoaded
        {
            get
            {
                lock (_stateLock)
                {
                    // Reports false while no instance is registered, whatever the maintenance
                    // layer's own state.
                    return _theInstance != null ? xSAConfigMaintenance.IsLoaded : false;
                }
            }
        }

        /// <summary>
        /// Internal helper to clean up statics when the last instance is terminated, and prepare for a new instance.
        /// </summary>
        internal static void ResetStatics()
        {
            lock (_stateLock)
            {
                // Dispose runs under the lock before the reference is cleared. The shared statics
                // are then reset so a later constructor can register a new instance.
                if (_theInstance is IDisposable)
                {
                    ((IDisposable)_theInstance).Dispose();
                }

                _theInstance = null;
                InstConfigStaticResetter.Reset();
            }
        }

        public override string ToString()
        {
            return this.ToString(false, false);
        }

        /// <summary>
        /// Debug summary string
        /// </summary>
        /// <param name="verbose">True to include all process configuration bodies</param>
        /// <param name="includeProcessConfigs">True to include all the process configuration names, false to exclude</param>
        /// <returns>Debug summary string</returns>
        public string ToString(bool verbose, bool includeProcessConfigs)
        {
            string summary;
            // Null for an instance whose construction was rejected as a duplicate.
            if (_publicInterface == null)
            {
                summary = "<null>";
            }
            else
            {
                summary = string.Format("[R/O] {0}, {1}, {2}", _publicInterface.ModelNumber, _publicInterface.SerialNumber, _publicInterface.CurrentProcessConfigName);
            }

            return summary;
        }
    }
}
