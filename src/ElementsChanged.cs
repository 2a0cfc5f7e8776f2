/*
 * Named parameterless UnityEvent type with no members of its own.
 */
using UnityEngine.Events;

public class ElementsChanged : UnityEvent
{
}
