/*
 * Starts the Lay layer once the library is active, passes this transform's position, forward and
 * up vectors to it as the listener every frame, and releases the layer when destroyed.
 */
using UnityEngine;

public class SeadListener : MonoBehaviour
{
	void Start ()
    {
	    if(SEAD.API.seadIsActive() && !SEAD.API.seadLayIsActive())
        {
            SEAD.API.seadLayInitialize();
        }
	}
	
	void Update ()
    {
        Vector3 position = this.transform.position;
        Vector3 direction = this.transform.forward;
        Vector3 up = this.transform.up;
        SEAD.API.seadLayListenerSetTransformation(position.x, position.y, position.z, direction.x, direction.y, direction.z, up.x, up.y, up.z, true);
	}

    void OnDestroy() 
    {
        if (SEAD.API.seadIsActive())
        {
            SEAD.API.seadLayRelease();
        }
    }
}
