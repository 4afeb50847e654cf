/*
 * Adds a RemoveAll extension for List that deletes every element matching a predicate. Matching
 * indexes are collected first and then removed from highest to lowest, so each removal leaves the
 * remaining indexes valid.
 */
using System;
using System.Collections.Generic;

namespace FreezeEverything.Game
{
    public static class Utils
    {
        public static void RemoveAll<T>(this List<T> list,Func<T,bool> comparer)
        {
            List<int> backList = new List<int>();
            int i = 0;
            foreach(T t in list)
            {
                if (comparer(t))//if its not one we're keeping
                {
                    backList.Add(i);
                }
                i++;
            }
            backList.Reverse();
            foreach (int ix in backList)
            {
                list.RemoveAt(ix);
            }
        }
    }
}
