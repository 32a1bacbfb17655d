/*
 * Asset holding only a prefab reference for a skill.
 */
using UnityEngine;

public class SkillScriptableObject : ScriptableObject
{
    public GameObject model;
}
