/*
 * Lets a scene object carry a BackpackItem through a public field.
 */
using UnityEngine;

public class WorldItem : MonoBehaviour {
    public BackpackItem item;
}
