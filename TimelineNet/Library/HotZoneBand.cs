using System;
using TimelineNet.Library.Enums;

namespace TimelineNet.Library
{
    /// <summary>
    /// One band of the timeline, drawn as a SIMILE hot-zone band.
    /// </summary>
    [Serializable]
    public class HotZoneBand
    {
        public int Width;
        public TimelineDateTime IntervalUnit;
        public int IntervalPixels;
        public bool Overview;
        public decimal TrackGap;
        public decimal TrackHeight;
        public bool Highlight;
        /// <summary>
        /// The index of the band that this band scrolls with; -1 when it scrolls on its own.
        /// </summary>
        public int SynchWith = -1;

        /// <summary>
        /// A band taking width percent of the timeline, with intervalPixels pixels per intervalUnit.
        /// </summary>
        public HotZoneBand(int width, TimelineDateTime intervalUnit, int intervalPixels)
        {
            Width = width;
            IntervalUnit = intervalUnit;
            IntervalPixels = intervalPixels;
        }
    }
}
