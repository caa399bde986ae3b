// Stand-in for the Google Data client library's event elements, written from Cal4Turbo's calls.
using System;
using Google.GData.Client;

namespace Google.GData.Extensions
{
    [Serializable]
    public class When
    {
        public When(DateTime start, DateTime end) { StartTime = start; EndTime = end; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
    }

    [Serializable]
    public class Who
    {
        [Serializable]
        public class AttendeeStatus { public string Value { get; set; } }

        public string Email { get; set; }
        public AttendeeStatus Attendee_Status { get; set; }
        public string ValueString { get; set; }
        public string Rel { get; set; }
    }
}

namespace Google.GData.Calendar.Extensions
{
    [Serializable]
    public class ExtendedProperty : IExtensionElementFactory
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
