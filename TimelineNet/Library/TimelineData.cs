using System;
using System.Collections.Generic;

namespace TimelineNet.Library
{
    /// <summary>
    /// One event of the timeline. Description, Image and Link are XML text, written as given.
    /// </summary>
    public class Event
    {
        public DateTime Start;
        public DateTime End;
        public bool IsDuration;
        public string Title;
        public string Image;
        public string Description;
        public string Link;

        public Event(DateTime start, DateTime end, bool isDuration, string title, string image, string description, string link)
        {
            Start = start;
            End = end;
            IsDuration = isDuration;
            Title = title;
            Image = image;
            Description = description;
            Link = link;
        }
    }

    /// <summary>
    /// The events that the timeline shows.
    /// </summary>
    public class TimelineData : List<Event>
    {
    }
}
