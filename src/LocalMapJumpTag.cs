/// <summary>
/// A plain record of a floor ID string, a label, a direction and an x/y position.
/// </summary>
public class LocalMapJumpTag {
    public string floorID;
    public string label;
    public int dir;
    public int x;
    public int y;
}
