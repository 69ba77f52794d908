// Stand-in for the instrument's secure storage (a device): Keysight.SA.Ccl.Pal.SecureStorage and
// Keysight.SA.Ccl.ConfigFile.SecureStorageFieldKey. It reads Name=Value lines (ModelNumber, SerialNumber,
// InstrumentModel, InstrumentSerialNumber) from the file named by the environment variable SECURE_STORAGE_FILE.
using System;

namespace Keysight.SA.Ccl.ConfigFile
{
    /// <summary>
    /// Instrument properties held in the secure storage.
    /// </summary>
    public enum SecureStorageFieldKey
    {
        InstrumentModel,
        InstrumentSerialNumber
    }
}

namespace Keysight.SA.Ccl.Pal
{
    using Keysight.SA.Ccl.ConfigFile;

    public static class SecureStorage
    {
        public static bool IsModelNumberValid
        {
            get
            {
                return !string.IsNullOrEmpty(ModelNumber);
            }
        }

        public static bool IsSerialNumberValid
        {
            get
            {
                return !string.IsNullOrEmpty(SerialNumber);
            }
        }

        public static string ModelNumber
        {
            get
            {
                return Get("ModelNumber");
            }
        }

        public static string SerialNumber
        {
            get
            {
                return Get("SerialNumber");
            }
        }

        /// <summary>
        /// Reads an instrument property from the secure storage.
        /// </summary>
        /// <param name="key">The property to read.</param>
        /// <param name="value">The value, or null when it is not held.</param>
        /// <returns>True if the property is held.</returns>
        public static bool TryGetInstrumentProperty(SecureStorageFieldKey key, out string value)
        {
            value = Get(key.ToString());
            return !string.IsNullOrEmpty(value);
        }

        private static string Get(string name)
        {
            string value;
            Keysight.Stubs.NameValueFile.Read(Environment.GetEnvironmentVariable("SECURE_STORAGE_FILE")).TryGetValue(name, out value);
            return value;
        }
    }
}
