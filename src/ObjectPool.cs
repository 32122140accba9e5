/*
 * A stack-based pool. Get pops the most recently released element or constructs a new one, then
 * runs actionOnGet; Release runs actionOnRelease and pushes the element back.
 */
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Keeps released objects for reuse. actionOnGet and actionOnRelease may be null.
/// </summary>
internal class ObjectPool<T> where T : new()
{
    private readonly Stack<T> pool = new Stack<T>();
    private readonly UnityAction<T> actionOnGet;
    private readonly UnityAction<T> actionOnRelease;

    public ObjectPool(UnityAction<T> actionOnGet, UnityAction<T> actionOnRelease)
    {
        this.actionOnGet = actionOnGet;
        this.actionOnRelease = actionOnRelease;
    }

    public T Get()
    {
        T element = pool.Count > 0 ? pool.Pop() : new T();
        if (actionOnGet != null)
            actionOnGet(element);
        return element;
    }

    public void Release(T element)
    {
        if (actionOnRelease != null)
            actionOnRelease(element);
        // Releasing the same element twice pushes it twice, so two later Gets return the same
        // object.
        pool.Push(element);
    }
}
