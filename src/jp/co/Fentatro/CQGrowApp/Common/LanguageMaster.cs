/*
 * Holds text keyed by string, read from the Language master sheet in Init, and can split a text
 * into pages at each delimiter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace jp.co.Fentatro.CQGrowApp.Common
{
    public class LanguageMaster : Master
    {
        Dictionary<string, string> _dic = new Dictionary<string, string>();
        static readonly string PageDelimiter = "##";

        public LanguageMaster()
        {
        }

        public override void Init()
        {
            var load = Resources.Load("MasterData/Language") as Entity_Language;
            foreach(var param in load.sheets[0].list)
            {
                // Keys must be unique, since a repeated key makes Add throw.
                _dic.Add(param.key, param.text);
            }
        }

        public string getText(string key)
        {
            if (_dic.ContainsKey(key))
            {
                return _dic[key];
            }
            return null;
        }

        public string[] getPagedText(string key)
        {
            var text = getText(key);
            // The key must exist, because getText returns null for unknown keys. Empty pieces are
            // dropped, so "a####b" gives two pages.
            return text.Split(new string[] { PageDelimiter }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
