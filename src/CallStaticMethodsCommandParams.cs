using System.Linq;

/// <summary>
/// Argument list for a static method call, compared element by element.
/// </summary>
internal class CallStaticMethodsCommandParams : ICommandParams
{
    public string[] Parameters;

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override string ToString()
    {
        return base.ToString();
    }

    /// <summary>
    /// Returns false when either instance has no array; order of the strings matters for
    /// SequenceEqual.
    /// </summary>
    public override bool Equals(object obj)
    {
        var parameters = obj as CallStaticMethodsCommandParams;
        return parameters != null &&
               Parameters != null &&
               parameters.Parameters != null &&
               Parameters.SequenceEqual(parameters.Parameters);
    }
}
