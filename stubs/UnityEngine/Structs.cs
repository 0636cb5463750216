// Stand-in for UnityEngine's small data structs (Resolution, Touch, CharacterInfo, CombineInstance): plain values.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    // A glyph of a Font: uv is its rectangle in the font texture, vert its quad relative to the pen,
    // width its advance; flipped glyphs lie rotated in the texture, as in Unity.
    public struct CharacterInfo
    {
        public Rect uv;
        public Rect vert;
        public float width;
        public bool flipped;

        public int advance { get => (int)System.Math.Round(width); set => width = value; }
        public Vector2 uvBottomLeft => new Vector2(uv.x, uv.y);
        public Vector2 uvTopRight => new Vector2(uv.xMax, uv.yMax);
        public Vector2 uvBottomRight => flipped ? new Vector2(uv.x, uv.yMax) : new Vector2(uv.xMax, uv.y);
        public Vector2 uvTopLeft => flipped ? new Vector2(uv.xMax, uv.y) : new Vector2(uv.x, uv.yMax);
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }
}
