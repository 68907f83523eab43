/*
 * An empty ScriptableObject asset type that can be created from the editor's asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "LevelConfig", menuName = "Scriptable Objects/LevelConfig")]
public class LevelConfig : ScriptableObject
{
}
