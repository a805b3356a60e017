// Stand-in for the NCMB SDK's query, not the real SDK: the conditions run on the rows of the
// in-process store (NCMBStore), and FindAsync calls back at once with copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace NCMB
{
    public class NCMBQuery<T> where T : NCMBObject
    {
        private readonly string className;
        private readonly Dictionary<string, Func<object, bool>> conditions = new Dictionary<string, Func<object, bool>>();
        private string orderKey;
        private bool descending;
        private string nearKey;
        private NCMBGeoPoint nearPoint;

        public NCMBQuery(string className)
        {
            this.className = className;
        }

        public int Limit { get; set; } = 100;

        // A new condition on a key replaces the last one on that key.
        public void WhereEqualTo(string key, object value)
        {
            conditions[key] = stored => NCMBStore.Same(stored, value);
        }

        public void WhereNotEqualTo(string key, object value)
        {
            conditions[key] = stored => !NCMBStore.Same(stored, value);
        }

        public void WhereLessThan(string key, object value)
        {
            conditions[key] = stored => stored != null && NCMBStore.Compare(stored, value) < 0;
        }

        public void WhereGreaterThanOrEqualTo(string key, object value)
        {
            conditions[key] = stored => stored != null && NCMBStore.Compare(stored, value) >= 0;
        }

        public void WhereContainedIn(string key, IEnumerable values)
        {
            List<object> list = values.Cast<object>().ToList();
            conditions[key] = stored => list.Any(value => NCMBStore.Same(stored, value));
        }

        public void WhereNotContainedIn(string key, IEnumerable values)
        {
            List<object> list = values.Cast<object>().ToList();
            conditions[key] = stored => !list.Any(value => NCMBStore.Same(stored, value));
        }

        public void WhereWithinGeoBox(string key, NCMBGeoPoint southWest, NCMBGeoPoint northEast)
        {
            conditions[key] = stored => stored is NCMBGeoPoint point
                && point.Latitude >= southWest.Latitude && point.Latitude <= northEast.Latitude
                && point.Longitude >= southWest.Longitude && point.Longitude <= northEast.Longitude;
        }

        // The rows that have a point, nearest first.
        public void WhereNearGeoPoint(string key, NCMBGeoPoint point)
        {
            nearKey = key;
            nearPoint = point;
            conditions[key] = stored => stored is NCMBGeoPoint;
        }

        public void OrderByAscending(string key)
        {
            orderKey = key;
            descending = false;
        }

        public void OrderByDescending(string key)
        {
            orderKey = key;
            descending = true;
        }

        /// <summary>
        /// The real SDK sends the query to the server and calls back when the reply arrives. This
        /// stub filters the local store on the calling thread and calls back before FindAsync
        /// returns.
        /// </summary>
        public void FindAsync(Action<List<T>, NCMBException> callback)
        {
            List<T> found = null;
            NCMBException error = null;
            try
            {
                IEnumerable<Dictionary<string, object>> rows = NCMBStore.Rows(className)
                    .Where(row => conditions.All(condition => condition.Value(NCMBStore.Get(row, condition.Key))));
                if (nearKey != null)
                {
                    rows = rows.OrderBy(row => NCMBStore.Distance((NCMBGeoPoint)row[nearKey], nearPoint));
                }
                else if (orderKey != null)
                {
                    Comparer<object> comparer = Comparer<object>.Create(NCMBStore.Compare);
                    rows = descending ? rows.OrderByDescending(row => NCMBStore.Get(row, orderKey), comparer) : rows.OrderBy(row => NCMBStore.Get(row, orderKey), comparer);
                }
                found = rows.Take(Limit).Select(row => (T)NCMBStore.ToObject(className, row)).ToList();
            }
            catch (NCMBException e)
            {
                error = e;
            }
            callback(found, error);
        }
    }
}
