using System;
using Google.GData.Calendar;
using Google4Turbo;

namespace Example
{
    /// <summary>
    /// What the business application's script does with Cal4Turbo, here on the Google Data stand-in.
    /// </summary>
    class Program
    {
        static void Main()
        {
            ICal4Turbo cal = new Cal4Turbo();
            cal.setUserCredentials("office@example.com", "secret");
            // The account owner's part, done on Google's web page in real life.
            CalendarService.AddCalendar("office@example.com", "Orders");

            DateTime day = new DateTime(2026, 12, 14, 9, 0, 0);
            // Batch sends to the calendar of the last Query, so the calendar is queried first.
            cal.Query("Orders", day);
            cal.CreateEvent("101", DateTime.Now, day, day.AddHours(1), "Order 101", "Deliver", "", "");
            cal.CreateEvent("102", DateTime.Now, day.AddDays(1), day.AddDays(1).AddHours(2), "Order 102", "Meeting",
                "ann@example.com,bob@example.com", "Ann,Bob");
            cal.CreateEvent("102", DateTime.Now, day.AddDays(2), day.AddDays(2).AddHours(1), "Order 102 again", "", "", "");
            cal.Batch();

            Print(cal, day);
            Console.WriteLine("Duplicates: " + cal.FindDuplicates());

            cal.UpdateEvent(1, DateTime.Now, day.AddHours(3), day.AddHours(4), "Order 101 moved", "Deliver later", "", "");
            cal.DeleteEvent(3);
            cal.DeleteEvent(3);
            cal.Batch();
            Console.WriteLine("Failed: " + cal.FailedEventsData("; "));

            Print(cal, day);
        }

        static void Print(ICal4Turbo cal, DateTime from)
        {
            cal.Query("Orders", from);
            Console.WriteLine(cal.EventsCount + " events");
            for (int i = 1; i <= cal.EventsCount; i++)
                Console.WriteLine(string.Join(" | ", cal.GetEventProp(i, "extid"), cal.GetEventProp(i, "UpdateDate"),
                    cal.GetEventProp(i, "BegDate"), cal.GetEventProp(i, "EndDate"), cal.GetEventProp(i, "Title")));
        }
    }
}
