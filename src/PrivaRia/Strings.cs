/*
 * Holds a string array and reports its longest element length, or -1 when empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PrivaRia 
{
public class Strings
{
    public string[] _str;

    public int get_longest_length() {
        int max = -1;
        foreach (string str in _str)  {
            max = Mathf.Max(max, str.Length);
        }
        return max; 
    }
}
}
