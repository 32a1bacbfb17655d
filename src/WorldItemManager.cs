/*
 * Holds the shared pool of dropped-item objects.
 */
using UnityEngine;

public class WorldItemManager : MonoBehaviour
{
    public static Pool<GameObject> worldItemPool = default;

    private void Awake()
    {
        // Created without a template, so Pop returns null once the pool is empty.
        worldItemPool = new Pool<GameObject>();
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
