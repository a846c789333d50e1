/*
 * Serializable asset data: named sheets, each a list of rows pairing a level with an experience
 * value.
 */
using UnityEngine;
using System.Collections.Generic;

public class Entity_ExpMap : ScriptableObject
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
        public int Level;
		public int Exp;
    }
}
