/*
 * Button handlers: EndButtonPush quits through Application.Quit, while ObbEndButtonPush calls
 * Java's System.exit through the Android bridge, ending the process directly.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonScript : MonoBehaviour
{
	public void Update()
	{
	}

	public void EndButtonPush()
	{
		Debug.Log("###App Quit");
		Application.Quit();
	}

	public void ObbEndButtonPush()
	{
		Debug.Log("###App Quit Obb");
		using (AndroidJavaClass s = new AndroidJavaClass("java.lang.System"))
		{
			s.CallStatic("exit", new object[]
			{
				0000
			});
		}
	}

	public void DetailButtonPush()
	{
	}
}
