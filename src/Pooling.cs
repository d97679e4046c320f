/*
 * A pool of pre-instantiated inactive copies of a prefab, split into free and in-use lists. Use
 * takes the first free object, places and activates it, or returns null when none is free;
 * ThrowBack deactivates it and, only if it was in use, calls its Reset and moves it back to the
 * free list.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pooling<T> where T : MonoBehaviour,IPoolable
{
    public T Base;
    public List<T> Objects = new List<T>();
    public List<T> UsedObjects = new List<T>();

    public void AddToPool(int number,T prefab)
    {
        // Each call replaces Base and appends number copies.
        Base = prefab;
        for(int i = 0; i < number; ++i)
        {
            T t = GameObject.Instantiate(prefab);
            t.gameObject.SetActive(false);
            Objects.Add(t);
        }
    }
    T Get()
    {
        T RetObj = null;
        if(Objects.Count > 0)
        {
            RetObj = Objects[0];
            UsedObjects.Add(RetObj);
            Objects.Remove(RetObj);
        }
        return RetObj;
    }
    void Stop(T obj)
    {
        if (UsedObjects.Contains(obj))
        {
            obj.Reset();
            Objects.Add(obj);
            UsedObjects.Remove(obj);
        }
    }

    public T Use(Vector3 position, Quaternion rotation)
    {
        var RetObj = Get();

        if(RetObj != null)
        {
            RetObj.transform.position = position;
            RetObj.transform.rotation = rotation;
            RetObj.gameObject.SetActive(true);
        }
        return RetObj;
    }
    public void ThrowBack(T obj)
    {
        obj.gameObject.SetActive(false);
        Stop(obj);
    }
}
