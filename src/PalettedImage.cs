/// <summary>
/// getPalette wraps this image's own palette array, not a copy, so Palette.setEntry changes it and
/// marks this image dirty.
/// </summary>
public class PalettedImage : Image
{
	public PalettedImage()
	{
	}

	public PalettedImage(byte[] data, string name)
		: base(data, name)
	{
	}

	public static PalettedImage createPalettedImage(byte[] data, string name)
	{
		return new PalettedImage(data, name);
	}

	public Palette getPalette()
	{
		Palette palette = new Palette();
		palette.m_pal = m_palette;
		palette.m_img = this;
		return palette;
	}
}
