/// <summary>
/// One row of a database. FeedData takes the row's columns and returns false for a row it refuses.
/// </summary>
public abstract class DatabaseItem
{
    public abstract bool FeedData(string[] data);
}
