/*
 * Configuration model: a base URL plus per-product settings looked up by product name, each with
 * its own URL, route and API credentials.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace cyviRix.Framework.Interfaces
{
    public class ImoSettings
    {
        public string BaseUrl { get; set; }
        /// <summary>
        /// Starts as an empty dictionary whose default comparer makes lookups case-sensitive.
        /// </summary>
        private IReadOnlyDictionary<string, ImoProductSetting> _productByName = new Dictionary<string, ImoProductSetting>();
        /// <summary>
        /// By Name is the physical name of the product (Appointments/HealthChecks) and is case sensitive.
        /// </summary>
        public IReadOnlyDictionary<string, ImoProductSetting> ProductByName
        {
            get => _productByName;
            set
            {
                // A null assignment is ignored and the previous dictionary kept, so ProductByName
                // never returns null.
                if (value != null)
                {
                    _productByName = value;
                }
            }
        }

        [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global", Justification = "Set via Json Deserializer in IMO-service package.")]
        public class ImoProductSetting
        {
            public string BaseUrl { get; set; }
            public string Name { get; set; }
            public string Route { get; set; }
            public string ApiKey { get; set; }
            public string ApiKeySecret { get; set; }
        }
    }
}
