using System;
using System.Collections.Generic;

public interface IPoolable
{
    void Clean();
}

public static class Pool<T> where T : IPoolable
{
    private static readonly Stack<T> _items = new Stack<T>();

    public static T Get()
    {
        return _items.Count > 0 ? _items.Pop() : Activator.CreateInstance<T>();
    }

    public static void Return(T item)
    {
        item.Clean();
        _items.Push(item);
    }
}
