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
                writer.WriteStartObject();
                object currentItem = null;
                foreach (var curListItem in listValues)
                {
                    currentItem = curListItem;
                    var targetType = currentItem.GetType();
                    writer.WritePropertyName("ParameterClass");
                    writer.WriteValue(targetType.AssemblyQualifiedName);
                    writer.WritePropertyName("ParametertData");
                    writer.WriteValue(Newtonsoft.Json.JsonConvert.SerializeObject(currentItem));
                }
                writer.WriteEndObject();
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
            object instance = null;
            string className = "";

            reader.Read();

            while (reader.TokenType != JsonToken.EndObject)
            {
                var propertyName = reader.Value.ToString();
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
                        var type = Type.GetType("System.Collections.Generic.List`1")
                                       .MakeGenericType(Type.GetType(className));
                        instance = Activator.CreateInstance(type);
                        serializer.Populate(reader, instance);
                    }
                }
                reader.Read();
            }

            if (String.IsNullOrEmpty(className))
            {
                return null;
            }
            return new List<object>((IEnumerable<object>)instance);
        }

        public override bool CanConvert([In] Type objectType)
        {
            return true;
        }
    }
}
