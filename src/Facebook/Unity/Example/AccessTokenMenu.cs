/*
 * Example menu whose single button asks the mobile SDK to refresh the current access token,
 * passing the outcome to HandleResult.
 */
namespace Facebook.Unity.Example
{
    using Facebook.MiniJSON;
    using UnityEngine;

    internal class AccessTokenMenu : MenuBase
    {
        protected override void GetGui()
        {
            if (Button("Refresh Access Token"))
            {
                FB.Mobile.RefreshCurrentAccessToken(this.HandleResult);
            }
        }
    }
}
