// Stand-in for the NCMB SDK's data object, not the real SDK: SaveAsync writes the keys set or
// incremented since the last save to the in-process store (NCMBStore) and calls back at once.
using System;
using System.Collections.Generic;

namespace NCMB
{
    public class NCMBObject
    {
        internal sealed class IncrementBy
        {
            public object amount;
        }

        internal readonly string className;
        internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();
        internal readonly Dictionary<string, object> changes = new Dictionary<string, object>();

        public NCMBObject(string className)
        {
            this.className = className;
        }

        public string ObjectId { get; internal set; }

        // The server's UTC time of the last save.
        public DateTime? UpdateDate { get; internal set; }

        public object this[string key]
        {
            get
            {
                object value;
                return fields.TryGetValue(key, out value) ? value : null;
            }
            set
            {
                fields[key] = value;
                changes[key] = value;
            }
        }

        public bool ContainsKey(string key)
        {
            return fields.ContainsKey(key);
        }

        // A missing key counts as 0; the store adds the amount to what it holds when saved.
        public void Increment(string key, long amount)
        {
            object change;
            bool pending = changes.TryGetValue(key, out change);
            fields[key] = NCMBStore.Add(this[key], amount);
            if (pending && !(change is IncrementBy))
            {
                changes[key] = fields[key];
            }
            else
            {
                changes[key] = new IncrementBy { amount = NCMBStore.Add(pending ? ((IncrementBy)change).amount : null, amount) };
            }
        }

        public void SaveAsync(Action<NCMBException> callback)
        {
            NCMBException error = null;
            try
            {
                NCMBStore.Save(this);
            }
            catch (NCMBException e)
            {
                error = e;
            }
            callback(error);
        }
    }
}
