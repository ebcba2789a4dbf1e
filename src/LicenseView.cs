/*
 * Closing the license screen reopens the settings popup.
 */
using Dortefen.PageFlow;

public class LicenseView : SingletonBehaviour<LicenseView>
{
	public void OnClose() {
		PopupManager.CreatePopup("SettingsPopup", true);
	}
}
