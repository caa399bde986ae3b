// Stand-in for the Google Calendar service and its sign-in: every account's calendars are kept in
// memory for the life of the process, shared by all CalendarService objects.
using System;
using System.Collections.Generic;
using System.Linq;
using Google.GData.Client;
using Google.GData.Extensions;

namespace Google.GData.Calendar
{
    public class CalendarEntry : AtomEntry { }

    [Serializable]
    public class EventEntry : AtomEntry
    {
        public List<When> Times { get; } = new List<When>();
        public List<Who> Participants { get; } = new List<Who>();
    }

    public class CalendarFeed : AtomFeed
    {
        public CalendarFeed(Uri uriBase) : base(uriBase) { }
    }

    public class EventFeed : AtomFeed
    {
        public EventFeed(Uri uriBase, CalendarService service) : base(uriBase) { }
    }

    public class CalendarQuery
    {
        public Uri Uri { get; set; }
    }

    public class EventQuery
    {
        public Uri Uri { get; set; }
        public DateTime StartTime { get; set; }
        public int NumberToRetrieve { get; set; }
    }

    public class CalendarService
    {
        private const string Feeds = "https://www.google.com/calendar/feeds/";

        private class Calendar
        {
            public string Title;
            public string Id;
            public List<EventEntry> Events = new List<EventEntry>();
        }

        private static readonly Dictionary<string, List<Calendar>> Accounts = new Dictionary<string, List<Calendar>>();
        private string account;

        public CalendarService(string applicationName) { }

        /// <summary>Any password is accepted; the account selects whose calendars are seen.</summary>
        public void setUserCredentials(string username, string password)
        {
            account = username;
        }

        /// <summary>Adds a calendar to an account, as its owner does on Google's web page.</summary>
        public static void AddCalendar(string account, string title)
        {
            lock (Accounts) CalendarsOf(account).Add(new Calendar { Title = title, Id = Guid.NewGuid().ToString("N") });
        }

        /// <summary>The account's calendars, its primary one (titled and named by the account) first.</summary>
        private static List<Calendar> CalendarsOf(string account)
        {
            List<Calendar> calendars;
            if (!Accounts.TryGetValue(account, out calendars))
                Accounts[account] = calendars = new List<Calendar> { new Calendar { Title = account, Id = account } };
            return calendars;
        }

        /// <summary>The signed-in account's calendar that a feed address names after "feeds/".</summary>
        private Calendar Find(Uri uri)
        {
            if (account == null) throw new UnauthorizedAccessException("401 Unauthorized: sign in first");
            if (uri == null) throw new ArgumentNullException(nameof(uri), "No feed address");
            string[] segments = uri.AbsolutePath.Split('/');
            string id = segments[Array.IndexOf(segments, "feeds") + 1];
            if (id == "default") id = account;
            Calendar calendar = CalendarsOf(account).FirstOrDefault(c => c.Id == id);
            if (calendar == null) throw new ArgumentException("404 Not Found: " + uri);
            return calendar;
        }

        public CalendarFeed Query(CalendarQuery query)
        {
            lock (Accounts)
            {
                Find(query.Uri); // signed in, and the address names one of the account's feeds
                CalendarFeed feed = new CalendarFeed(query.Uri);
                foreach (Calendar c in CalendarsOf(account))
                    feed.Entries.Add(new CalendarEntry { Title = { Text = c.Title }, Id = new AtomId(Feeds + "default/allcalendars/full/" + c.Id) });
                return feed;
            }
        }

        /// <summary>
        /// The events that end after StartTime, from the 1-based start-index of the address, at most
        /// NumberToRetrieve of them; NextChunk addresses the next page, null on the last one.
        /// </summary>
        public EventFeed Query(EventQuery query)
        {
            lock (Accounts)
            {
                Calendar calendar = Find(query.Uri);
                string address = query.Uri.GetLeftPart(UriPartial.Path);
                string index = query.Uri.Query.Split('?', '&').FirstOrDefault(p => p.StartsWith("start-index="));
                int start = index == null ? 1 : int.Parse(index.Substring("start-index=".Length));
                List<EventEntry> events = calendar.Events.Where(e => e.Times[0].EndTime > query.StartTime).ToList();
                EventFeed feed = new EventFeed(new Uri(address), this) { Batch = address + "/batch" };
                foreach (EventEntry e in events.Skip(start - 1).Take(query.NumberToRetrieve))
                    feed.Entries.Add(e.Copy<EventEntry>());
                if (start - 1 + query.NumberToRetrieve < events.Count)
                    feed.NextChunk = address + "?start-index=" + (start + query.NumberToRetrieve);
                return feed;
            }
        }

        /// <summary>
        /// Applies each entry to the calendar of batchUri and answers each with the request's batch id
        /// and a status: 201 for an insert, 200 for an update or delete, 404 when the event is not there.
        /// </summary>
        public AtomFeed Batch(AtomFeed feed, Uri batchUri)
        {
            lock (Accounts)
            {
                Calendar calendar = Find(batchUri);
                string address = Feeds + calendar.Id + "/private/full";
                EventFeed results = new EventFeed(new Uri(address), this);
                foreach (EventEntry request in feed.Entries)
                {
                    EventEntry result = request.Copy<EventEntry>();
                    GDataBatchOperationType type = request.BatchData.Type;
                    string id = request.Id?.Uri.Content;
                    int found = calendar.Events.FindIndex(e => (type == GDataBatchOperationType.delete ? e.EditUri : e.Id.Uri).Content == id);
                    result.BatchData = new GDataBatchEntryData(request.BatchData.Id, type) { Status = new GDataBatchStatus { Code = 200, Reason = "OK" } };
                    if (type == GDataBatchOperationType.insert)
                    {
                        result.Id = new AtomId(address + "/" + Guid.NewGuid().ToString("N"));
                        result.EditUri = new AtomUri(result.Id.Uri.Content + "/edit");
                        result.BatchData.Status = new GDataBatchStatus { Code = 201, Reason = "Created" };
                        calendar.Events.Add(Stored(result));
                    }
                    else if (found < 0)
                        result.BatchData.Status = new GDataBatchStatus { Code = 404, Reason = "Not Found" };
                    else if (type == GDataBatchOperationType.update)
                        calendar.Events[found] = Stored(result);
                    else
                        calendar.Events.RemoveAt(found);
                    results.Entries.Add(result);
                }
                return results;
            }
        }

        /// <summary>The copy kept in the store, without the batch data of the request.</summary>
        private static EventEntry Stored(EventEntry entry)
        {
            EventEntry stored = entry.Copy<EventEntry>();
            stored.BatchData = null;
            return stored;
        }
    }
}
