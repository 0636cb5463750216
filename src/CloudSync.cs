/// <summary>
/// Update and NoticeReceive do nothing; GetState always returns 3.
/// </summary>
public class CloudSync
{
	public void Update()
	{
	}

	public int GetState()
	{
		return 3;
	}

	public void NoticeReceive(int request)
	{
	}
}
