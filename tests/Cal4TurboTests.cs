/*
 * Exercises Cal4Turbo against the in-memory calendar service, each test on an account of its own,
 * because the store is shared by every CalendarService object for the life of the process.
 * SignedIn, Create and WithEvents build a signed-in instance, queue creations, send them with
 * Batch and then query again, so that EventsCount and the 1-based indices used by GetEventProp,
 * UpdateEvent and DeleteEvent cover the stored events. Every event is placed relative to Day and
 * every query starts at Day, so where an event falls against that date decides whether a query
 * returns it.
 */
using System;
using System.Linq;
using Google.GData.Calendar;
using Google4Turbo;
using Xunit;

namespace Tests
{
    public class Cal4TurboTests
    {
        /// <summary>
        /// With every event and query tied to this fixed date, results do not depend on the current
        /// time.
        /// </summary>
        static readonly DateTime Day = new DateTime(2026, 12, 14, 9, 0, 0);

        /// <summary>A signed-in Cal4Turbo of its own account, queried on the named calendar ("" for the default one).</summary>
        static Cal4Turbo SignedIn(string account, string calendar = "")
        {
            Cal4Turbo cal = new Cal4Turbo();
            cal.setUserCredentials(account + "@example.com", "any");
            // Querying first gives the later Batch calls a calendar to send to: the Orders test
            // shows that events batched after querying a calendar are stored in that calendar.
            cal.Query(calendar, Day);
            return cal;
        }

        static void Create(Cal4Turbo cal, string extid, int day, string title = "t")
        {
            // The event lasts one hour from Day plus the given days, so a negative day makes it
            // end before Day and a query from Day leaves it out.
            cal.CreateEvent(extid, Day, Day.AddDays(day), Day.AddDays(day).AddHours(1), title, "", "", "");
        }

        /// <summary>A signed-in Cal4Turbo whose default calendar holds events of these extids, queried again.</summary>
        static Cal4Turbo WithEvents(string account, params string[] extids)
        {
            Cal4Turbo cal = SignedIn(account);
            foreach (string extid in extids) Create(cal, extid, 0);
            cal.Batch();
            // Queried again because the query taken before Batch saw none of these events.
            cal.Query("", Day);
            return cal;
        }

        [Fact]
        public void SignInIsNeededAndSelectsTheAccount()
        {
            // The stub service refuses any query while no account is set, so this must throw.
            Assert.ThrowsAny<Exception>(() => new Cal4Turbo().Query("", Day));
            Assert.Equal(1, WithEvents("signin-ann", "1").EventsCount);
            // A different account sees none of ann's events, because each account has its own
            // calendars.
            Assert.Equal(0, SignedIn("signin-bob").EventsCount);
        }

        [Fact]
        public void QueryTakesTaggedEventsOfTheNamedOrDefaultCalendarFromTheDate()
        {
            // Adds a second calendar beside the account's primary one, which Query with "" reads.
            CalendarService.AddCalendar("query@example.com", "Orders");
            Cal4Turbo orders = SignedIn("query", "Orders");
            Create(orders, "1", 0, "first");
            Create(orders, "2", -2);
            // Stored, but an event with an empty extid is not counted by Query.
            Create(orders, "", 1);
            Create(orders, "3", 1, "third");
            orders.Batch();
            Cal4Turbo main = SignedIn("query");
            Create(main, "9", 0);
            main.Batch();

            orders.Query("Orders", Day);
            // Of the four events in Orders, "2" ended two days before Day and "" has no extid,
            // which leaves "first" and "third" in that order.
            Assert.Equal(2, orders.EventsCount);
            Assert.Equal("first", orders.GetEventProp(1, "Title"));
            Assert.Equal("third", orders.GetEventProp(2, "Title"));
            main.Query("", Day);
            Assert.Equal("9", main.GetEventProp(1, "extid"));
            // A calendar title that the account lacks makes Query throw.
            Assert.ThrowsAny<Exception>(() => main.Query("Nothing", Day));
        }

        [Fact]
        public void QueryReturnsMoreThanOnePageWhole()
        {
            Cal4Turbo cal = WithEvents("pages", Enumerable.Range(0, 250).Select(i => i.ToString()).ToArray());
            // A count of 250 and "249" at index 250 show that Query gathers every event, in the
            // order they were created.
            Assert.Equal(250, cal.EventsCount);
            Assert.Equal("249", cal.GetEventProp(250, "extid"));
        }

        [Fact]
        public void GetEventPropReadsEachPropertyAndNullPastTheEndOrForAnUnknownName()
        {
            Cal4Turbo cal = SignedIn("props");
            // The update date is the second argument, here a day before the start, so each date
            // read back can be told apart.
            cal.CreateEvent("42", Day.AddDays(-1), Day, Day.AddHours(2), "Order", "", "", "");
            cal.Batch();
            cal.Query("", Day);
            Assert.Equal("42", cal.GetEventProp(1, "extid"));
            Assert.Equal(Day.AddDays(-1), cal.GetEventProp(1, "UpdateDate"));
            Assert.Equal(Day, cal.GetEventProp(1, "BegDate"));
            Assert.Equal(Day.AddHours(2), cal.GetEventProp(1, "EndDate"));
            Assert.Equal("Order", cal.GetEventProp(1, "Title"));
            // Index 2 is past the single event and Colour is no property name; both give null
            // rather than throwing.
            Assert.Null(cal.GetEventProp(2, "Title"));
            Assert.Null(cal.GetEventProp(1, "Colour"));
        }

        [Fact]
        public void FindDuplicatesListsEachRepeatedIdOnce()
        {
            // Ids 7 (three times) and 12 (twice) repeat, so each is listed once as "7,12" and 1 is
            // left out; with no repeat the result is empty.
            Assert.Equal("7,12", WithEvents("duplicates", "7", "1", "7", "12", "7", "12").FindDuplicates());
            Assert.Equal("", WithEvents("noduplicates", "1", "2").FindDuplicates());
        }

        [Fact]
        public void CreateEventStoresTheEventWithItsParticipants()
        {
            Cal4Turbo cal = SignedIn("create");
            // Both lists have an empty item in the middle, and the assertion below expects it
            // skipped with each remaining email paired with its name.
            cal.CreateEvent("5", Day, Day, Day.AddHours(1), "Meeting", "Agenda", "ann@example.com,,bob@example.com", "Ann,,Bob");
            cal.Batch();

            CalendarService service = new CalendarService("test");
            service.setUserCredentials("create@example.com", "any");
            // Read straight from the service under the same account: the shared store lets a
            // second CalendarService see what Cal4Turbo stored, and "default" in the address names
            // the primary calendar.
            EventEntry stored = (EventEntry)service.Query(new EventQuery { Uri = new Uri("https://www.google.com/calendar/feeds/default/private/full"), NumberToRetrieve = 10 }).Entries.Single();
            Assert.Equal("Agenda", stored.Content.Content);
            Assert.Equal(new[] { "ann@example.com Ann", "bob@example.com Bob" }, stored.Participants.Select(w => w.Email + " " + w.ValueString));
        }

        [Fact]
        public void UpdateEventReplacesTheEvent()
        {
            Cal4Turbo cal = WithEvents("update", "1");
            // The assertions expect the extid to be kept while the dates and title change.
            cal.UpdateEvent(1, Day.AddDays(1), Day.AddHours(3), Day.AddHours(4), "new", "", "", "");
            cal.Batch();
            cal.Query("", Day);
            Assert.Equal(1, cal.EventsCount);
            Assert.Equal("new", cal.GetEventProp(1, "Title"));
            Assert.Equal(Day.AddHours(3), cal.GetEventProp(1, "BegDate"));
            Assert.Equal(Day.AddDays(1), cal.GetEventProp(1, "UpdateDate"));
            Assert.Equal("1", cal.GetEventProp(1, "extid"));
        }

        [Fact]
        public void DeleteEventRemovesTheEvent()
        {
            Cal4Turbo cal = WithEvents("delete", "1", "2");
            // Deletes the first event of the last query, "1", which leaves "2" as the only one.
            cal.DeleteEvent(1);
            cal.Batch();
            cal.Query("", Day);
            Assert.Equal(1, cal.EventsCount);
            Assert.Equal("2", cal.GetEventProp(1, "extid"));
        }

        [Fact]
        public void BatchSendsTheQueueAndFailedEventsDataJoinsTheRejected()
        {
            Cal4Turbo cal = WithEvents("batch", "1", "2");
            // Nothing has failed yet, so the joined list is empty.
            Assert.Equal("", cal.FailedEventsData(";"));
            Cal4Turbo other = SignedIn("batch");
            // A second instance on the same account deletes both events, so the updates that cal
            // queues below refer to events no longer stored.
            other.DeleteEvent(1);
            other.DeleteEvent(2);
            other.Batch();

            cal.UpdateEvent(1, Day, Day, Day.AddHours(1), "a2", "", "", "");
            cal.UpdateEvent(2, Day, Day, Day.AddHours(1), "b2", "", "", "");
            Create(cal, "3", 0);
            cal.Batch();
            // Each rejected event shows as its title, " - " and the service's reason, joined by
            // the separator; the insert succeeds and is not listed.
            Assert.Equal("a2 - Not Found;b2 - Not Found", cal.FailedEventsData(";"));
            cal.Query("", Day);
            Assert.Equal("3", cal.GetEventProp(1, "extid"));
            Assert.Equal(1, cal.EventsCount);
        }
    }
}
