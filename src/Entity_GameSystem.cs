/*
 * Serializable asset data: named sheets of keyed rows, each row carrying a float, an int and a
 * string value that readers pick by type.
 */
using UnityEngine;
using System.Collections.Generic;

public class Entity_GameSystem : ScriptableObject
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
        public string key;
		public float float_value;
		public int int_value;
		public string str_value;
    }
}
