/*
 * An empty MonoBehaviour with no behaviour.
 */
using UnityEngine;

public class PoolManager : MonoBehaviour
{
    private void Awake()
    {
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
