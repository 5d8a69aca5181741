/*
 * Lets the player pick one of five colour packs and marks the active one. Each time the screen is
 * enabled, it strips any trailing star from the five pack labels and appends one to the label of
 * the pack that ColorAgent reports as current. It then hooks every assigned button, plus the
 * Android back key, to a handler, and OnDisable undoes each hook. A pack button records the
 * achievement, plays the select sound, switches ColorAgent to that pack and pops back to the
 * bottom screen, so the stars are rebuilt on the next enable.
 */
using UnityEngine;

public class ColorsScreen : BasicScreen
{
	public ButtonClickCallback backButtonCallback;
	public ButtonClickCallback daytimeButtonCallback;
	public ButtonClickCallback nighttimeButtonCallback;
	public ButtonClickCallback spacetimeButtonCallback;
	public ButtonClickCallback ragtimeButtonCallback;
	public ButtonClickCallback partytimeButtonCallback;
	public FontController daytimeController;
	public FontController nighttimeController;
	public FontController spacetimeController;
	public FontController ragtimeController;
	public FontController partytimeController;
	
	void OnEnable()
	{
		// The mark from an earlier opening is removed first, so only the current pack has one.
		foreach (FontController controller in new FontController[] { daytimeController, nighttimeController, spacetimeController, ragtimeController, partytimeController })
		{
			if (controller)
				controller.displayString = controller.displayString.TrimEnd('*');
		}
		// Example: if the current pack is Nighttime and its label was "night*", the loop above
		// turned it into "night" and this case makes it "night*" again, while the other four
		// labels stay unstarred; a pack type with no case here leaves no label starred.
		switch(ColorAgent.GetCurrentColorPack().type)
		{
		case ColorAgent.ColorPackType.Daytime:
			if(daytimeController)
				daytimeController.displayString += "*";
			break;
		case ColorAgent.ColorPackType.Nighttime:
			if(nighttimeController)
				nighttimeController.displayString += "*";
			break;
		case ColorAgent.ColorPackType.Spacetime:
			if(spacetimeController)
				spacetimeController.displayString += "*";
			break;
		case ColorAgent.ColorPackType.Ragtime:
			if(ragtimeController)
				ragtimeController.displayString += "*";
			break;
		case ColorAgent.ColorPackType.Partytime:
			if(partytimeController)
				partytimeController.displayString += "*";
			break;
		}
		
		// Handlers are added here and removed in OnDisable, so each enable/disable pair leaves at
		// most one subscription per button; each button is enabled only after its handler is
		// attached.
		if (backButtonCallback != null)
		{
			backButtonCallback.OnButtonPress += OnBackButtonPress;
			backButtonCallback.EnableButton();
		}
		if (daytimeButtonCallback != null)
		{
			daytimeButtonCallback.OnButtonPress += OnDaytimeButtonPress;
			daytimeButtonCallback.EnableButton();
		}
		if (nighttimeButtonCallback != null)
		{
			nighttimeButtonCallback.OnButtonPress += OnNighttimeButtonPress;
			nighttimeButtonCallback.EnableButton();
		}
		if (spacetimeButtonCallback != null)
		{
			spacetimeButtonCallback.OnButtonPress += OnSpacetimeButtonPress;
			spacetimeButtonCallback.EnableButton();
		}
		if (ragtimeButtonCallback != null)
		{
			ragtimeButtonCallback.OnButtonPress += OnRagtimeButtonPress;
			ragtimeButtonCallback.EnableButton();
		}
		if (partytimeButtonCallback != null)
		{
			partytimeButtonCallback.OnButtonPress += OnPartytimeButtonPress;
			partytimeButtonCallback.EnableButton();
		}
		
		// The hardware back key shares OnBackButtonPress with the on-screen back button; when
		// AndroidButtonAgent.instance is absent, only the on-screen button works.
		if (AndroidButtonAgent.instance)
			AndroidButtonAgent.instance.OnBackButton += OnBackButtonPress;
	}
	
	void OnDisable()
	{
		// Each button is disabled before its handler is detached, the reverse of the order used in
		// OnEnable.
		if (backButtonCallback != null)
		{
			backButtonCallback.DisableButton();
			backButtonCallback.OnButtonPress -= OnBackButtonPress;
		}
		if (daytimeButtonCallback != null)
		{
			daytimeButtonCallback.DisableButton();
			daytimeButtonCallback.OnButtonPress -= OnDaytimeButtonPress;
		}
		if (nighttimeButtonCallback != null)
		{
			nighttimeButtonCallback.DisableButton();
			nighttimeButtonCallback.OnButtonPress -= OnNighttimeButtonPress;
		}
		if (spacetimeButtonCallback != null)
		{
			spacetimeButtonCallback.DisableButton();
			spacetimeButtonCallback.OnButtonPress -= OnSpacetimeButtonPress;
		}
		if (ragtimeButtonCallback != null)
		{
			ragtimeButtonCallback.DisableButton();
			ragtimeButtonCallback.OnButtonPress -= OnRagtimeButtonPress;
		}
		if (partytimeButtonCallback != null)
		{
			partytimeButtonCallback.DisableButton();
			partytimeButtonCallback.OnButtonPress -= OnPartytimeButtonPress;
		}
		
		if (AndroidButtonAgent.instance)
			AndroidButtonAgent.instance.OnBackButton -= OnBackButtonPress;
	}
	
	/// <summary>
	/// Pops only this screen, returning to whatever lies beneath it, unlike the pack handlers,
	/// which pop all the way to the bottom screen.
	/// </summary>
	void OnBackButtonPress()
	{
		SoundAgent.PlayClip(SoundAgent.SoundEffects.MenuSelect);
		ScreenAgent.PopScreen();
	}
	
	/// <summary>
	/// The five pack handlers differ only in the ColorPackType passed to ChangeToColorPack; each
	/// reports the same achievement on every press, whether or not the pack actually changes.
	/// </summary>
	void OnDaytimeButtonPress()
	{
		GooglePlayGameServicesAgent.updateAchievement(GooglePlayGameServicesAgent.AchievementType.lightsAndSounds);
		
		SoundAgent.PlayClip(SoundAgent.SoundEffects.MenuSelect);
		ColorAgent.ChangeToColorPack(ColorAgent.ColorPackType.Daytime);
		ScreenAgent.PopToBottomScreen();
	}
	void OnNighttimeButtonPress()
	{
		GooglePlayGameServicesAgent.updateAchievement(GooglePlayGameServicesAgent.AchievementType.lightsAndSounds);
		
		SoundAgent.PlayClip(SoundAgent.SoundEffects.MenuSelect);
		ColorAgent.ChangeToColorPack(ColorAgent.ColorPackType.Nighttime);
		ScreenAgent.PopToBottomScreen();
	}
	void OnSpacetimeButtonPress()
	{
		GooglePlayGameServicesAgent.updateAchievement(GooglePlayGameServicesAgent.AchievementType.lightsAndSounds);
		
		SoundAgent.PlayClip(SoundAgent.SoundEffects.MenuSelect);
		ColorAgent.ChangeToColorPack(ColorAgent.ColorPackType.Spacetime);
		ScreenAgent.PopToBottomScreen();
	}
	void OnRagtimeButtonPress()
	{
		GooglePlayGameServicesAgent.updateAchievement(GooglePlayGameServicesAgent.AchievementType.lightsAndSounds);
		
		SoundAgent.PlayClip(SoundAgent.SoundEffects.MenuSelect);
		ColorAgent.ChangeToColorPack(ColorAgent.ColorPackType.Ragtime);
		ScreenAgent.PopToBottomScreen();
	}
	void OnPartytimeButtonPress()
	{
		GooglePlayGameServicesAgent.updateAchievement(GooglePlayGameServicesAgent.AchievementType.lightsAndSounds);
		
		SoundAgent.PlayClip(SoundAgent.SoundEffects.MenuSelect);
		ColorAgent.ChangeToColorPack(ColorAgent.ColorPackType.Partytime);
		ScreenAgent.PopToBottomScreen();
	}
}
