/*
 * Tests ChunkFile and CSVFile on in-memory streams. Chunks writes each chunk as a four-byte ASCII
 * id, an Int32 length and the data, and then writes a zero Int32 as the end marker. nextChunk
 * returns false once it reaches that marker.
 */
using System.IO;
using System.Text;
using Xunit;

public class ChunkFileTests
{
	static byte[] Chunks(params (string id, byte[] data)[] chunks)
	{
		var ms = new MemoryStream();
		var w = new BinaryWriter(ms);
		foreach (var c in chunks)
		{
			w.Write(Encoding.ASCII.GetBytes(c.id));
			w.Write(c.data.Length);
			w.Write(c.data);
		}
		w.Write(0);
		return ms.ToArray();
	}

	[Fact]
	public void WalksChunksUntilTheEndMarker()
	{
		var f = new ChunkFile(new MemoryStream(Chunks(("HEAD", new byte[] { 0, 16, 0, 0 }), ("NAME", Encoding.ASCII.GetBytes("abc\0")))));
		Assert.True(f.nextChunk());
		Assert.Equal("HEAD", f.getIDString());
		// BinaryWriter stores these bytes little-endian, so they make 4096, which readFX32 returns
		// as 1.
		Assert.Equal(1f, f.readFX32());
		Assert.True(f.nextChunk());
		Assert.Equal("NAME", f.getIDString());
		Assert.Equal("abc", f.readString());
		Assert.False(f.nextChunk());
	}

	[Fact]
	public void EmptyLinesOfACsvBecomeOneCellRows()
	{
		var csv = new CSVFile();
		// The blank middle line still counts as a row, giving three rows in all.
		csv.Read(new MemoryStream(Encoding.UTF8.GetBytes("a,b,c\n\nd")));
		Assert.Equal(3, csv.m_nrow);
		Assert.Equal(3, csv.m_ncol);
		Assert.Single(csv.m_cells[1]);
		Assert.Equal("d", csv.m_cells[2][0]);
	}
}
