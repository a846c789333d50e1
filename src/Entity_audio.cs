/*
 * Serializable asset data: named sheets of audio rows, each with an id, group, type, resource
 * path, clip name and an explanatory note.
 */
using UnityEngine;
using System.Collections.Generic;

public class Entity_audio : ScriptableObject
{
    public List<Sheet> sheets = new List<Sheet>();

    [System.Serializable]
    public class Sheet
    {
        public string name = string.Empty;
        public List<Param> list = new List<Param>();
    }

    [System.Serializable]
    public class Param
    {
        public int id;
        public string group;
        public string type;
        public string path;
        public string clipname;
        public string explain;
    }
}
