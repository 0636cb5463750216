/// <summary>
/// The media handles that Sound's track functions take; the tracks keep no state of them.
/// </summary>
public class MediaSound
{
}

public class MediaPresenter
{
}
