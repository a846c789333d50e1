/*
 * Builds a level-to-experience lookup from the ExpMap master sheet when Init runs; ExpMap is null
 * before that.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExpMapMaster : Master
{
    private Dictionary<int, int> expMap;

    public ExpMapMaster()
    {
    }

    public Dictionary<int, int> ExpMap
    {
        get
        {
            return expMap;
        }
    }

    public override void Init()
    {
        var load = Resources.Load("MasterData/ExpMap") as Entity_ExpMap;

        expMap = new Dictionary<int, int>();

        foreach(var param in load.sheets[0].list)
        {
            // Each Level must appear once, since a repeat makes Add throw and stops the load.
            expMap.Add(param.Level, param.Exp);
        }
    }
}
