using UnityEngine;

/// <summary>
/// Immediate-mode GUI: OnGUI can run several times a frame, redrawing the label each call.
/// </summary>
public class XboxLiveExample : MonoBehaviour {

    private string debugText = string.Empty;
    
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnGUI()
    {
        GUI.Label(new Rect(10, 10, 300, 50), debugText);
    }
}
