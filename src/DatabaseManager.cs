using System;
using System.Collections.Generic;

/// <summary>
/// Gives each item type its database, the Database subclass written for it, loaded on first use.
/// </summary>
public static class DatabaseManager
{
    static Dictionary<Type, object> _databases = new Dictionary<Type, object>();

    public static Database<T> GetDatabase<T>() where T : DatabaseItem, new()
    {
        object database;
        if (!_databases.TryGetValue(typeof(T), out database))
        {
            Type databaseType = Array.Find(typeof(T).Assembly.GetTypes(), t => !t.IsAbstract && typeof(Database<T>).IsAssignableFrom(t));
            Database<T> newDatabase = (Database<T>)Activator.CreateInstance(databaseType);
            // Registered before loading, so items that look their database up while loading find it.
            _databases.Add(typeof(T), newDatabase);
            newDatabase.Load();
            database = newDatabase;
        }

        return (Database<T>)database;
    }

    public static List<T> GetItems<T>() where T : DatabaseItem, new()
    {
        return GetDatabase<T>().items;
    }
}
