/// <summary>
/// The tool the player holds; a level starts in Default, the plain system cursor.
/// </summary>
public enum CursorState
{
    Default,
    Tape,
    Stamper,
    Pen
}
