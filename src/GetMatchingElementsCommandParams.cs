/*
 * Command parameters holding a By selector and the string value it matches.
 */
using Altom.AltUnityDriver;

internal class GetMatchingElementsCommandParams : ICommandParams
{
    public By Selector;
    public string Value;
}
