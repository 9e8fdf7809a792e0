// Stand-in for UnityEngine.Purchasing.StandardPurchasingModule: the store module (here the stand-in store).
namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule
    {
        static readonly StandardPurchasingModule instance_ = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance_;
        }

        public FakeStoreUIMode useFakeStoreUIMode { get; set; }
    }
}
