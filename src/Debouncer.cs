/*
 * Delays an action by 0.2 seconds and runs it only if no other debounce call, of either overload,
 * started during the wait, because both overloads share the static latest token.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class Debouncer : MonoBehaviour
{
    static Guid latest;
    public static IEnumerator Debounce(UnityEvent actionToDebounce)
    {
        var guid = latest = Guid.NewGuid();
        yield return new WaitForSeconds(0.2f);
        if (latest == guid)
        {
            actionToDebounce.Invoke();
        }
    }

    public static IEnumerator Debounce<T>(Action<T> actionToDebounce, T eventParam)
    {
        var guid = latest = Guid.NewGuid();
        yield return new WaitForSeconds(0.2f);
        if (latest == guid)
        {
            actionToDebounce(eventParam);
        }
    }
}
