/*
 * Collects the ContextBase items under a ContextOptions object into its ContextsOptionsByBase
 * dictionary.
 */
using UnityEngine;

public static class ContextOptionsEx
{
    public static void Gather(this ContextOptions e)
    {
        // Without includeInactive, GetComponentsInChildren skips items on inactive objects.
        var items = e.GetComponentsInChildren<ContextBase>();
        foreach (var item in items)
        {
            // The first item found keeps a type, and later duplicates only log a warning. Keys
            // already present are skipped, so repeated calls do not throw.
            if (e.ContextsOptionsByBase.ContainsKey(item.OptionType))
            {
                Debug.LogWarning("Duplicate context option" + item.OptionType);
                continue;
            }
            e.ContextsOptionsByBase.Add(item.OptionType, item);

        }
    }
}
