// Stand-in for Keysight's instrument configuration library (Xsa.InstConfiguration): loads the configuration from
// Name=Value lines (ModelNumber, SerialNumber, ModelName, HostIdEnabled) in the config file passed in or, when none
// is passed, in the file named by the environment variable XSA_CONFIG_FILE (stand-in for the stored settings).
using System;
using System.Collections.Generic;

using Keysight.SA.InstConfInterfaces;

namespace Xsa.InstConfiguration
{
    /// <summary>
    /// Maintenance interface to the configuration.
    /// </summary>
    public interface IxSAConfigMaintenance
    {
    }

    /// <summary>
    /// The loaded configuration.
    /// </summary>
    public class xSAConfigMaintenance : IxSAConfigMaintenance, IxSAConfiguration
    {
        private static xSAConfigMaintenance _loaded = null;

        private xSAConfigMaintenance(string currentConfig, Dictionary<string, string> settings)
        {
            string hostIdEnabled;
            bool enabled;
            this.CurrentProcessConfigName = currentConfig;
            this.ModelNumber = Setting(settings, "ModelNumber");
            this.SerialNumber = Setting(settings, "SerialNumber");
            this.ModelName = Setting(settings, "ModelName");
            this.HostIdEnabled = settings.TryGetValue("HostIdEnabled", out hostIdEnabled) && bool.TryParse(hostIdEnabled, out enabled) && enabled;
        }

        /// <summary>
        /// True once a configuration has been loaded.
        /// </summary>
        public static bool IsLoaded
        {
            get
            {
                return _loaded != null;
            }
        }

        public string ModelNumber { get; private set; }

        public string SerialNumber { get; private set; }

        public string ModelName { get; private set; }

        public bool HostIdEnabled { get; private set; }

        public string CurrentProcessConfigName { get; private set; }

        /// <summary>
        /// Loads the configuration.
        /// </summary>
        /// <param name="currentConfig">The name of the initial process configuration.</param>
        /// <param name="configFile">The configuration file, or null for the instrument's stored settings.</param>
        /// <returns>Read-only interface to the loaded configuration.</returns>
        public static IxSAConfiguration CreateInstance(string currentConfig, string configFile)
        {
            _loaded = new xSAConfigMaintenance(currentConfig, Keysight.Stubs.NameValueFile.Read(configFile ?? Environment.GetEnvironmentVariable("XSA_CONFIG_FILE")));
            return _loaded;
        }

        /// <summary>
        /// Read-only interface to the loaded configuration.
        /// </summary>
        public static IxSAConfiguration GetReadOnlyInterface()
        {
            return _loaded;
        }

        internal static void Unload()
        {
            _loaded = null;
        }

        private static string Setting(Dictionary<string, string> settings, string name)
        {
            string value;
            return settings.TryGetValue(name, out value) ? value : string.Empty;
        }
    }

    /// <summary>
    /// Clears the statics of the configuration library, so that a new configuration loads again.
    /// </summary>
    public static class InstConfigStaticResetter
    {
        public static void Reset()
        {
            xSAConfigMaintenance.Unload();
        }
    }
}
