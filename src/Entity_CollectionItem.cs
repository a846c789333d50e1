/*
 * Serializable asset data: a list of named sheets, each holding rows of collection entries with
 * id, level, route, experience, a resource path, a name and before and after story texts.
 */
using UnityEngine;
using System.Collections.Generic;

public class Entity_CollectionItem : ScriptableObject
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
        public int Id;
		public int Level;
		public int Route;
		public int Exp;
		public string ResourcePath;
		public string Name;
		public string BeforeStory;
		public string AfterStory;
    }
}
