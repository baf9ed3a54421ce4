/*
 * Delegate and metadata types for JSON mapping over LitJson: exporters write a value through a
 * JsonWriter, importers turn an input into a value, and a factory creates IJsonWrapper instances.
 */
using System;
using System.Reflection;
using LitJson;


namespace YouMe
{
    /// <summary>
    /// Internal values numbered 0 to 4.
    /// </summary>
    internal enum Condition
    {
        InArray = 0,
        InObject = 1,
        NotAProperty = 2,
        Property = 3,
        Value = 4,
    }

    internal delegate void ExporterFunc(object obj, JsonWriter writer);

    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);

    internal delegate object ImporterFunc(object input);

    /// <summary>
    /// Metadata for one mapped member: its reflection info, a field flag and its Type.
    /// </summary>
    internal struct PropertyMetadata
    {
        public MemberInfo Info;
        public bool IsField;
        public Type Type;
    }

    /// <summary>
    /// Typed importer converting a TJson input into a TValue.
    /// </summary>
    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

    public delegate IJsonWrapper WrapperFactory();
}
