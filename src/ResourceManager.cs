/*
 * Caches Resources.Load results by path, so each asset is loaded at most once per process.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourceManager
{
    private static Dictionary<string, Object> resourceCache = new Dictionary<string, Object>();

    public static T Load<T>(string path) where T : Object
    {
        Object resource = null;
        if (!resourceCache.TryGetValue(path, out resource))
        {
            resource = Resources.Load(path);
            // A failed load is cached as null, so later requests for that path return null without
            // retrying; the cast throws InvalidCastException if the asset is not a T.
            resourceCache.Add(path, resource);
        }

        return (T) resource;
    }
}
