namespace Perception.UserKeys
{
    /// <summary>Which way a cursor navigation moves the active cursor.</summary>
    public enum navigationKey
    {
        SearchLeft = 0,
        SearchRight = 1,
        GotoXPosition = 2,
    }
}
