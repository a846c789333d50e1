/*
 * Serializable asset data: named sheets of rows that each tie a numeric ID and a string key to a
 * text.
 */
using UnityEngine;
using System.Collections.Generic;

public class Entity_Language : ScriptableObject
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
        public int ID;
        public string key;
        public string text;
    }
}
