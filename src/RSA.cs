/// <summary>
/// Declares an empty internal class with only a parameterless constructor.
/// </summary>
internal class RSA
{
	public RSA()
	{
	}
}
