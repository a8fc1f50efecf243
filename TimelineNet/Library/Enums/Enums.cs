namespace TimelineNet.Library.Enums
{
    /// <summary>
    /// The unit of time that a band's scale is counted in.
    /// </summary>
    public enum TimelineDateTime
    {
        Days,
        Months,
        Years
    }

    /// <summary>
    /// Where the timeline reads its events from, besides its TimelineData.
    /// </summary>
    public enum DataSourceTypes
    {
        Rss
    }
}
