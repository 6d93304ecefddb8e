using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A table read from the csv file Resources/Databases/filenameDatabase. Row 0 names the columns;
/// every other row feeds one item, and the rows an item refuses are left out.
/// </summary>
public abstract class Database<T> where T : DatabaseItem, new()
{
    const string PATH_DATABASES = "Databases/";

    protected List<T> _items = new List<T>();

    protected abstract string filenameDatabase
    {
        get;
    }

    public List<T> items
    {
        get { return _items; }
    }

    public void Load()
    {
        TextAsset asset = Resources.Load<TextAsset>(PATH_DATABASES + filenameDatabase);
        if (asset == null)
        {
            Debug.LogError(string.Format("{0}:Load - Can't find {1}{2}", GetType(), PATH_DATABASES, filenameDatabase));
            return;
        }

        string[] rows = DatabaseHelper.SplitCsvToRows(asset, true);
        for (int i = 1; i < rows.Length; i++)
        {
            T item = new T();
            if (item.FeedData(DatabaseHelper.SplitCsvRow(rows[i])))
                _items.Add(item);
        }
    }

    public virtual void PrintDatabase()
    {
        Debug.Log(string.Format("{0}: {1} items", GetType(), _items.Count));
    }
}
