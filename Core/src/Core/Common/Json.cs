/*
 * Wraps Newtonsoft.Json behind static helpers that share one settings object. Dates are written in
 * a fixed ISO-like format with invariant culture, reference loops are skipped, local time zone
 * handling applies, and a contract resolver leaves out any member marked with the nested Ignore
 * attribute. A second settings object records type names, so Clone can rebuild the same runtime
 * types. Deserialize(object, Type) reads an already parsed JToken through a lazily created shared
 * serializer and turns failures into a logged null.
 */
namespace Core.Common
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using Newtonsoft.Json.Linq;
    using Newtonsoft.Json.Serialization;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using static Common.JSON;

    public static class JSON
    {
        #region Private Members

        /// <summary>
        /// The .000 in the format is literal, so milliseconds are always written as zeros, and zzz
        /// appends the UTC offset after a space.
        /// </summary>
        private static readonly IsoDateTimeConverter dateTimeConverter = new IsoDateTimeConverter()
        {
            DateTimeFormat = "yyyy-MM-ddTHH:mm:ss.000 zzz",
            Culture = CultureInfo.InvariantCulture
        };

        private static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings()
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ContractResolver = new ShouldSerializeContractResolver(),
            Converters = new List<JsonConverter> { dateTimeConverter },
            DateTimeZoneHandling = DateTimeZoneHandling.Local
        };

        /// <summary>
        /// Keeps the default reference loop handling, so Clone on a graph that refers back to
        /// itself throws instead of skipping the loop.
        /// </summary>
        private static readonly JsonSerializerSettings jsonTypeSettings = new JsonSerializerSettings()
        {
            ContractResolver = new ShouldSerializeContractResolver(),
            Converters = new List<JsonConverter> { dateTimeConverter },
            TypeNameHandling = TypeNameHandling.Objects
        };
        #endregion

        #region Classes
        private class ShouldSerializeContractResolver : DefaultContractResolver {
            /// <summary>
            /// A member carrying Ignore directly (inherit is false) is marked ignored, which drops
            /// it both when writing and when reading.
            /// </summary>
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);

                if (member.GetCustomAttributes(typeof(Ignore), false).Count() > 0)
                {
                    property.Ignored = true;
                }

                return property;
            }
        }
        #endregion

        #region Public Members

        public static string Serialize(object data)
        {
            return JsonConvert.SerializeObject(data, JSON.jsonSettings);
        }

        /// <summary>
        /// Same settings as jsonSettings, but with the caller's date converter in place of the
        /// shared one; new settings and a new resolver are built on each call.
        /// </summary>
        public static string Serialize(object data, IsoDateTimeConverter converter)
        {
            JsonSerializerSettings settings = new JsonSerializerSettings()
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                ContractResolver = new ShouldSerializeContractResolver(),
                Converters = new List<JsonConverter> { converter },
                DateTimeZoneHandling = DateTimeZoneHandling.Local
            };
            return JsonConvert.SerializeObject(data, settings);
        }

        public static object Deserialize(string data)
        {
            return JsonConvert.DeserializeObject(data, JSON.jsonSettings);
        }

        public static JObject Parse(string data)
        {
            return JObject.Parse(data);
        }

        public static object Deserialize(string data, Type t)
        {
            return JsonConvert.DeserializeObject(data, t, JSON.jsonSettings);
        }

        /// <summary>
        /// data must be a JToken, such as a value from Parse. Null returns null; any other object
        /// fails the cast, is logged and also returns null, so callers cannot tell a failure from
        /// null input.
        /// </summary>
        public static object Deserialize(object data, Type t)
        {
            try
            {
                if (serializer == null)
                {
                    serializer = JsonSerializer.Create(jsonSettings);
                }

                object res = null;

                if (data == null)
                    return res;

                using (var reader = new JTokenReader((JToken)data))
                {
                    res = serializer.Deserialize(reader, t);
                }

                return res;
            }
            catch (Exception e)
            {
                Logger.LogException("Taxi.History.Load", e);
                return null;
            }
        }

        /// <summary>
        /// Deep copy made by serializing with type names and reading back; members marked Ignore
        /// come back at their defaults.
        /// </summary>
        public static object Clone(object obj)
        {
            return JsonConvert.DeserializeObject(JsonConvert.SerializeObject(obj, JSON.jsonTypeSettings), JSON.jsonTypeSettings);
        }
        [AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property, AllowMultiple = false)]
        public sealed class Ignore : Attribute { }

        private static JsonSerializer serializer;
        #endregion
    }
}
