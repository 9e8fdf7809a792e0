// Stand-in for the store namespace Stores that InAppBillingPlatformStates.cs imports; nothing in it is called.
namespace Stores
{
}
