using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Settings panel for audio toggles, remove-ads purchase or restore, and the social links.
/// </summary>
public class SettingsPanelController : MonoBehaviour
{
	//moving in and out
	public Animator animator;

	/// <summary>
	/// Index 0 is the look of the current choice and index 1 the other choices. The graphics
	/// sprites follow the same rule.
	/// </summary>
	public Sprite[] onOffSprites;

	public Sprite[] onOffGraphicsSprites;

	public Image[] musicImages;

	public Image[] soundImages;

	public Button[] musicButtons;

	public Button[] soundButtons;

	public Image[] graphicsImages;

	public Button[] graphicsButtons;

	public GameObject noAdsPurchasedOverlay;

	//for when button pressed we show loading which also shows when actually loading iap 
	public GameObject loadingPurchaseObject;
	public GameObject removeAdsTextObject;


	// Start is called before the first frame update
	void Start()
	{
		//update sound button states
		updateSoundButtons();

		// Reads the stored AudioManager state, so the buttons match when the panel opens.
		updateMusicButtons();
	}
	
	public void updateNoAdsPurchased()
	{
		// Call this after the purchase state changes so the overlay covers the remove-ads option.
		noAdsPurchasedOverlay.SetActive(GameController.instance.iapHandler.removeAdsPurchased);
	}
	
	//pass them in from hom scene through GameController
	public void show()
	{
		//yep
		AudioManager.instance.muteSiren(true);
		
		//check if we're on ios (restore purchase button)
		bool isIOS = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor;
		
		//debug hax
		Debug.Log("Is IOS:" + isIOS);
		
		noAdsPurchasedOverlay.SetActive(GameController.instance.iapHandler.removeAdsPurchased);

		//now show it
		gameObject.SetActive(true);
		// The animator picks the layout with or without the restore button from isIOS. The macOS
		// editor counts as iOS too.
		animator.SetBool("isIOS", isIOS);
	}

	public void onExitPressed()
	{
		//unmute it dummny
		AudioManager.instance.muteSiren(false);
		
		//hide loading regardless of what's happenin here
		loadingPurchaseObject.SetActive(false);
		// Exit clears the loading state even mid-purchase. A later callback only sets the same
		// states again.
		removeAdsTextObject.SetActive(true);

		//do the animationz 
		animator.Play("HideWAd");
	}

	//called from button inside. Calls url
	public void onFacebookPressed()
	{
		GameController.instance.analytics.logEvent("Facebook Press");
		Application.OpenURL("https://www.facebook.com/DraviFenInc");
	}
	
	//called from button inside. Calls url
	public void onTwitterPressed()
	{
		GameController.instance.analytics.logEvent("Twitter Press");
		Application.OpenURL("https://twitter.com/DraviFenInc");
	}

	//called from button inside. Calls url
	public void onDravifenPressed()
	{
		GameController.instance.analytics.logEvent("Website Press");
		Application.OpenURL("http://dravifen.com/");
	}

	public void onRemoveAdsPressed()
	{
		// The callback is set before the purchase starts, so any result clears the loading state.
		GameController.instance.iapHandler.iapCallback = onIAPComplete;
		
		//show loading and hide button lol
		loadingPurchaseObject.SetActive(true);
		removeAdsTextObject.SetActive(false);

		GameController.instance.analytics.logEvent("Remove Ads Selected");

		//then call from iapHandler
		GameController.instance.iapHandler.purchaseRemoveAds();
	}

	//ios needs this
	public void onRestorePurchasesPressed()
	{
		// The callback is set before the restore starts, so any result clears the loading state.
		GameController.instance.iapHandler.iapCallback = onIAPComplete;

		//show loading and hide button lol
		loadingPurchaseObject.SetActive(true);
		removeAdsTextObject.SetActive(false);

		GameController.instance.analytics.logEvent("Restore Purchases Selected");
		
		//then call from iapHandler
		GameController.instance.iapHandler.RestorePurchases();
	}

	/// <summary>
	/// Leaves noAdsPurchasedOverlay as it is. updateNoAdsPurchased sets that.
	/// </summary>
	public void onIAPComplete()
	{
		//turn off sheet
		loadingPurchaseObject.SetActive(false);
		removeAdsTextObject.SetActive(true);
	}

	//triggered from inside editor if music/sound on or off
	public void musicButtonPressed(bool turnOn)
	{
		//update audio manager
		AudioManager.instance.setMusicEnabled(turnOn);

		//update button state
		updateMusicButtons();

		//analytics
		if(turnOn)
			GameController.instance.analytics.logEvent("Music On");
		else
			GameController.instance.analytics.logEvent("Music Off");
	}

	/// <summary>
	/// The active option gets sprite 0 and is disabled. A value outside the array leaves every
	/// option pressable.
	/// </summary>
	public void updateGraphicsSetting(int activeSetting)
	{
		//do stuff
		for(int a = 0; a < graphicsImages.Length; a++)
		{
			if(a == activeSetting)
			{
				graphicsImages[a].sprite = onOffGraphicsSprites[0];
				graphicsButtons[a].interactable = false;
			}
			else
			{
				graphicsImages[a].sprite = onOffGraphicsSprites[1];
				graphicsButtons[a].interactable = true;
			}
		}
	}

	/// <summary>
	/// Button 0 turns music on and button 1 turns it off. The button for the current state gets
	/// sprite 0 and is disabled, so it can't be pressed again.
	/// </summary>
	private void updateMusicButtons()
	{
		//if on turn on button off, and vice versa
		musicImages[0].sprite = AudioManager.instance.musicEnabled ? onOffSprites[0] : onOffSprites[1];
		musicImages[1].sprite = AudioManager.instance.musicEnabled ? onOffSprites[1] : onOffSprites[0];
		
		//set interactivity 
		musicButtons[0].interactable = !AudioManager.instance.musicEnabled;
		musicButtons[1].interactable = AudioManager.instance.musicEnabled;
	}
	
	//triggered from inside editor if music/sound on or off
	public void soundButtonPressed(bool turnOn)
	{
		//update audio manager
		AudioManager.instance.setSoundEnabled(turnOn);

		//update button state
		updateSoundButtons();

		//analytics
		if(turnOn)
			GameController.instance.analytics.logEvent("SFX On");
		else
			GameController.instance.analytics.logEvent("SFX Off");
	}

	/// <summary>
	/// Same layout as the music buttons, driven by soundEnabled.
	/// </summary>
	private void updateSoundButtons()
	{
		//if on turn on button off, and vice versa
		soundImages[0].sprite = AudioManager.instance.soundEnabled ? onOffSprites[0] : onOffSprites[1];
		soundImages[1].sprite = AudioManager.instance.soundEnabled ? onOffSprites[1] : onOffSprites[0];

		//set interactivity 
		soundButtons[0].interactable = !AudioManager.instance.soundEnabled;
		soundButtons[1].interactable = AudioManager.instance.soundEnabled;
	}
}
