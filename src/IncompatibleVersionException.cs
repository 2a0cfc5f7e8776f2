/// <summary>
/// Exception type that carries only a message about an incompatible version.
/// </summary>
public class IncompatibleVersionException : System.Exception
{
    public IncompatibleVersionException( string message ) : base( message ) {}
}
