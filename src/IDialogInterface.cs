/// <summary>
/// Contract for showing a dialog with an optional title and a PlatformDialog.Type button set,
/// relabeling one or two buttons, and dismissing it.
/// </summary>
public interface IDialogInterface {
	void Show(string message, PlatformDialog.Type buttonType);
	void Show(string title, string message, PlatformDialog.Type buttonType);
	void SetButtonLabel(string positive);
	void SetButtonLabel(string positive, string negative);
	void Dismiss();
}
