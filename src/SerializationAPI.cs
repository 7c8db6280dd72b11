/*
 * Converts objects to and from JSON with Newtonsoft.Json, but chooses members and creates objects
 * by FullSerializer's rules and attributes, so types annotated for FullSerializer keep the same
 * JSON shape. The contract resolver decides which fields and properties are read and written and
 * how an instance is made before it is filled. The converter writes dictionaries whose keys cannot
 * be JSON property names as arrays of pairs. Both are combined in one shared settings object that
 * Serialize and Deserialize always use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using FullSerializer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

/// <summary>
/// JSON уровней, соревнований и настроек по правилам FullSerializer: публичные поля и
/// автосвойства, закрытые поля и свойства с [fsProperty], без [fsIgnore]; у полиморфных значений
/// пишется "$type"; словари с составным ключом (Position) пишутся списком пар Key/Value.
/// </summary>
public static class SerializationAPI
{
    /// <summary>
    /// TypeNameHandling.Auto writes "$type" only when the runtime type differs from the declared
    /// type. ReferenceLoopHandling.Ignore skips a member that points back to an object already
    /// being written, instead of throwing.
    /// </summary>
    private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
    {
        ContractResolver = new FullSerializerContractResolver(),
        TypeNameHandling = TypeNameHandling.Auto,
        ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        Converters = { new ComplexKeyDictionaryConverter() }
    };

    public static string Serialize(object value)
    {
        return JsonConvert.SerializeObject(value, settings);
    }

    public static T Deserialize<T>(string json)
    {
        return JsonConvert.DeserializeObject<T>(json, settings);
    }

    private class FullSerializerContractResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            var members = new List<MemberInfo>();
            // DeclaredOnly combined with the walk up BaseType also collects the private members of
            // every base class, which one GetFields call on the derived type would miss. Stopping
            // at object leaves out its members.
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = objectType; type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(flags))
                {
                    // Compiler-generated fields are skipped here. These include auto-property
                    // backing fields, which the property loop below handles instead.
                    if (field.IsDefined(typeof(CompilerGeneratedAttribute)) || field.IsDefined(typeof(fsIgnoreAttribute)) || field.IsNotSerialized)
                        continue;
                    if (field.IsPublic || field.IsDefined(typeof(fsPropertyAttribute)))
                        members.Add(field);
                }
                foreach (PropertyInfo property in type.GetProperties(flags))
                {
                    if (property.GetIndexParameters().Length > 0 || property.IsDefined(typeof(fsIgnoreAttribute)))
                        continue;
                    // An auto-property is recognised by a backing field in the same type. For
                    // example, property Score has a field named "<Score>k__BackingField".
                    bool autoProperty = type.GetField("<" + property.Name + ">k__BackingField", flags) != null;
                    bool publicGet = property.GetGetMethod() != null;
                    // Without fsProperty, a property is taken only when it is an auto-property
                    // with a public getter and a setter of any access level. An fsProperty
                    // attribute overrides all of these checks.
                    if (property.IsDefined(typeof(fsPropertyAttribute)) || (autoProperty && publicGet && property.CanWrite))
                        members.Add(property);
                }
            }
            return members;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            // Readable is forced to true so private members marked fsProperty are written.
            // Writable is true only for fields and for properties that have a setter.
            property.Readable = true;
            property.Writable = member is FieldInfo || ((PropertyInfo)member).CanWrite;
            return property;
        }

        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            JsonObjectContract contract = base.CreateObjectContract(objectType);
            // Как FullSerializer: объект создаётся конструктором без параметров, даже закрытым, а без
            // такого конструктора - пустым, без вызова конструктора.
            if (!objectType.IsAbstract && !objectType.IsInterface && !objectType.IsValueType)
            {
                // Looks for a parameterless constructor of any visibility.
                bool hasDefault = objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
                // Activator.CreateInstance with nonPublic true can call a private constructor.
                // Without such a constructor, GetUninitializedObject returns an object whose
                // fields are all zero or null, and no field initialisers run.
                contract.DefaultCreator = hasDefault
                    ? (Func<object>)(() => Activator.CreateInstance(objectType, true))
                    : () => RuntimeHelpers.GetUninitializedObject(objectType);
                // Set to false because the creator above already reaches private constructors by
                // itself.
                contract.DefaultCreatorNonPublic = false;
            }
            return contract;
        }
    }

    /// <summary>
    /// Словарь, ключ которого не строка, не число и не перечисление, - список пар Key/Value.
    /// </summary>
    private class ComplexKeyDictionaryConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            Type keyType = GetKeyType(objectType);
            // Dictionaries with string, primitive or enum keys keep Newtonsoft's ordinary object
            // form. For example, Dictionary<Position,int> goes through this converter, but
            // Dictionary<int,string> does not.
            return keyType != null && keyType != typeof(string) && !keyType.IsPrimitive && !keyType.IsEnum;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            Type[] types = GetPairTypes(value.GetType());
            writer.WriteStartArray();
            // Each entry becomes {"Key":…, "Value":…}. The declared generic types are passed on,
            // so "$type" appears only when a key or value is of a derived type.
            foreach (DictionaryEntry entry in (IDictionary)value)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("Key");
                serializer.Serialize(writer, entry.Key, types[0]);
                writer.WritePropertyName("Value");
                serializer.Serialize(writer, entry.Value, types[1]);
                writer.WriteEndObject();
            }
            writer.WriteEndArray();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            Type[] types = GetPairTypes(objectType);
            // The result is always a Dictionary<,> built from the pair types. A Key that repeats
            // in the JSON makes Add throw ArgumentException.
            var dictionary = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(types));
            foreach (JObject pair in JArray.Load(reader))
                dictionary.Add(pair["Key"].ToObject(types[0], serializer), pair["Value"].ToObject(types[1], serializer));
            return dictionary;
        }

        private static Type GetKeyType(Type type)
        {
            Type[] types = GetPairTypes(type);
            return types == null ? null : types[0];
        }

        private static Type[] GetPairTypes(Type type)
        {
            // The type counts as a dictionary if it is IDictionary<,> itself or implements that
            // interface; the first such interface supplies the key and value types. A null result
            // means the type is not a dictionary, and CanConvert then returns false.
            Type dictionary = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IDictionary<,>)
                ? type
                : type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>));
            return dictionary == null ? null : dictionary.GetGenericArguments();
        }
    }
}
