/// <summary>
/// A plane's state in a round. Gaming is the default, so a new plane is alive until told otherwise.
/// </summary>
public enum PlaneStats
{
    Gaming,
    Died,
    Hide
}
