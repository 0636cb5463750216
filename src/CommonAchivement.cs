/*
 * Keeps a single CommonAchivement component alive across scene loads, creating it on first access
 * to Instance.
 */
using UnityEngine;

internal class CommonAchivement : MonoBehaviour 
{
	public	CommonAchivement() {}

	private	static	CommonAchivement	Inst	= null;
	public	static	CommonAchivement Instance 
	{
		get
		{
			// AddComponent runs Awake at once, which stores the new component in Inst.
			if(Inst == null)
			{
				var obj = new GameObject("CommonAchivement");
				return obj.AddComponent<CommonAchivement>();
			}
			return Inst;
		}
	}
	private	void	Awake()
	{
		if(Inst != null)
		{
			GameObject.DestroyObject(gameObject);
			return;
		}

		Inst	= this;
		DontDestroyOnLoad(Inst);
	}

	public	void	UnlockAchievement( int arch_no )
	{
	}
}
