/*
 * Stores values in Unity PlayerPrefs by type: ints and strings go to the matching PlayerPrefs
 * calls, and any other type is written with BinaryFormatter and kept as a Base64 string. Reading
 * goes back through the same type switch. Binary values are decoded by a formatter whose binder
 * resolves only types reachable from the requested type, so stored data that names other types
 * fails with a SerializationException. Every Set flushes PlayerPrefs to disk. GatePrefs and
 * LevelPrefs inherit from it to keep their lists.
 */
using UnityEngine;
using System.IO;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

public class BasePrefs
{
    /// <summary>
    /// Shared formatter used only for writing; reading builds a fresh formatter per call so each
    /// one can carry its own binder.
    /// </summary>
    private static BinaryFormatter _bf = new BinaryFormatter();

    public static void Set<T>(string key, T value)
    {
        // Exact type match only: a T of long, float or bool goes to the binary path, not to
        // SetInt.
        if (typeof(T) == typeof(int))
        {
            int valueCast = Convert.ToInt32(value);
            PlayerPrefs.SetInt(key, valueCast);
        }
        else if (typeof(T) == typeof(string))
        {
            PlayerPrefs.SetString(key, value.ToString());
        }
        else
            Save(key, value);

        // Runs after every branch, so each Set is written out at once instead of waiting for
        // PlayerPrefs' own save.
        PlayerPrefs.Save();
    }

    public static T Get<T>(string key)
    {
        object output = null;
        if (typeof(T) == typeof(int))
        {
            // A missing key reads as 0 for ints and as an empty string for strings, since no
            // default is passed.
            output = PlayerPrefs.GetInt(key);
        }
        else if (typeof(T) == typeof(string))
        {
            output = PlayerPrefs.GetString(key);
        }
        else
            output = Load(key, typeof(T));

        // A deserialized object that is already of type T passes through ChangeType unchanged, and
        // ints and strings are already T as well.
        return (T)Convert.ChangeType(output, typeof(T));
    }

    public static T Get<T>(string key, T defaultValue)
    {
        object output = null;
        if (typeof(T) == typeof(int))
        {
            int defaultCast = Convert.ToInt32(defaultValue);
            output = PlayerPrefs.GetInt(key, defaultCast);
        }
        else if (typeof(T) == typeof(string))
        {
            output = PlayerPrefs.GetString(key, defaultValue.ToString());
        }
        else
            output = Load(key, typeof(T)) ?? defaultValue;

        return (T)Convert.ChangeType(output, typeof(T));
    }

    static private void Save(string prefKey, object serializableObject)
    {
        MemoryStream memStream = new MemoryStream();
        // The whole object graph is written with its type names, which Load's binder later checks
        // against the requested type.
        _bf.Serialize(memStream, serializableObject);
        string target = Convert.ToBase64String(memStream.ToArray());
        PlayerPrefs.SetString(prefKey, target);
    }

    //This is a private static function, so it is only accessible in this class.
    static private object Load(string prefKey)
    {
        return Load(prefKey, typeof(object));
    }

    static private object Load(string prefKey, Type expectedType)
    {
        //Get the string value from the PlayerPrefs
        string data = PlayerPrefs.GetString(prefKey, string.Empty);
        // An absent key and a stored empty string both read as null, which Get with a default
        // turns into that default.
        if (data == string.Empty)
            return null;

        MemoryStream memStream = new MemoryStream(Convert.FromBase64String(data));

        BinaryFormatter formatter = new BinaryFormatter();
        // The binder is built from the type the caller asks for, so a request for List<GateData>
        // allows the list, GateData and the types of their serialized fields.
        formatter.Binder = new ExpectedTypeBinder(expectedType);
        return formatter.Deserialize(memStream);
    }

    /// <summary>
    /// Allows only the root type, its array and generic arguments, serialized fields and base types,
    /// and arrays and System.Collections.Generic types (List, Dictionary, their pairs) built from them.
    /// </summary>
    private sealed class ExpectedTypeBinder : SerializationBinder
    {
        /// <summary>
        /// Every type the stored data may name; filled once in the constructor and only read
        /// afterwards.
        /// </summary>
        private readonly HashSet<Type> allowedTypes = new HashSet<Type>();

        public ExpectedTypeBinder(Type rootType)
        {
            Collect(rootType);
        }

        private void Collect(Type type)
        {
            // HashSet.Add returns false for a type already seen, which stops the walk, so field
            // types that refer back to themselves do not recurse forever.
            if (type == null || !allowedTypes.Add(type))
                return;
            if (type.IsArray)
                Collect(type.GetElementType());
            if (type.IsGenericType)
                foreach (Type argument in type.GetGenericArguments())
                    Collect(argument);
            // Primitives, strings and non-serializable types are allowed themselves, but their
            // fields are not followed.
            if (type.IsPrimitive || type == typeof(string) || !type.IsSerializable)
                return;
            // DeclaredOnly reads only this type's own fields, and inherited ones are reached by
            // the BaseType call below. [NonSerialized] fields are skipped because the formatter
            // never writes them.
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!field.IsNotSerialized)
                    Collect(field.FieldType);
            Collect(type.BaseType);
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            // Allowed types match on full name alone, so the assembly name in the stream is
            // ignored for them.
            foreach (Type type in allowedTypes)
            {
                if (type.FullName == typeName)
                    return type;
            }
            // A collection's own parts (a dictionary's pairs and comparer) are allowed over allowed types.
            Type named = Type.GetType(typeName + ", " + assemblyName);
            // Type.GetType returns null when the name cannot be resolved, and that case falls
            // through to the exception.
            if (named != null && Allowed(named))
                return named;
            throw new SerializationException("Unexpected type in stored data: " + typeName);
        }

        private bool Allowed(Type type)
        {
            // Recursive, so an array of arrays or a nested generic collection is allowed when its
            // innermost types are.
            return allowedTypes.Contains(type) || type.IsArray && Allowed(type.GetElementType())
                || type.IsGenericType && type.Namespace == "System.Collections.Generic" && type.GetGenericArguments().All(Allowed);
        }
    }
}
