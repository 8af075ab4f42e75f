/*
 * Lets interface references be stored in serializable containers and read back as a plain list of
 * interfaces. IUnifiedContainer keeps the value in a private cache and mirrors it into the
 * inherited ObjectField when it is a UnityEngine.Object; each side is rebuilt from the other when
 * read. IUnifiedContainers implements IList<TInterface> over a list of containers that it fetches
 * through a delegate on every call, so it holds no items itself. Writes wrap each value in a fresh
 * container, and reads unwrap Result, treating a null container as a null item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.IUnified;


[Serializable]
public abstract class IUnifiedContainer<TResult> : IUnifiedContainerBase.IUnifiedContainerBase where TResult : class
{
    private TResult _result;
    protected IUnifiedContainer()
    {
    }

    public TResult Result
    {
        // The cache is filled lazily from ObjectField. A null or non-matching ObjectField leaves
        // it null, so the cast is tried again on the next read.
        get { return _result ?? (_result = ObjectField as TResult); }
        set
        {
            _result = value;
            // A value that is not a UnityEngine.Object sets ObjectField to null, so it lives only
            // in the cache.
            ObjectField = _result as UnityEngine.Object;
        }
    }

    public UnityEngine.Object Object
    {
        get { return ObjectField != null ? ObjectField : (ObjectField = _result as UnityEngine.Object); }
    }
}

public class IUnifiedContainers<TContainer, TInterface> : IList<TInterface>
    where TContainer : IUnifiedContainer<TInterface>, new()
    where TInterface : class
{
    private readonly Func<IList<TContainer>> _getList;

    public IUnifiedContainers(Func<IList<TContainer>> getList)
    {
        _getList = getList;
    }

    #region IList implementation

    public int Count
    {
        get { return _getList().Count; }
    }

    public bool IsReadOnly
    {
        get { return _getList().IsReadOnly; }
    }

    public IEnumerator<TInterface> GetEnumerator()
    {
        return _getList().Select(c => c == null ? null : c.Result).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public void Add(TInterface item)
    {
        _getList().Add(new TContainer { Result = item });
    }

    public void Clear()
    {
        _getList().Clear();
    }

    public bool Contains(TInterface item)
    {
        return IndexOf(_getList(), item) >= 0;
    }

    public void CopyTo(TInterface[] array, int arrayIndex)
    {
        var items = _getList().Select(c => c == null ? null : c.Result).ToList();
        Array.Copy(items.ToArray(), 0, array, arrayIndex, items.Count);
    }

    public bool Remove(TInterface item)
    {
        var list = _getList();
        var index = IndexOf(list, item);

        if (index < 0) return false;

        list.RemoveAt(index);

        return true;
    }

    public int IndexOf(TInterface item)
    {
        return IndexOf(_getList(), item);
    }

    public void Insert(int index, TInterface item)
    {
        _getList().Insert(index, new TContainer { Result = item });
    }

    public void RemoveAt(int index)
    {
        _getList().RemoveAt(index);
    }

    public TInterface this[int index]
    {
        get
        {
            var container = _getList()[index];

            return container == null ? null : container.Result;
        }
        set { _getList()[index] = new TContainer { Result = value }; }
    }

    #endregion

    private static int IndexOf(IList<TContainer> list, TInterface item)
    {
        // Compares by reference: the cast to object forces reference equality instead of an
        // overloaded operator. A null item matches either a null container or a container whose
        // Result is null.
        return list.FirstIndexWhere(c => item == null
            ? c == null || (object)c.Result == null
            : c != null && (object)c.Result == item);
    }
}
