/*
 * Example menu whose button logs an achievement-unlocked app event with a description parameter
 * and sets the status text. It then writes an analytics address built from the app ID to the log
 * view.
 */
namespace Facebook.Unity.Example
{
    using System.Collections.Generic;
    using UnityEngine;

    internal class AppEvents : MenuBase
    {
        protected override void GetGui()
        {
            if (Button("Log FB App Event"))
            {
                // Status is set before the event is sent, so it reads as logged whatever the call
                // does.
                this.Status = "Logged FB.AppEvent";
                string logEvent = "fb_mobile_achievement_unlocked";
                // Null means no numeric sum is attached to the event.
                float? valueToSum = null;
                Dictionary<string,object> parameters = new Dictionary<string, object>(){
                    {AppEventParameterName.Description, "Clicked 'Log AppEvent' button"}
                };
                FB.LogAppEvent(
                    logEvent,
                    valueToSum,
                    parameters);

                LogView.AddLog("You may see results showing up at https://www.facebook.com/analytics/" + FB.AppId);
            }
        }
    }
}
