/*
 * Json.NET converters that keep the concrete .NET type next to the data so that polymorphic values
 * can be rebuilt on read. TypeConverter writes a Type as its assembly-qualified name and reloads
 * it with Type.GetType. DataObjectConverter and DataObjectCollectionConverter wrap a value in an
 * object with DataObjectClass, which holds the type name, and DataObjectData, which holds the
 * payload. On read they resolve the name, check that the type derives from DataObjectBase, create
 * an instance and let the serializer populate it. The readers expect DataObjectClass before
 * DataObjectData, because the class name must be known when the payload is reached.
 */
using System;
using System.Collections.Generic;
using Symphony.Conductor.Model;
using Newtonsoft.Json;
using System.Runtime.InteropServices;

namespace Symphony.Harmony.Core
{
    public class TypeConverter : JsonConverter
    {
        public override void WriteJson([In] JsonWriter writer, [In] object value, [In] JsonSerializer serializer)
        {
            // ContractResolver gives runtime Type values a string contract that uses this
            // converter, so the value here is the Type being serialized.
            var type = value as Type;
            writer.WriteValue(type.AssemblyQualifiedName);
        }

        public override object ReadJson([In] JsonReader reader, [In] Type objectType, [In] object existingValue, [In] JsonSerializer serializer)
        {
            // The reader sits on the string token written by WriteJson, so its value is the
            // assembly-qualified name.
            return Type.GetType(reader.Value.ToString());
        }

        public override bool CanConvert([In] Type objectType)
        {
            return true;
        }
    }
    public class DataObjectCollectionConverter : JsonConverter
    {
        public override void WriteJson([In] JsonWriter writer, [In] object value, [In] JsonSerializer serializer)
        {
            // The item type comes only from the first element, so a list of two Customer objects
            // writes Customer's assembly-qualified name once. A null or empty list writes the same
            // envelope with an empty class name and null data, and ReadJson turns that back into
            // null.
            var targetList = value as List<DataObjectBase>;
            if (targetList != null && targetList.Count > 0)
            {
	            var targetType = targetList[0].GetType();
                writer.WriteStartObject();
                writer.WritePropertyName("DataObjectClass");
                writer.WriteValue(targetType.AssemblyQualifiedName);
                writer.WritePropertyName("DataObjectData");
                serializer.Serialize(writer, value);
                writer.WriteEndObject();
            }
            else
            {
                writer.WriteStartObject();
                writer.WritePropertyName("DataObjectClass");
                writer.WriteValue("");
                writer.WritePropertyName("DataObjectData");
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

            // This moves from StartObject onto the first property name. Each loop pass then reads
            // the name, steps onto its value and moves past it.
            reader.Read();

            while (reader.TokenType != JsonToken.EndObject)
            {
                var propertyName = reader.Value.ToString();
                if (propertyName == "DataObjectClass")
                {
                    reader.Read();
                    className = reader.Value.ToString();
                }
                else if (propertyName == "DataObjectData")
                {
                    reader.Read();
                    // The payload is read into a list only when a class name has already been
                    // seen. With an empty name, as written for an empty list, the null token is
                    // skipped and the method returns null.
                    if (!String.IsNullOrEmpty(className))
                    {
                        var itemType = Type.GetType(className);
                        if (!typeof(DataObjectBase).IsAssignableFrom(itemType))
                            throw new JsonSerializationException("Not a data object class: " + className);
                        // The list is built as a List<T> of the concrete item type so that the
                        // serializer creates each element as that type. It is then copied into a
                        // List<DataObjectBase>, which works because IEnumerable<T> is covariant.
                        var type = Type.GetType("System.Collections.Generic.List`1")
                                       .MakeGenericType(itemType);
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
            return new List<DataObjectBase>((IEnumerable<DataObjectBase>)instance);
        }

        public override bool CanConvert([In] Type objectType)
        {
            return true;
        }
    }

    public class DataObjectConverter : JsonConverter
    {
        public override void WriteJson([In] JsonWriter writer, [In] object value, [In] JsonSerializer serializer)
        {
            var targetObject = value as DataObjectBase;
            if (targetObject != null)
            {
                var targetType = targetObject.GetType();
                writer.WriteStartObject();
                writer.WritePropertyName("DataObjectClass");
                writer.WriteValue(targetType.AssemblyQualifiedName);
                writer.WritePropertyName("DataObjectData");
                serializer.Serialize(writer, value);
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
                if (propertyName == "DataObjectClass")
                {
                    reader.Read();
                    className = reader.Value.ToString();
                }
                else if (propertyName == "DataObjectData")
                {
                    reader.Read();
                    // The name comes from DataObjectClass. The IsAssignableFrom check rejects any
                    // type outside the DataObjectBase hierarchy before an instance is created.
                    var type = Type.GetType(className);
                    if (!typeof(DataObjectBase).IsAssignableFrom(type))
                        throw new JsonSerializationException("Not a data object class: " + className);
                    instance = Activator.CreateInstance(type); 
                    serializer.Populate(reader, instance);
                }
                reader.Read();
            }
            return instance;
        }

        public override bool CanConvert([In] Type objectType)
        {
            return true;
        }
    }
}
