using UnityEngine;

public enum ItemType {
    Equipment,
    Card,
}
