/*
 * Reads delimited text lines from a stream into a jagged array of rows, recording the row count
 * and the widest row's field count; Dump logs every cell.
 */
using System;
using System.Collections;
using System.IO;

public class CSVFile
{
	public string[][] m_cells;
	public int m_nrow;
	public int m_ncol;

	public CSVFile()
	{
	}
	
	public void Read(Stream stream , char delimiter = ',')
	{
		ArrayList	arr = new ArrayList();
		
		m_ncol = 0;
		
		using(StreamReader reader = new StreamReader(stream)){
			while(reader.Peek() >= 0)
			{
				string[]	strs = reader.ReadLine().Split(new char[]{delimiter});
				arr.Add(strs);
				// Rows keep their own lengths, and m_ncol is only the maximum, so shorter rows are
				// not padded.
				if(strs.Length > m_ncol)
				{
					m_ncol = strs.Length;
				}
			}
		}
		m_nrow = arr.Count;
		m_cells = new string[m_nrow][];
		for(int i = 0;i < m_nrow;i++)
		{
			m_cells[i] = (string[])arr[i];
		}
	}
		
	public void Dump()
	{
		for(int i = 0;i < m_nrow;i++){
			for(int j = 0;j < m_cells[i].Length;j++){
				UnityEngine.Debug.Log(m_cells[i][j]);
			}
		}
	}
	
}
