/*
 * Json.NET converter for a mixed List<object> of REST parameters. Each item is written as an
 * object with its assembly-qualified type name under ParameterClass and its own JSON under
 * ParametertData, serialized separately to a string. Reading resolves each name and deserializes
 * that string back into the named type.
 */
using System;
using System.Collections.Generic;
using Symphony.Conductor.Model;
using Newtonsoft.Json;
using System.Runtime.InteropServices;

namespace Symphony.Harmony.Core
{
    public class RESTParameterObjectConverter : JsonConverter
    {
        public override void WriteJson([In] JsonWriter writer, [In] object value, [In] JsonSerializer serializer)
        {
            var listValues = value as List<object>;
            if (listValues != null && listValues.Count > 0)
            {
                writer.WriteStartArray();
                object currentItem = null;
                foreach (var curListItem in listValues)
                {
                    currentItem = curListItem;
                    var targetType = currentItem.GetType();
                    writer.WriteStartObject();
                    writer.WritePropertyName("ParameterClass");
                    writer.WriteValue(targetType.AssemblyQualifiedName);
                    writer.WritePropertyName("ParametertData");
                    // JsonConvert.SerializeObject uses default settings, not the passed
                    // serializer, and its result is written as a string value. For example, an int
                    // 5 becomes ParametertData "5".
                    writer.WriteValue(Newtonsoft.Json.JsonConvert.SerializeObject(currentItem));
                    writer.WriteEndObject();
                }
                writer.WriteEndArray();
            }
            else
            {
                writer.WriteStartObject();
                writer.WritePropertyName("ParameterClass");
                writer.WriteValue("");
                writer.WritePropertyName("ParametertData");
                serializer.Serialize(writer, null);
                writer.WriteEndObject();
            }
        }

        public override object ReadJson([In] JsonReader reader, [In] Type objectType, [In] object existingValue, [In] JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            List<object> instance = new List<object>();
            string className = "";
            // Recording the starting depth lets the loop stop at the matching end token, whether
            // the value is an array of parameter objects or the single empty-list object.
            int depth = reader.Depth;

            reader.Read();

            // a list is an array of {ParameterClass, ParametertData} objects, an empty one a single object with no class
            while (reader.Depth > depth)
            {
                // StartObject and EndObject tokens between array items carry no value, so the
                // null-conditional stops them from throwing, and they match neither name.
                var propertyName = reader.Value?.ToString();
                if (propertyName == "ParameterClass")
                {
                    reader.Read();
                    className = reader.Value.ToString();
                }
                else if (propertyName == "ParametertData")
                {
                    reader.Read();
                    if (!String.IsNullOrEmpty(className))
                    {
                        var type = Type.GetType(className);
                        // Only value types, string and DataObjectBase subclasses are accepted, and
                        // an unresolved name also throws.
                        if (type == null || !(type.IsValueType || type == typeof(string) || typeof(DataObjectBase).IsAssignableFrom(type)))
                            throw new JsonSerializationException("Not a parameter class: " + className);
                        instance.Add(Newtonsoft.Json.JsonConvert.DeserializeObject(reader.Value.ToString(), type));
                    }
                }
                reader.Read();
            }

            // className keeps the last name read, so only the empty-list form returns null.
            if (String.IsNullOrEmpty(className))
            {
                return null;
            }
            return instance;
        }

        public override bool CanConvert([In] Type objectType)
        {
            return true;
        }
    }
}
