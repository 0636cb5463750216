/*
 * Mirrors rendering vertically. Before culling, the camera's matrices are reset and the projection
 * is multiplied by a Y scale of -1. Because this flips triangle winding, backface reversal is on
 * only while rendering.
 */
using UnityEngine;

public class InvertCamera : MonoBehaviour
{
	// 変数
	private Matrix4x4 m_mtx = Matrix4x4.Scale( new Vector3 ( 1, -1, 1 ) );

	// 関数
	private void OnPreCull()
	{
		GetComponent< Camera >().ResetWorldToCameraMatrix();
		GetComponent< Camera >().ResetProjectionMatrix();
        GetComponent< Camera >().projectionMatrix = GetComponent< Camera >().projectionMatrix * m_mtx;
	}
    
    private void OnPreRender()
	{
        GL.SetRevertBackfacing( true );
    }

    private void OnPostRender()
	{
		GL.SetRevertBackfacing( false );
	}

}
