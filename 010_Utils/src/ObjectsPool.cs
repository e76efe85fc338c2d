/*
 * Pools Unity objects as a stack: slots 0..ptr hold ready items, Get pops and clears the top slot,
 * and PutBack pushes onto it. Items come from createObjectDelegate applied to a prefab that
 * InitWithResource sets or loads by resource name. Before that call, the slots stay null and Get
 * returns null. An empty stack makes Get grow the array by FRAGMENT_SIZE and stock the new slots.
 */
using UnityEngine;

public class ObjectsPool
{
    private const int INITIAL_SIZE = 10;
    private const int FRAGMENT_SIZE = 10;

    public delegate Object CreateObjectDelegate(Object prefab);
    public CreateObjectDelegate createObjectDelegate;
    private string resourceName;
    private Object prefab;
    private Object[] objects;

    //index to last added item
    private int ptr;

    public ObjectsPool(CreateObjectDelegate del, int initialSize = 0)
    {
        if (initialSize <= 0)
        {
            initialSize = INITIAL_SIZE;
        }
        createObjectDelegate = del;
        ptr = -1;
        Expand(initialSize);
    }

    public void DeInit()
    {
        createObjectDelegate = null;
    }

    public void InitWithResource(string resource)
    {
        resourceName = resource;
        FillCavities();
    }

    public void InitWithResource(GameObject _prefab)
    {
        prefab = _prefab;
        FillCavities();
    }

    void FillCavities()
    {
        if (resourceName == null && prefab == null)
        {
            return;
        }

        if (prefab == null)
        {
            prefab = Resources.Load(resourceName);
        }

        for (int i = 0; i <= ptr; i++)
        {
            if (objects[i] == null)
            {
                objects[i] = createObjectDelegate(prefab);
            }
        }
    }

    public Object Get()
    {
        if (ptr < 0)
        {
            Expand(FRAGMENT_SIZE);
        }

        Object result = objects[ptr];
        objects[ptr--] = null;
        return result;
    }

    public void PutBack(Object obj)
    {
        objects[++ptr] = obj;
    }

    /// <summary>
    /// Raises ptr by sizeInc so the new slots count as stocked, then FillCavities creates an object
    /// for each null slot up to ptr. For example, from ptr -1 with a length of 10, Expand(10) gives
    /// a length of 20 with slots 0..9 filled.
    /// </summary>
    void Expand(int sizeInc)
    {
        int curSize = 0;
        if (objects != null)
        {
            curSize = objects.Length;
        }
        Object[] newArray = new Object[curSize + sizeInc];
        for (int i = 0; i <= ptr; i++)
        {
            newArray[i] = objects[i];
        }

        objects = newArray;
        ptr += sizeInc;

        FillCavities();
    }
}
