/*
 * Applies a saved graphics level to the main light's shadow type and resolution and to the
 * frame-rate cap, defaulting to level 2. It also saves the level and updates the settings panel.
 * Changes made through the panel are logged to analytics, while the one applied at Start is not.
 */
using System.Collections.Generic;
using Facebook.Unity;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using TMPro;

using UnityEngine.Advertisements;

using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class GraphicsSettingsHandler : MonoBehaviour
{
    public GraphicsSetting activeSetting;
    public SettingsPanelController uiScript;

    public Light mainLight;

    // Start is called before the first frame update
    void Start()
    {
        activeSetting = (GraphicsSetting)PlayerPrefs.GetInt("graphics_setting", 2);
		setNewGraphicsSetting((int)activeSetting, false);
    }

    //Neeed for UI Settings panel (delegate)
    public void setNewGraphicsSetting(int newSetting)
    {
		// Passes true so that every change made through the panel is logged.
		setNewGraphicsSetting(newSetting, true);
    }

    public void setNewGraphicsSetting(int newSetting, bool isNewSetting)
    {
        // A value outside the four levels leaves the light and frame rate unchanged. It is still
        // saved and sent to the panel, and any analytics event carries no setting name.
        GraphicsSetting graphicsSetting = (GraphicsSetting)newSetting;
		string settingName = string.Empty;
        if (graphicsSetting == GraphicsSetting.Low)
        {
		    settingName = "Low";
            mainLight.shadowResolution = UnityEngine.Rendering.LightShadowResolution.Low;
            mainLight.shadows = LightShadows.None;
			// Lower levels also lower the frame-rate cap, which overrides the 60 that
			// GameController sets.
			Application.targetFrameRate = 30;
        }
        else if (graphicsSetting == GraphicsSetting.Med)
        {
			settingName = "Medium";
            mainLight.shadowResolution = UnityEngine.Rendering.LightShadowResolution.Low;
            mainLight.shadows = LightShadows.Hard;
			Application.targetFrameRate = 45;
        }
        else if (graphicsSetting == GraphicsSetting.High)
        {
			settingName = "High";
            mainLight.shadowResolution = UnityEngine.Rendering.LightShadowResolution.FromQualitySettings;
            mainLight.shadows = LightShadows.Soft;
			Application.targetFrameRate = 60;
        }
        else if (graphicsSetting == GraphicsSetting.Ultra)
        {
			settingName = "Ultra";
            mainLight.shadowResolution = UnityEngine.Rendering.LightShadowResolution.High;
            mainLight.shadows = LightShadows.Soft;
			Application.targetFrameRate = 60;
        }
        PlayerPrefs.SetInt("graphics_setting", newSetting);

        uiScript.updateGraphicsSetting(newSetting);

		if(isNewSetting)
		{
			GameController.instance.analytics.logEvent("new_graphics_setting",new Dictionary<string, object>() { { "setting", settingName}});
		}
    }
}
