// Stand-in for the NCMB server, not the real one: the data store is one JSON file named by the
// setting NCMB_STORE (default "save/ncmb-store.json"), read at each query and written at each
// save, so that players on one machine share it. A new store starts from ncmb-seed.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace NCMB
{
    internal static class NCMBStore
    {
        private const string OBJECT_ID = "objectId";
        private const string CREATE_DATE = "createDate";
        private const string UPDATE_DATE = "updateDate";
        private static readonly System.Random random = new System.Random();

        private static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("NCMB_STORE");
                return string.IsNullOrEmpty(path) ? Path.Combine("save", "ncmb-store.json") : path;
            }
        }

        internal static List<Dictionary<string, object>> Rows(string className)
        {
            List<Dictionary<string, object>> rows;
            return Load().TryGetValue(className, out rows) ? rows : new List<Dictionary<string, object>>();
        }

        internal static object Get(Dictionary<string, object> row, string key)
        {
            object value;
            return row.TryGetValue(key, out value) ? value : null;
        }

        internal static NCMBObject ToObject(string className, Dictionary<string, object> row)
        {
            NCMBObject obj = new NCMBObject(className);
            obj.ObjectId = (string)row[OBJECT_ID];
            obj.UpdateDate = Get(row, UPDATE_DATE) as DateTime?;
            foreach (KeyValuePair<string, object> pair in row)
            {
                if (pair.Key != OBJECT_ID && pair.Key != CREATE_DATE && pair.Key != UPDATE_DATE)
                {
                    obj.fields[pair.Key] = pair.Value;
                }
            }
            return obj;
        }

        // Writes the keys changed since the last save; the object then holds what the store keeps.
        internal static void Save(NCMBObject obj)
        {
            Dictionary<string, List<Dictionary<string, object>>> data = Load();
            List<Dictionary<string, object>> rows;
            if (!data.TryGetValue(obj.className, out rows))
            {
                rows = new List<Dictionary<string, object>>();
                data[obj.className] = rows;
            }
            DateTime now = DateTime.UtcNow;
            Dictionary<string, object> row;
            if (obj.ObjectId == null)
            {
                row = new Dictionary<string, object> { { OBJECT_ID, NewId() }, { CREATE_DATE, now } };
                rows.Add(row);
            }
            else
            {
                row = rows.Find(candidate => (string)candidate[OBJECT_ID] == obj.ObjectId);
                if (row == null)
                {
                    throw new NCMBException("no object " + obj.ObjectId + " in " + obj.className);
                }
            }
            foreach (KeyValuePair<string, object> change in obj.changes)
            {
                NCMBObject.IncrementBy increment = change.Value as NCMBObject.IncrementBy;
                row[change.Key] = increment != null ? Add(Get(row, change.Key), increment.amount) : change.Value;
            }
            row[UPDATE_DATE] = now;
            Write(data);

            obj.ObjectId = (string)row[OBJECT_ID];
            obj.UpdateDate = now;
            foreach (string key in obj.changes.Keys)
            {
                obj.fields[key] = row[key];
            }
            obj.changes.Clear();
        }

        internal static object Add(object value, object amount)
        {
            if (value == null)
            {
                value = 0L;
            }
            if (IsInteger(value) && IsInteger(amount))
            {
                return Convert.ToInt64(value) + Convert.ToInt64(amount);
            }
            return Convert.ToDouble(value) + Convert.ToDouble(amount);
        }

        // Numbers are the same by value, whatever their type.
        internal static bool Same(object a, object b)
        {
            if (IsNumber(a) && IsNumber(b))
            {
                return Convert.ToDouble(a) == Convert.ToDouble(b);
            }
            return Equals(a, b);
        }

        internal static int Compare(object a, object b)
        {
            if (a == null || b == null)
            {
                return (a == null ? 0 : 1) - (b == null ? 0 : 1);
            }
            if (IsNumber(a) && IsNumber(b))
            {
                return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
            }
            if (a is DateTime date && b is DateTime other)
            {
                return date.CompareTo(other);
            }
            return string.CompareOrdinal(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture));
        }

        // The great-circle angle between two points.
        internal static double Distance(NCMBGeoPoint a, NCMBGeoPoint b)
        {
            double toRadian = Math.PI / 180.0;
            double dLat = (b.Latitude - a.Latitude) * toRadian;
            double dLon = (b.Longitude - a.Longitude) * toRadian;
            double h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(a.Latitude * toRadian) * Math.Cos(b.Latitude * toRadian) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * Math.Asin(Math.Min(1.0, Math.Sqrt(h)));
        }

        private static bool IsInteger(object value)
        {
            return value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long || value is ulong;
        }

        private static bool IsNumber(object value)
        {
            return IsInteger(value) || value is float || value is double || value is decimal;
        }

        /// <summary>
        /// The real server gives each new object a unique id. Here 16 random characters are drawn
        /// with no check against the ids already stored.
        /// </summary>
        private static string NewId()
        {
            const string chars = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
            char[] id = new char[16];
            for (int i = 0; i < id.Length; i++)
            {
                id[i] = chars[random.Next(chars.Length)];
            }
            return new string(id);
        }

        private static Dictionary<string, List<Dictionary<string, object>>> Load()
        {
            string json;
            try
            {
                if (File.Exists(FilePath))
                {
                    json = File.ReadAllText(FilePath);
                }
                else
                {
                    using (StreamReader reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("ncmb-seed.json")))
                    {
                        json = reader.ReadToEnd();
                    }
                }
                Dictionary<string, List<Dictionary<string, object>>> data = new Dictionary<string, List<Dictionary<string, object>>>();
                using (JsonDocument document = JsonDocument.Parse(json))
                {
                    foreach (JsonProperty table in document.RootElement.EnumerateObject())
                    {
                        List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
                        foreach (JsonElement element in table.Value.EnumerateArray())
                        {
                            Dictionary<string, object> row = new Dictionary<string, object>();
                            foreach (JsonProperty field in element.EnumerateObject())
                            {
                                row[field.Name] = Decode(field.Value);
                            }
                            rows.Add(row);
                        }
                        data[table.Name] = rows;
                    }
                }
                return data;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is JsonException || e is InvalidOperationException || e is FormatException)
            {
                throw new NCMBException("the store can't be read: " + e.Message);
            }
        }

        // A value that JSON can't keep, or a point off the globe, fails the save and writes nothing.
        private static void Write(Dictionary<string, List<Dictionary<string, object>>> data)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                {
                    writer.WriteStartObject();
                    foreach (KeyValuePair<string, List<Dictionary<string, object>>> table in data)
                    {
                        writer.WriteStartArray(table.Key);
                        foreach (Dictionary<string, object> row in table.Value)
                        {
                            writer.WriteStartObject();
                            foreach (KeyValuePair<string, object> field in row)
                            {
                                writer.WritePropertyName(field.Key);
                                Encode(writer, field.Key, field.Value);
                            }
                            writer.WriteEndObject();
                        }
                        writer.WriteEndArray();
                    }
                    writer.WriteEndObject();
                }
                try
                {
                    string folder = Path.GetDirectoryName(Path.GetFullPath(FilePath));
                    Directory.CreateDirectory(folder);
                    File.WriteAllBytes(FilePath, stream.ToArray());
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is NotSupportedException || e is ArgumentException)
                {
                    throw new NCMBException("the store can't be written: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Writes only null, strings, booleans, dates, points and finite numbers. The real server
        /// also keeps arrays, nested objects, pointers and relations, which this stub rejects with
        /// an NCMBException.
        /// </summary>
        private static void Encode(Utf8JsonWriter writer, string key, object value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
            }
            else if (value is string text)
            {
                writer.WriteStringValue(text);
            }
            else if (value is bool flag)
            {
                writer.WriteBooleanValue(flag);
            }
            else if (value is DateTime date)
            {
                writer.WriteStartObject();
                writer.WriteString("__type", "Date");
                writer.WriteString("iso", date.ToString("O", CultureInfo.InvariantCulture));
                writer.WriteEndObject();
            }
            else if (value is NCMBGeoPoint point)
            {
                if (!(point.Latitude >= -90.0 && point.Latitude <= 90.0 && point.Longitude >= -180.0 && point.Longitude <= 180.0))
                {
                    throw new NCMBException(key + ": the point is not on the globe");
                }
                writer.WriteStartObject();
                writer.WriteString("__type", "GeoPoint");
                writer.WriteNumber("latitude", point.Latitude);
                writer.WriteNumber("longitude", point.Longitude);
                writer.WriteEndObject();
            }
            else if (IsInteger(value))
            {
                writer.WriteNumberValue(Convert.ToInt64(value));
            }
            else if (IsNumber(value) && double.IsFinite(Convert.ToDouble(value)))
            {
                writer.WriteNumberValue(Convert.ToDouble(value));
            }
            else
            {
                throw new NCMBException(key + ": the value can't be kept");
            }
        }

        private static object Decode(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long number;
                    return element.TryGetInt64(out number) ? (object)number : element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                case JsonValueKind.Object:
                    // Reads any object whose type is not Date as a point. In the real server's
                    // data, such objects can also be pointers or relations.
                    string type = element.GetProperty("__type").GetString();
                    if (type == "Date")
                    {
                        return DateTime.ParseExact(element.GetProperty("iso").GetString(), "O", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                    }
                    return new NCMBGeoPoint(element.GetProperty("latitude").GetDouble(), element.GetProperty("longitude").GetDouble());
                default:
                    return null;
            }
        }
    }
}
