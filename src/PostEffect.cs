/*
 * Loads a material from Resources in Awake, blits each rendered image through it, and unloads it
 * on destroy.
 */
using UnityEngine;

public class PostEffect : MonoBehaviour
{
	public Material sepia = null;

	private void Awake()
	{
		this.sepia = (Resources.Load("Materials/Custom_Sepia") as Material);
	}

	private void OnRenderImage(RenderTexture src, RenderTexture dest)
	{
		Graphics.Blit(src, dest, this.sepia);
	}

	private void OnDestroy()
	{
		Resources.UnloadAsset(this.sepia);
	}
}
