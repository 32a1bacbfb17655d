/*
 * A base MonoBehaviour whose Init and Unity messages are empty virtual methods that subclasses
 * override.
 */
using UnityEngine;

public class ObjMono : MonoBehaviour
{
    public virtual void Init()
    {
    }

    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }
}
