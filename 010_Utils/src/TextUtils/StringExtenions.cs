/*
 * Extension that lazily yields every non-overlapping start index of needle in haystack, left to
 * right; an empty needle yields nothing. For example, "aXbX" with "X" yields 1, then 3.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace TextUtils
{
    public static class StringExtenions
    {
        public static IEnumerable IndexOfAll(this string haystack, string needle)
        {
            // Each match cuts the searched text past it, and pos carries the offset into the
            // original string.
            for (int pos = 0, index; needle.Length > 0 && (index = haystack.IndexOf(needle)) >= 0; )
            {
                haystack = haystack.Substring(index + needle.Length);
                pos = pos + index;
                yield return pos;
                pos = pos + needle.Length;
            }
        }
    }

}
