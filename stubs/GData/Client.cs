// Stand-in for the Google Data client library (Atom feeds, entries and batch data), written
// from Cal4Turbo's calls; the service behind it lives in Calendar.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Google.GData.Client
{
    /// <summary>
    /// Empty here, while the library's interface declares the XML name, namespace and prefix of an
    /// extension element, so elements in this stub need no XML mapping.
    /// </summary>
    public interface IExtensionElementFactory { }

    [Serializable]
    public class AtomUri
    {
        public AtomUri(string content) { Content = content; }
        public string Content { get; set; }
        public override string ToString() { return Content; }
    }

    [Serializable]
    public class AtomId
    {
        public AtomId(string link) { Uri = new AtomUri(link); }
        public AtomUri Uri { get; set; }
    }

    [Serializable]
    public class AtomTextConstruct { public string Text { get; set; } }

    [Serializable]
    public class AtomContent { public string Content { get; set; } }

    public enum GDataBatchOperationType { insert, update, delete }

    [Serializable]
    public class GDataBatchStatus
    {
        public int Code { get; set; }
        public string Reason { get; set; }
    }

    [Serializable]
    public class GDataBatchEntryData
    {
        public GDataBatchEntryData(GDataBatchOperationType type) : this(null, type) { }
        public GDataBatchEntryData(string id, GDataBatchOperationType type) { Id = id; Type = type; }
        public string Id { get; set; }
        public GDataBatchOperationType Type { get; set; }
        public GDataBatchStatus Status { get; set; }
    }

    [Serializable]
    public class AtomEntry
    {
        public AtomTextConstruct Title { get; set; } = new AtomTextConstruct();
        public AtomContent Content { get; set; } = new AtomContent();
        public AtomId Id { get; set; }
        public AtomUri EditUri { get; set; }
        public GDataBatchEntryData BatchData { get; set; }
        public List<IExtensionElementFactory> ExtensionElements { get; } = new List<IExtensionElementFactory>();

        /// <summary>A deep copy, so the service's store and its callers never share an entry.</summary>
        internal T Copy<T>() where T : AtomEntry
        {
            BinaryFormatter f = new BinaryFormatter();
            using (MemoryStream m = new MemoryStream())
            {
                f.Serialize(m, this);
                m.Position = 0;
                return (T)f.Deserialize(m);
            }
        }
    }

    public class AtomFeed
    {
        public AtomFeed(Uri uriBase) { Id = new AtomId(uriBase?.ToString()); }
        public AtomId Id { get; set; }
        public string Batch { get; set; }
        public string NextChunk { get; set; }
        public List<AtomEntry> Entries { get; } = new List<AtomEntry>();
    }
}
