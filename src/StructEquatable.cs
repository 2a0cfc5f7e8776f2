/*
 * Value equality for the driver types and FieldElement, comparing members instead of references.
 */
using Altom.AltUnityDriver;
using Newtonsoft.Json;
using UnityEngine;

public static class StructEquatable
{
    public static bool IsEqualTo(this AltUnityVector2 vector1, AltUnityVector2 vector2)
    {
        // Exact float comparison with no tolerance.
        return vector1.x == vector2.x && vector1.y == vector2.y;
    }
    public static bool IsEqualTo(this AltUnityColor color1, AltUnityColor color2)
    {
        return color1.a == color2.a && color1.r == color2.r && color1.g == color2.g && color1.b == color2.b;
    }
    public static bool IsEqualTo(this AltUnityObject object1, AltUnityObject object2)
    {
        // Compares the JSON serialization of both objects, so every serialized member must match.
        // A null second object gives false.
        return object2 != null && JsonConvert.SerializeObject(object1) == JsonConvert.SerializeObject(object2);
    }
    public static bool IsEqualTo(this AltUnityComponent comp1, AltUnityComponent comp2)
    {
        return comp1.assemblyName == comp2.assemblyName && comp1.componentName == comp2.componentName;
    }
    public static bool IsEqualTo(this FieldElement field1, FieldElement field2)
    {
        // Returns false if either side is null, before any member is compared.
        return field1 != null && field2 != null &&
            field1.Name.Equals(field2.Name) &&
            field1.Value == field2.Value &&
            field1.Index == field2.Index &&
            field1.Generation == field2.Generation &&
            field1.ContentLoaded == field2.ContentLoaded;
    }
}
