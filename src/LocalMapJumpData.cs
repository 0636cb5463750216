/*
 * Groups a floor number and label with a list of jump tags.
 */
using System.Collections.Generic;

public class LocalMapJumpData{
	public int floorID;
	public string label;

    public const int MaxJumpData = 16;
	public List<LocalMapJumpTag> jumpData = new List<LocalMapJumpTag>();
}
