/*
 * Lazily creates one instance of T under a lock on first access to Instance. Creation uses
 * reflection and requires T to have no public constructor.
 */
using System;

public abstract class Singleton<T> where T : class
{
    private static T instance = default(T);
    private static object syncobj = new object();

    public static T Instance
    {
        get
        {
            lock (syncobj)
            {
                if (instance == null)
                {
                    CreateInstance();
                }
                return instance;
            }
        }
    }

    private static void CreateInstance()
    {
        lock (syncobj)
        {
            if (instance == null)
            {
                Type t = typeof(T);

                var ctors = t.GetConstructors();
                // GetConstructors returns only public instance constructors, so any public
                // constructor throws instead of allowing a second instance.
                if (ctors.Length > 0)
                {
                    throw new InvalidOperationException(string.Format("{0} has at least one accesible ctor making it impossible to enforce singleton behaviour", t.Name));
                }

                // Passing true lets Activator use T's non-public parameterless constructor.
                instance = (T)Activator.CreateInstance(t, true);
            }
        }
    }
}
