/*
 * Keeps a growing list of instances of one prefab under a parent, treating an inactive instance as
 * free and an active one as in use. Callers return an item by deactivating it, and ResetPool frees
 * all of them at once.
 */
using System.Collections.Generic;
using System.Linq;
using ZalmeNo.Base;
using UnityEngine;

public abstract class ObjectPool<T> : MonoBehaviourLight where T : MonoBehaviour
{
    public T prefab;
    public int sizeStart;
    public Transform parent;

    private List<T> _items = new List<T>();

    private void Awake()
    {
        Init();
        // Preallocated items are created active and hidden after a delay instead of right away;
        // items handed out before then stay out.
        OnDelay(HidePreallocatedItems);
    }

    protected void Init()
    {
        _items = new List<T>();

        for (var i = 0; i < sizeStart; i++)
        {
            CreateNewItem();
        }
    }

    protected void HidePreallocatedItems()
    {
        // Only the first sizeStart items, the preallocated ones, are hidden; items created later
        // keep their state.
        _items.Take(sizeStart).ToList().ForEach((t) => t.gameObject.SetActive(false));
    }

    private T CreateNewItem()
    {
        var newObj = Instantiate(prefab, parent);
        newObj.gameObject.SetActive(true);
        _items.Add(newObj);
        return newObj;
    }

    public T GetItem()
    {
        // Reuses the first inactive item in list order, and otherwise grows the pool by one.
        var freeObj = _items.FirstOrDefault(i => !i.gameObject.activeSelf);
        if (freeObj == null)
            freeObj = CreateNewItem();
        freeObj.gameObject.SetActive(true);
        return freeObj;
    }

    public int CountActive()
    {
        return _items.Count(t => t.gameObject.activeSelf);
    }

    public void ResetPool()
    {
        _items.ForEach((t) => t.gameObject.SetActive(false));
    }

    public List<T> GetListAll()
    {
        return _items;
    }
}
