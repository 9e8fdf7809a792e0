// Stand-in for UnityEngine.Purchasing.Product: a product and the receipt of its purchase (null when unpaid).
namespace UnityEngine.Purchasing
{
    public class Product
    {
        public Product(ProductDefinition definition, string receipt)
        {
            this.definition = definition;
            this.receipt = receipt;
        }

        public ProductDefinition definition { get; private set; }
        public string receipt { get; private set; }
    }
}
