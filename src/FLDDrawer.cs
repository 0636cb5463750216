/*
 * Each frame, if the field is set and visible, sets the global camera and layer 4, draws each map
 * object through the field, then resets that global state.
 */
using UnityEngine;

public class FLdDrawer : MonoBehaviour {
    public FldObject m_fld;

    public FLdDrawer() {
    }

    /// <summary>
    /// Recurses through all descendants; objects without a MeshRenderer are skipped, but their
    /// children still change.
    /// </summary>
    void SetVisible(GameObject obj, bool sw) {
        MeshRenderer mr = obj.GetComponent<MeshRenderer>();
        if (mr != null) {
            mr.enabled = sw;
        }
        for (int i = 0; i < obj.transform.childCount; ++i) {
            this.SetVisible(obj.transform.GetChild(i).gameObject, sw);
        }
    }
	
	// Update is called once per frame
	void Update () {
		if( m_fld == null ) {
			return;
		}
		if( !m_fld.m_visible ) {
			return;
		}
	
		GS.m_cur_camera = m_fld.m_camera;
		GS.m_cur_layer = 4;
		
		m_fld.m_scale = Vector3.one; // この値いじるとtransformも変更しなきゃダメ。。
		if( m_fld.m_map_objs != null ) {
			for( int i = 0; i < m_fld.m_map_objs.Length; i++ ) {
				m_fld.DrawObj( m_fld.m_map_objs[i] );
			}
		}
		
		GS.m_cur_camera = null;
		GS.m_cur_layer = 0;
	}
}
