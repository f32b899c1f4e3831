/*
 * Creates one shared T per type lazily on the first Instance read, using even a non-public
 * parameterless constructor.
 */
namespace Branevia.Pattern.Singleton
{
    using System;

    public static class Singleton<T> where T : class
    {
        private static T _instance;

        public static T Instance
        {
            get { return _instance ?? (_instance = (T) Activator.CreateInstance(typeof(T), true)); }
        }
    }
}
