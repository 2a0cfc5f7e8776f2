/*
 * Command parameters naming a property path on a component of an object, under a FieldElement
 * parent. Two instances are equal when object, path, component and parent all match, while the
 * hash code and string form fall back to the object defaults.
 */
using Altom.AltUnityDriver;

internal class GetPropertyInfoCommandParams : ICommandParams
{
    public AltUnityObject AltUnityObject;
    public string PropertyPath;
    public AltUnityComponent AltUnityComponent;
    public FieldElement Parent;

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override string ToString()
    {
        return base.ToString();
    }

    public override bool Equals(object obj)
    {
        var parameters = obj as GetPropertyInfoCommandParams;
        // PropertyPath uses string ==, an ordinal comparison where two nulls count as equal.
        return parameters != null &&
               AltUnityObject.IsEqualTo(parameters.AltUnityObject) &&
               PropertyPath == parameters.PropertyPath &&
               AltUnityComponent.IsEqualTo(parameters.AltUnityComponent) &&
               Parent.IsEqualTo(parameters.Parent);
    }
}
