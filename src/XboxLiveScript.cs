/*
 * Holds public references to two panels, two images and two text fields. Of its methods, only
 * OnApplicationPause, _StartCoroutine and ColorFromHexString do any work.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class XboxLiveScript : MonoBehaviour
{
    public GameObject m_signInPanel;

    public GameObject m_profileInfoPanel;

    public Image m_gamerpic;

    public Image m_gamerpicMask;

    public Text m_gamertag;

    public Text m_gamerscore;

	private void Awake()
	{
	}

	private void Start()
	{
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		Debug.Log("###OnApplicationPause : " + pauseStatus);
	}

	private void OnGUI()
	{
	}

	/// <summary>
	/// Lets code without its own MonoBehaviour run a coroutine on this component.
	/// </summary>
	public void _StartCoroutine(IEnumerator routine)
	{
		base.StartCoroutine(routine);
	}

	public void Update()
	{
	}

	private IEnumerator LoadProfileInfo()
	{
		yield break;
	}

	/// <summary>
	/// Reads the first six characters as red, green and blue hex pairs scaled to 0–1, with alpha 1;
	/// for example, "FF8000" gives (1, about 0.502, 0). Fewer than six characters throws, and a
	/// leading "#" fails to parse.
	/// </summary>
	public static Color ColorFromHexString(string color)
	{
		float r = (float)byte.Parse(color.Substring(0, 2), System.Globalization.NumberStyles.HexNumber) / 255f;
		float g = (float)byte.Parse(color.Substring(2, 2), System.Globalization.NumberStyles.HexNumber) / 255f;
		float b = (float)byte.Parse(color.Substring(4, 2), System.Globalization.NumberStyles.HexNumber) / 255f;
		return new Color(r, g, b);
	}

	public void RefreshUserPanel(bool visible)
	{
	}
}
