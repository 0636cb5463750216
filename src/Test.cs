/*
 * Sets a 60 frames-per-second target, feeds each frame's delta time to fps.Update, and shows
 * fps.ToString() in a boxed GUI label.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
	private UT_FPS fps = new UT_FPS();

	private void Start()
	{
		Application.targetFrameRate = 60;
	}

	private void Update()
	{
		this.fps.Update(Time.deltaTime);
	}

	private void OnGUI()
	{
		GUILayout.BeginVertical(GUI.skin.box, new GUILayoutOption[0]);
		GUILayout.Label(this.fps.ToString(), new GUILayoutOption[0]);
		GUILayout.EndVertical();
	}
}
