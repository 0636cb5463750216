/*
 * Represents a dialog by kind and text; the constructor ignores its arguments and show has an
 * empty body.
 */
using UnityEngine;
using UnityEngine.UI;
public class Dialog
{
	public const int DIALOG_INFO = (1);

	public Dialog(int type, string str)
	{
	}
	public void show()
	{
	}
}
