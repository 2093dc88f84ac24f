// Stand-in for Unity IAP's receipt-validation namespace (billing SDK, not rebuilt): src only imports it.
namespace UnityEngine.Purchasing.Security
{
    public class CrossPlatformValidator { }
}
