/*
 * Maps type names in Json.NET type metadata to types and back, writing the assembly's short name
 * with the full type name.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

/// <summary>
/// Json.NET 형식 이름 ↔ 형식 : 어셈블리 버전 없이 이름으로 찾는다
/// </summary>
public class JsonSerializationBinder : SerializationBinder
{
    public static readonly JsonSerializationBinder Instance = new JsonSerializationBinder();

    public override Type BindToType(string assemblyName, string typeName)
    {
        // Tries the recorded assembly first; Type.GetType returns null here rather than throwing
        // when the type is not found.
        Type _type = Type.GetType(typeName + (string.IsNullOrEmpty(assemblyName) ? "" : ", " + assemblyName));
        if (_type != null)
            return _type;

        // Otherwise the first loaded assembly that defines the name wins; with none,
        // deserialization fails with JsonSerializationException.
        foreach (var _assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            _type = _assembly.GetType(typeName);
            if (_type != null)
                return _type;
        }
        throw new JsonSerializationException("형식을 찾을 수 없음 : " + typeName);
    }

    public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
    {
        assemblyName = serializedType.Assembly.GetName().Name;
        typeName = serializedType.FullName;
    }
}
