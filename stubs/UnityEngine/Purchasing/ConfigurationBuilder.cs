// Stand-in for UnityEngine.Purchasing.ConfigurationBuilder: collects the products and store settings.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ConfigurationBuilder : IGooglePlayConfiguration
    {
        readonly List<ProductDefinition> products_ = new List<ProductDefinition>();

        ConfigurationBuilder() { }

        /// <summary>
        /// The module argument is ignored here, unlike in Unity.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule first)
        {
            return new ConfigurationBuilder();
        }

        public IEnumerable<ProductDefinition> products { get { return products_; } }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products_.Add(new ProductDefinition(id, type));
            return this;
        }

        /// <summary>Store settings; the stand-in store has only Google Play's.</summary>
        public T Configure<T>()
        {
            return (T)(object)this;
        }

        public string PublicKey { get; private set; }

        public void SetPublicKey(string key)
        {
            PublicKey = key;
        }
    }
}
