/*
 * Filters Realm queries for a named field containing the input text, ignoring case, via a
 * parameterised CONTAINS[c] predicate.
 */
using UnityEngine;
using System.Linq;
using Realms;

//helper queries for convenience when querying
public static class RealmExtensions
{
    public static IQueryable<T> CaseInsensitiveContains<T>(this IQueryable<T> collection, string inputString, string fieldName)
        where T : RealmObject
    {
        return collection.Filter(fieldName + " CONTAINS[c] $0", inputString);
    }
}
