// Stand-in for Keysight's instrument configuration library (Xsa.InstConfiguration): the X-Series product names.
using System;
using System.Collections.Generic;

namespace Xsa.InstConfiguration
{
    public static class ProductNames
    {
        private static readonly Dictionary<string, string> _modelNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "N9000A", "CXA" }, { "N9000B", "CXA" },
            { "N9010A", "EXA" }, { "N9010B", "EXA" },
            { "N9020A", "MXA" }, { "N9020B", "MXA" },
            { "N9030A", "PXA" }, { "N9030B", "PXA" },
            { "N9038A", "MXE" },
            { "N9040B", "UXA" },
        };

        /// <summary>
        /// Default company for a model: Agilent for the A models, introduced under Agilent, Keysight for the B models.
        /// </summary>
        /// <param name="modelNumber">The model number, e.g. N9020B.</param>
        /// <returns>The company name, or empty for an unknown model.</returns>
        public static string GetDefaultCompanyForModel(string modelNumber)
        {
            if (!_modelNames.ContainsKey(modelNumber))
            {
                return string.Empty;
            }

            return modelNumber.EndsWith("A", StringComparison.OrdinalIgnoreCase) ? "Agilent" : "Keysight";
        }

        /// <summary>
        /// Model name for a model number, e.g. MXA for N9020B.
        /// </summary>
        /// <param name="modelNumber">The model number.</param>
        /// <param name="onError">Called with the error for an unknown model number.</param>
        /// <returns>The model name, or empty for an unknown model.</returns>
        public static string GetModelNameFromModelNumber(string modelNumber, Action<string> onError)
        {
            string modelName;
            if (!_modelNames.TryGetValue(modelNumber, out modelName))
            {
                onError(string.Format("Unknown model number '{0}'", modelNumber));
                return string.Empty;
            }

            return modelName;
        }
    }
}
