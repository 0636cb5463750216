/*
 * Each frame, pauses this object's ParticleSystem while the game is paused and plays it otherwise.
 */
using UnityEngine;

public class ParticleCtrl : MonoBehaviour
{
	private void Update()
	{
		ParticleSystem component = GetComponent<ParticleSystem>();
		if (GameCore.IsPause())
		{
			component.Pause();
		}
		else
		{
			component.Play();
		}
	}
}
