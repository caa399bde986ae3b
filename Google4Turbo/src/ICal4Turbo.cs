/*
 * Contract for a calendar sync helper: query events, read them by index, queue creates, updates
 * and deletes, then send them with Batch.
 */
using System;

namespace Google4Turbo
{
    public interface ICal4Turbo
    {
        void setUserCredentials(string sAcc, string sPwd);
        void Query(string sCalName, DateTime dDate);
        /// <summary>
        /// In Cal4Turbo, indices here start at 1, and the last valid index equals EventsCount.
        /// </summary>
        object GetEventProp(int iInd, string sProp);
        string FindDuplicates();
        int EventsCount { get; }
        void DeleteEvent(int iInd);
        void UpdateEvent(int iInd, DateTime UpdateDate, DateTime dBegDate, DateTime dEndDate, string sName, string sDesc, string sMails, string sNames);
        void CreateEvent(string sExtID, DateTime UpdateDate, DateTime dBegDate, DateTime dEndDate, string sName, string sDesc, string sMails, string sNames);
        void Batch();
        string FailedEventsData(string sDlm);
    }
}
