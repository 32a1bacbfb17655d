/*
 * Base for UI panels, requiring setup, show and hide methods.
 */
using UnityEngine;

public abstract class UIBase : MonoBehaviour
{
    public abstract void Init();
    public abstract void Enable();
    public abstract void Disable();
}
