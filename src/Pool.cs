/*
 * A FIFO pool. Push enqueues and Pop dequeues, and with a GameObject template an empty pool
 * instantiates a new inactive copy instead of returning null.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pool<T> where T : class, new()
{
    /// <summary>
    /// A Queue, so Pop hands back the oldest pushed item first.
    /// </summary>
    private Queue<T> _queue;
    private GameObject _template;

    public Pool()
    {
        _queue = new Queue<T>();
    }

    /// <summary>
    /// Prewarms count inactive copies. The as cast yields null unless T is GameObject.
    /// </summary>
    public Pool(GameObject item, int count)
    {
        _queue = new Queue<T>();
        _template = item;

        for (int i = 0; i < count; i++)
        {
            GameObject go = GameObject.Instantiate(_template);
            go.SetActive(false);
            _queue.Enqueue((object)go as T);
        }
    }

    public int Count()
    {
        return _queue.Count;
    }

    public void Push(T item)
    {
        _queue.Enqueue(item);
    }

    /// <summary>
    /// Dequeued items come back as they were pushed; only newly created copies are deactivated
    /// here.
    /// </summary>
    public T Pop()
    {
        if (_queue.Count > 0)
        {
            return _queue.Dequeue();
        }
        else
        {
            if (_template != null)
            {
                GameObject go = GameObject.Instantiate(_template);
                go.SetActive(false);
                return (object)go as T;
            }
            else
            {
                return null;
            }
        }
    }
    /// <summary>
    /// The parent applies only to new copies; dequeued items keep their current parent.
    /// </summary>
    public T Pop(Transform parent)
    {
        if (_queue.Count > 0)
        {
            return _queue.Dequeue();
        }
        else
        {
            if (_template != null)
            {
                GameObject go = GameObject.Instantiate(_template, parent);
                go.SetActive(false);
                return (object)go as T;
            }
            else
            {
                return null;
            }
        }
    }
}
