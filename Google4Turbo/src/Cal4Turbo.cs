/*
 * Keeps a working copy of one Google Calendar's events that carry an external id, lets a caller
 * read them by 1-based index, and queues inserts, updates and deletes to send in batches. Query
 * fills the list and records the feed and batch addresses that Batch later posts to, so Query must
 * run before Batch. Update and delete indices point into the list from the latest Query. Extra
 * data such as the external id and update date live in extended properties whose names carry the
 * "G4T." prefix. After Batch, FailedEventsData reports the entries the server rejected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Google.GData.Calendar;
using System.Collections;
using Google.GData.Client;
using Google.GData.Extensions;
using Google.GData.Calendar.Extensions;

namespace Google4Turbo
{
    public class Cal4Turbo : ICal4Turbo
    {
        /// <summary>
        /// Authenticated by setUserCredentials and used by every query and batch call.
        /// </summary>
        private CalendarService Service;
        /// <summary>
        /// Events from the latest Query, only those with a non-empty external id; the indices
        /// callers pass point into this list.
        /// </summary>
        private ArrayList Events;
        /// <summary>
        /// Entries queued by DeleteEvent, UpdateEvent and CreateEvent until Batch sends and clears
        /// them.
        /// </summary>
        private ArrayList BatchEvents;
        /// <summary>
        /// Result entries whose batch status was neither 200 nor 201, rebuilt on each Batch.
        /// </summary>
        private ArrayList FailedEvents;
        private Uri FeedUri;
        private Uri FeedBatchUri;
        /// <summary>
        /// Prefix put before every extended property name, so "extid" is stored as "G4T.extid".
        /// </summary>
        private string ns = "G4T.";

        public Cal4Turbo()
        {
            Service = new CalendarService("Cal4Turbo");
            Events = new ArrayList();
            BatchEvents = new ArrayList();
            FailedEvents = new ArrayList();
        }

        public void setUserCredentials(string sAcc, string sPwd)
        {
            Service.setUserCredentials(sAcc, sPwd);
        }

        /// <summary>
        /// An empty name gives the default calendar's feed. Otherwise it lists all calendars, takes
        /// the first whose title matches exactly, and builds the feed address from the last segment
        /// of that calendar's id. It returns null when no title matches.
        /// </summary>
        private Uri GetCalUri(string sCalName)
        {
            Uri uri = null;
            if (sCalName == "")
                uri = new Uri("https://www.google.com/calendar/feeds/default/private/full");
            else
            {
                CalendarQuery q = new CalendarQuery();
                q.Uri = new Uri("https://www.google.com/calendar/feeds/default/allcalendars/full");
                CalendarFeed Calendars = Service.Query(q);
                // Loop throw calendars and find needed
                foreach (CalendarEntry c in Calendars.Entries)
                    if (c.Title.Text == sCalName)
                    {
                        string[] segments = c.Id.Uri.Content.Split('/');
                        uri = new Uri("https://www.google.com/calendar/feeds/" + segments[segments.Length - 1] + "/private/full");
                        break;
                    }
            }
            return uri;
        }

        public void Query(string sCalName, DateTime dDate)
        {
            Events.Clear();
            EventQuery q = new EventQuery();
            q.Uri = GetCalUri(sCalName);
            q.StartTime = dDate;
            // Page size; the loop below follows NextChunk links, so events beyond 100 still
            // arrive.
            q.NumberToRetrieve = 100;
            EventFeed calFeed = Service.Query(q);
            // Saved for Batch, which builds its feed on FeedUri and posts to FeedBatchUri.
            FeedUri = new Uri(calFeed.Id.Uri.Content);
            FeedBatchUri = new Uri(calFeed.Batch);
            while (calFeed != null && calFeed.Entries.Count > 0)
            {
                foreach (EventEntry evnt in calFeed.Entries)
                {
                    string sExtID = GetExtValue(evnt, "extid");
                    // GetExtValue returns "" when the property is absent, so events without an
                    // external id are left out.
                    if (sExtID != null && sExtID != "") Events.Add(evnt);
                }
                if (calFeed.NextChunk != null)
                {
                    q.Uri = new Uri(calFeed.NextChunk);
                    calFeed = Service.Query(q);
                }
                else calFeed = null;
            }
        }

        /// <summary>
        /// Returns the value of the first prefixed extended property with that name, or "" if there
        /// is none.
        /// </summary>
        private string GetExtValue(EventEntry Event, string sName)
        {
            sName = ns + sName;
            foreach (IExtensionElementFactory iex in Event.ExtensionElements)
                if (iex is ExtendedProperty)
                    if ((iex as ExtendedProperty).Name == sName)
                    {
                        return (iex as ExtendedProperty).Value;
                    }
            return "";
        }

        /// <summary>
        /// Overwrites the first matching prefixed property, or appends a new one when none exists,
        /// so this method never adds the same name twice.
        /// </summary>
        private void SetExtValue(EventEntry Event, string sName, string sValue)
        {
            sName = ns + sName;
            foreach (IExtensionElementFactory iex in Event.ExtensionElements)
                if (iex is ExtendedProperty)
                    if ((iex as ExtendedProperty).Name == sName)
                    {
                        (iex as ExtendedProperty).Value = sValue;
                        return;
                    }
            ExtendedProperty extProp = new ExtendedProperty();
            extProp.Name = sName;
            extProp.Value = sValue;
            Event.ExtensionElements.Add(extProp);
        }

        /// <summary>
        /// The index is 1-based; an index past the end or an unknown property name gives null.
        /// UpdateDate is stored as text by Convert.ToString and parsed back here. BegDate and
        /// EndDate come from the first time slot.
        /// </summary>
        public object GetEventProp(int iInd, string sProp)
        {
            iInd--;
            if (iInd >= this.Events.Count) return null;
            if (sProp == "extid") return GetExtValue(Events[iInd] as EventEntry, sProp);
            if (sProp == "UpdateDate") return Convert.ToDateTime(GetExtValue(Events[iInd] as EventEntry, sProp));
            if (sProp == "BegDate") return (Events[iInd] as EventEntry).Times[0].StartTime;
            if (sProp == "EndDate") return (Events[iInd] as EventEntry).Times[0].EndTime;
            if (sProp == "Title") return (Events[iInd] as EventEntry).Title.Text;
            return null;
        }

        /// <summary>
        /// Returns the external ids that appear more than once, joined by commas in order of first
        /// appearance. Example: ids A,B,A,B,A give "A,B". At i=0 a match at j=2 adds A, at i=1 B is
        /// added, and at i=2 A is found again but Contains skips it.
        /// </summary>
        public string FindDuplicates()
        {
            if (Events.Count < 2) return "";
            string[] ExtIDs = new string[Events.Count];
            ArrayList Duplicates = new ArrayList();
            string sId = "";
            // Filling ExtIDs
            for (int i = 0; i < Events.Count; i++)
                ExtIDs[i] = GetExtValue(Events[i] as EventEntry, "extid");
            // Proverka na dubli
            for (int i = 0; i < ExtIDs.Length - 1; i++)
                for (int j = i + 1; j < ExtIDs.Length; j++)
                    if (ExtIDs[i] == ExtIDs[j])
                    {
                        if (!Duplicates.Contains(ExtIDs[i])) Duplicates.Add(ExtIDs[i]);
                        // One match is enough to mark this id; later j values would only find the
                        // same id.
                        break;
                    }
            // Creation till call view
            foreach (string s in Duplicates)
                sId = sId + s + ",";
            // Drops the trailing comma.
            if (sId.Length > 0) sId = sId.Remove(sId.Length - 1);
            return sId;
        }

        public int EventsCount
        {
            get
            {
                return Events.Count;
            }
        }

        /// <summary>
        /// Queues a delete for the 1-based index; nothing is sent until Batch.
        /// </summary>
        public void DeleteEvent(int iInd)
        {
            iInd--;
            if (iInd < Events.Count)
            {
                EventEntry evn = Events[iInd] as EventEntry;
                // The batch delete addresses the entry by its edit URI, so that URI is placed into
                // Id.
                evn.Id = new AtomId(evn.EditUri.ToString());
                evn.BatchData = new GDataBatchEntryData(GDataBatchOperationType.delete);
                BatchEvents.Add(evn);
            }
        }

        /// <summary>
        /// Replaces all participants. Mails and names are paired by position, so names needs at
        /// least as many comma items as mails. Empty mail items are skipped: for example,
        /// "a@x,,b@y" with "A,,B" adds two invited attendees.
        /// </summary>
        private void SetParticipants(EventEntry Entry, string sMails, string sNames)
        {
            Entry.Participants.Clear();
            string[] sM = sMails.Split(',');
            string[] sN = sNames.Split(',');
            for (int i = 0; i < sM.Length; i++)
            {
                if (sM[i].Length > 0)
                {
                    Who attendee = new Who();
                    attendee.Email = sM[i];
                    Who.AttendeeStatus attend = new Who.AttendeeStatus();
                    attend.Value = "http://schemas.google.com/g/2005#event.invited";
                    attendee.Attendee_Status = attend;
                    attendee.ValueString = sN[i];
                    attendee.Rel = "http://schemas.google.com/g/2005#event.attendee";
                    Entry.Participants.Add(attendee);
                }
            }
        }

        /// <summary>
        /// Changes the listed event in memory and queues an update. The external id is kept, while
        /// times, title, description and participants are replaced.
        /// </summary>
        public void UpdateEvent(int iInd, DateTime UpdateDate, DateTime dBegDate, DateTime dEndDate, string sName, string sDesc, string sMails, string sNames)
        {
            iInd--;
            if (iInd < Events.Count)
            {
                EventEntry evn = Events[iInd] as EventEntry;
                SetExtValue(evn, "UpdateDate", Convert.ToString(UpdateDate));
                evn.Times.Clear();
                evn.Times.Add(new When(dBegDate, dEndDate));
                evn.Title.Text = sName;
                evn.Content.Content = sDesc;
                SetParticipants(evn, sMails, sNames);
                evn.BatchData = new GDataBatchEntryData(evn.Title.Text, GDataBatchOperationType.update);
                BatchEvents.Add(evn);
            }
        }

        /// <summary>
        /// Builds a new event with the given external id and queues an insert. Batch sends it, and
        /// it is not added to Events.
        /// </summary>
        public void CreateEvent(string sExtID, DateTime UpdateDate, DateTime dBegDate, DateTime dEndDate, string sName, string sDesc, string sMails, string sNames)
        {
            EventEntry evn = new EventEntry();
            SetExtValue(evn, "extid", sExtID);
            SetExtValue(evn, "UpdateDate", Convert.ToString(UpdateDate));
            evn.Times.Add(new When(dBegDate, dEndDate));
            evn.Title.Text = sName;
            evn.Content.Content = sDesc;
            SetParticipants(evn, sMails, sNames);
            evn.BatchData = new GDataBatchEntryData(evn.Title.Text, GDataBatchOperationType.insert);
            BatchEvents.Add(evn);
        }

        /// <summary>
        /// Sends queued entries in requests of at most 100 and collects the rejected results; the
        /// queue is emptied at the end.
        /// </summary>
        public void Batch()
        {
            FailedEvents.Clear();
            if (BatchEvents.Count == 0) return;
            EventFeed cFeed = new EventFeed(FeedUri, Service);
            int c = 0;
            foreach (EventEntry e in BatchEvents)
            {
                c++;
                cFeed.Entries.Add(e);
                // True when c is a multiple of 100 or the last entry. For c=100, 100/100=1 equals
                // the ceiling 1.0; for c=150, the integer 1 differs from the ceiling 2.0. With 230
                // queued, requests go at 100, 200 and 230.
                if (c / 100 == Math.Ceiling((float)c / 100) | c == BatchEvents.Count)
                {
                    EventFeed cFeedExec = (EventFeed)Service.Batch(cFeed, FeedBatchUri);
                    // Cleared so the next request holds only the next group.
                    cFeed.Entries.Clear();
                    foreach (EventEntry ev in cFeedExec.Entries)
                        if (!(ev.BatchData.Status.Code == 200 || ev.BatchData.Status.Code == 201)) FailedEvents.Add(ev);
                }
            }
            BatchEvents.Clear();
        }

        public string FailedEventsData(string sDlm)
        {
            // Each failed entry adds its batch id, " - ", its reason and the delimiter.
            string sData = "";
            foreach (EventEntry e in FailedEvents)
                sData = sData + e.BatchData.Id + " - " + e.BatchData.Status.Reason + sDlm;
            // Drops the trailing delimiter, for example "a - x;b - y;" becomes "a - x;b - y".
            if (sData != "") sData = sData.Remove(sData.Length - sDlm.Length);
            return sData;
        }

    }
}
