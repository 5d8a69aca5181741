/*
 * Settings screen with back, audio, vibrate, hints and website buttons. OnEnable wires each
 * assigned button and the Android back key, then writes "on" or "off" from SoundAgent, DeviceAgent
 * and HintAgent; OnDisable unwires them. Each toggle handler decides what to do from the text
 * currently shown, so that text must match the agent's state, which OnEnable sets up.
 */
using UnityEngine;

public class SettingsScreen : BasicScreen 
{
	[SerializeField]
	public ButtonClickCallback backButtonCallback;
	
	[SerializeField]
	public ButtonClickCallback audioButtonCallback;
	
	[SerializeField]
	public ButtonClickCallback vibrateButtonCallback;
	
	[SerializeField]
	public ButtonClickCallback hintsButtonCallback;
	
	[SerializeField]
	public ButtonClickCallback websiteButtonCallback;
	
	[SerializeField]
	public UILabel audioValueLabel;
	
	[SerializeField]
	public UILabel vibrateValueLabel;
	
	[SerializeField]
	public UILabel hintsValueLabel;
	
	[SerializeField]
	public FontController audioValueController;
	
	[SerializeField]
	public FontController vibrateValueController;
	
	[SerializeField]
	public FontController hintsValueController;

	#region MonoBehavior
	
	void OnEnable()
	{
		if (backButtonCallback != null)
		{
			backButtonCallback.OnButtonPress += OnBackButtonPress;
			backButtonCallback.EnableButton();
		}
		
		if (audioButtonCallback != null)
		{
			audioButtonCallback.OnButtonPress += OnAudioButtonPress;
			audioButtonCallback.EnableButton();
		}
		
		if (vibrateButtonCallback != null)
		{
			vibrateButtonCallback.OnButtonPress += OnVibrateButtonPress;
			vibrateButtonCallback.EnableButton();
		}
		
		if (hintsButtonCallback != null)
		{
			hintsButtonCallback.OnButtonPress += OnHintsButtonPress;
			hintsButtonCallback.EnableButton();
		}
		
		if (websiteButtonCallback != null)
		{
			websiteButtonCallback.OnButtonPress += OnWebsiteButtonPress;
			websiteButtonCallback.EnableButton();
		}
		
		// Only the Android back key is hooked; it plays the select sound and pops, like the back
		// button.
		if (AndroidButtonAgent.instance)
			AndroidButtonAgent.instance.OnBackButton += OnBackButtonPress;
		
		// Audio writes to the controller if one is assigned and otherwise to the label, while
		// vibrate and hints below write to both when both are assigned.
		if (this.audioValueController)
			audioValueController.displayString = SoundAgent.isMuted() ? "off" : "on";
		else if (this.audioValueLabel)
			audioValueLabel.text = SoundAgent.isMuted() ? "off" : "on";
		
		if (this.vibrateValueController)
			vibrateValueController.displayString = (DeviceAgent.ShouldVibrate()) ? "on" : "off";
		if (this.vibrateValueLabel)
			vibrateValueLabel.text = (DeviceAgent.ShouldVibrate()) ? "on" : "off";
		
		if (this.hintsValueController)
			hintsValueController.displayString = (HintAgent.GetGlobalHintDisplay()) ? "on" : "off";
		if (this.hintsValueLabel)
			hintsValueLabel.text = (HintAgent.GetGlobalHintDisplay()) ? "on" : "off";
	}
	
	/// <summary>
	/// Removes each handler added in OnEnable, including the Android back key, disabling each
	/// button before unsubscribing.
	/// </summary>
	void OnDisable()
	{
		if (backButtonCallback != null)
		{
			backButtonCallback.DisableButton();			
			backButtonCallback.OnButtonPress -= OnBackButtonPress;
		}
		
		if (audioButtonCallback != null)
		{
			audioButtonCallback.DisableButton();			
			audioButtonCallback.OnButtonPress -= OnAudioButtonPress;
		}
		
		if (vibrateButtonCallback != null)
		{
			vibrateButtonCallback.DisableButton();			
			vibrateButtonCallback.OnButtonPress -= OnVibrateButtonPress;
		}
		
		if (hintsButtonCallback != null)
		{
			hintsButtonCallback.DisableButton();			
			hintsButtonCallback.OnButtonPress -= OnHintsButtonPress;
		}
		
		if (websiteButtonCallback != null)
		{
			websiteButtonCallback.DisableButton();			
			websiteButtonCallback.OnButtonPress -= OnWebsiteButtonPress;
		}
		
		if (AndroidButtonAgent.instance)
			AndroidButtonAgent.instance.OnBackButton -= OnBackButtonPress;
	}
	
	#endregion
	

	#region Callbacks
	
	/// <summary>
	/// Back plays MenuSelect before popping, while the toggles use MenuToggle.
	/// </summary>
	void OnBackButtonPress()
	{			
		SoundAgent.PlayClip(SoundAgent.SoundEffects.MenuSelect);
		ScreenAgent.PopScreen();
	}
	
	/// <summary>
	/// Toggles by reading the shown text: "on" mutes and writes "off", and anything else unmutes
	/// and writes "on". The controller is checked first, so the label is used only when no
	/// controller is assigned; with neither assigned, only the toggle sound plays.
	/// </summary>
	void OnAudioButtonPress()
	{
		// The toggle clip is played before the mute or unmute call.
		SoundAgent.PlayClip(SoundAgent.SoundEffects.MenuToggle);
		if (this.audioValueController) {
			if (this.audioValueController.displayString == "on") {
				SoundAgent.MuteSounds();
				this.audioValueController.displayString = "off";
			} else {
				SoundAgent.UnmuteSounds();
				this.audioValueController.displayString = "on";
			}
		} else if (this.audioValueLabel) {
			if (this.audioValueLabel.text == "on") {
				SoundAgent.MuteSounds();
				this.audioValueLabel.text = "off";
			} else {
				SoundAgent.UnmuteSounds();
				this.audioValueLabel.text = "on";
			}
		}
	}
	
	void OnVibrateButtonPress()
	{
		SoundAgent.PlayClip(SoundAgent.SoundEffects.MenuToggle);
		if (this.vibrateValueController) {
			if (this.vibrateValueController.displayString == "on") {
				DeviceAgent.StopVibration();
				this.vibrateValueController.displayString = "off";
			} else {
				// Turning vibration on also calls Handheld.Vibrate once, so the device vibrates
				// immediately.
				DeviceAgent.StartVibration();
				Handheld.Vibrate();
				this.vibrateValueController.displayString = "on";
			}
		} else if (this.vibrateValueLabel) {
			if (this.vibrateValueLabel.text == "on") {
				DeviceAgent.StopVibration();
				this.vibrateValueLabel.text = "off";
			} else {
				DeviceAgent.StartVibration();
				Handheld.Vibrate();
				this.vibrateValueLabel.text = "on";
			}
		}
	}
	
	/// <summary>
	/// Uses the same shown-text toggle as audio, driving HintAgent start and stop.
	/// </summary>
	void OnHintsButtonPress()
	{
		SoundAgent.PlayClip(SoundAgent.SoundEffects.MenuToggle);
		if (this.hintsValueController) {
			if (this.hintsValueController.displayString == "on") {
				HintAgent.StopDisplayingHints();
				this.hintsValueController.displayString = "off";
			} else {
				HintAgent.StartDisplayingHints();
				this.hintsValueController.displayString = "on";
			}
		} else if (this.hintsValueLabel) {
			if (this.hintsValueLabel.text == "on") {
				HintAgent.StopDisplayingHints();
				this.hintsValueLabel.text = "off";
			} else {
				HintAgent.StartDisplayingHints();
				this.hintsValueLabel.text = "on";
			}
		}
	}
	
	/// <summary>
	/// Opens a fixed external URL through Application.OpenURL; no sound is played.
	/// </summary>
	void OnWebsiteButtonPress()
	{
        Application.OpenURL("https://www.game-studio.example/");
	}
	#endregion
}
