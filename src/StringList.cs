/*
 * Editor-creatable asset holding the list of strings that Compression uses as its dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using Encoding = System.Text.Encoding;

namespace RalneRex
{
    [CreateAssetMenu()]
    public class StringList : ScriptableObject
    {
        public List<string> strings;
    }
}
