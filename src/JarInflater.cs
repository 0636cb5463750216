/*
 * The constructors and close ignore their input; getInputStream only opens fname through
 * Util.fopen.
 */
using System.IO;

public class JarInflater
{
	public JarInflater( byte[] buf )
	{
	}

	public JarInflater( Stream fin )
	{
	}
	
	public Stream getInputStream( string fname )
	{
		return Util.fopen( fname );
	}
	
	public void close()
	{
	}
}
