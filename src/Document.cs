/*
 * Describes one paper of a level: its instructions, its news outcomes, and how many TextRegion
 * children it holds, which LevelManager sums into the level's maximum score.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

public class Document : MonoBehaviour
{

    public int index;
    public string instructions;
    [ReorderableList] public List<NewsOutcome> outcomes;


    [Space(10)]
    public int textRegionCount; 

    [Header("References")] 
    public LevelManager levelManager;

    void Awake()
    {
        levelManager = FindObjectOfType<LevelManager>();
        CountTextRegions();
    }

    void Start()
    {
        // This is the position in the manager's list, or -1 if the paper is not listed; EndRound
        // compares it with currentDocumentIndex.
        index = levelManager.documents.IndexOf(this.gameObject);
    }

    void CountTextRegions()
    {
        textRegionCount = GetComponentsInChildren<TextRegion>().Length;
    }
}
