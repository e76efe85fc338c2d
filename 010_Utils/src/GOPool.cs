/*
 * Pools instances of a prefab as inactive children of this object's transform, so the child count
 * is the number of free objects. Request reparents and activates the first child, growing the pool
 * when too few remain. Return moves an object back, resets its scale and deactivates it.
 */
using UnityEngine;

public class GOPool : MonoBehaviour
{
    [SerializeField] private GameObject m_objectPrefb;
    [SerializeField] private int m_initialSize;
    [SerializeField] private int m_allocationStep;

    void Awake()
    {
        AllocateObjects(m_initialSize);
    }

    private void AllocateObjects(int amout)
    {
        for (int i = 0; i < amout; ++i)
        {
            GameObject go = GameObject.Instantiate(m_objectPrefb);
            go.transform.SetParent(this.transform);
            go.transform.localScale = Vector3.one;
            go.SetActive(false);
        }
    }

    private void PrepareGameObject(GameObject go, Transform parent)
    {
        go.transform.SetParent(parent);
        go.SetActive(true);
    }

    public GameObject Request(Transform parent)
    {
        if (this.transform.GetChildCount() == 0)
        {
            AllocateObjects(m_allocationStep);
        }
        GameObject go = this.transform.GetChild(0).gameObject;
        PrepareGameObject(go, parent);
        return go;
    }

    public GameObject[] Request(int count, Transform parent)
    {
        if (this.transform.GetChildCount() < count)
        {
            int allocationStep;

            if (count < m_allocationStep)
            {
                allocationStep = m_allocationStep;
            }
            else if (count == m_allocationStep)
            {
                allocationStep = m_allocationStep + 1;
            }
            else
            {
                // Example: 3 free, count 5, step 4. Count exceeds the step, so ((5 / 4) + 1) * 4 =
                // 8 objects are added, giving 11 free before 5 are taken. With count 4 and step 4,
                // step + 1 = 5 are added.
                allocationStep = ((count / m_allocationStep) + 1) * m_allocationStep;
            }

            AllocateObjects(allocationStep);
        }
        GameObject[] array = new GameObject[count];
        for (int i = 0; i < count; ++i)
        {
            // Reparenting each taken object removes it from the pool, so GetChild(0) yields a
            // different object on every iteration.
            array[i] = this.transform.GetChild(0).gameObject;
            PrepareGameObject(array[i], parent);
        }

        return array;
    }

    public void Return(GameObject go)
    {
        go.transform.SetParent(this.transform);
        go.transform.localScale = Vector3.one;
        go.SetActive(false);
    }

    public void Return(GameObject[] goArray)
    {
        foreach (GameObject go in goArray)
        {
            Return(go);
        }
    }
}
