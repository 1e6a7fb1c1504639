/*
 * Hands out per-thread SharedResource<T> instances, reusing one whose TryCheckOut succeeds and
 * otherwise creating and keeping a new one.
 */
using System;
using System.Collections.Generic;

namespace CoreLib
{
    [Obsolete("Bad")]
    public static class SharedResources<T> where T : new()
    {
        /// <summary>
        /// With ThreadStatic, the initializer runs only for the first thread, and every other
        /// thread starts with null, hence the check in Get.
        /// </summary>
        [ThreadStatic]
        private static List<SharedResource<T>> resources = new List<SharedResource<T>>();
        public static SharedResource<T> Get()
        {
            if (resources == null)
            {
                resources = new List<SharedResource<T>>();
            }
            foreach (var resource in resources)
            {
                if (resource.TryCheckOut())
                {
                    return resource;
                }
            }
            var newResource = new SharedResource<T>();
            resources.Add(newResource);
            return newResource;
        }
    }
}
