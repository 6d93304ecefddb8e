using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using CalriRio;
using UnityEngine;

/// <summary>
/// Subclasses hold the progress in private or protected instance fields; reflection in the methods
/// below finds them by name and uses each name as the PlayerPrefs backup key.
/// </summary>
[Serializable]
public abstract class GameSave
{
    /// <summary>
    /// Protected so that only subclasses can be created.
    /// </summary>
    protected GameSave()
    {
    }

    /// <summary>
    /// Converts the GameSave to readable string.
    /// </summary>
    /// <returns>The readable string of GameSave.</returns>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(string.Format("[{0}: ", GetType()));

        // GetFields with NonPublic|Instance returns private and protected fields declared on the
        // runtime type. Private fields declared on base classes of that type are not included.
        foreach (FieldInfo fInfo in GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
        {
            sb.Append(fInfo.Name);
            sb.Append("=");

            // Lists and dictionaries go through StringUtils so their contents appear in the text;
            // without it, the field's value would be appended via its own ToString.
            if (typeof(IList).IsAssignableFrom(fInfo.FieldType))
            {
                sb.Append(StringUtils.ListToString(fInfo.GetValue(this) as IList));
            }
            else if (typeof(IDictionary).IsAssignableFrom(fInfo.FieldType))
            {
                sb.Append(StringUtils.DictionaryToString(fInfo.GetValue(this) as IDictionary));
            }
            else
            {
                sb.Append(fInfo.GetValue(this));
            }

            sb.Append(", ");
        }

        // Remove last ", "
        sb.Length -= 2;
        sb.Append("]");

        return sb.ToString();
    }

    /// <summary>
    /// Converts PlayerPrefs value to readable string.
    /// </summary>
    /// <returns>The readable string of GameSave.</returns>
    public string ToPlayerPrefsBackupString()
    {
        StringBuilder sb = new StringBuilder();

        sb.Append(string.Format("[{0}: ", GetType()));

        foreach (FieldInfo fInfo in GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
        {
            sb.Append(fInfo.Name);
            sb.Append("=");

            // The PlayerPrefs key for each backup is the field name alone, so two GameSave
            // subclasses with a field of the same name read and write the same key.
            if (typeof(int).IsAssignableFrom(fInfo.FieldType))
            {
                sb.Append(PlayerPrefs.GetInt(fInfo.Name));
            }
            else if (typeof(bool).IsAssignableFrom(fInfo.FieldType))
            {
                // Any stored value above 0 is displayed as true, which is a wider rule than the ==
                // 1 test used when restoring.
                sb.Append(PlayerPrefs.GetInt(fInfo.Name) > 0);
            }
            else if (typeof(string).IsAssignableFrom(fInfo.FieldType))
            {
                sb.Append(PlayerPrefs.GetString(fInfo.Name));
            }
            else if (typeof(List<int>).IsAssignableFrom(fInfo.FieldType))
            {
                sb.Append(StringUtils.ListToString(PlayerPrefsX.GetIntList(fInfo.Name)));
            }
            else if (typeof(List<string>).IsAssignableFrom(fInfo.FieldType))
            {
                sb.Append(StringUtils.ListToString(PlayerPrefsX.GetStringList(fInfo.Name)));
            }
            else if (typeof(Dictionary<int, int>).IsAssignableFrom(fInfo.FieldType))
            {
                sb.Append(StringUtils.DictionaryToString(PlayerPrefsX.GetIntDictionary(fInfo.Name)));
            }
            
            // Fields of other types still get "name=" and this separator, but no value, so they
            // show with nothing after the equals sign.
            sb.Append(", ");
        }

        // Remove last ", "
        sb.Length -= 2;
        sb.Append("]");

        return sb.ToString();
    }

    /// <summary>
    /// Deletes all PlayerPrefs data in this GameSave
    /// </summary>
    public void DeleteAllPlayerPrefsBackups()
    {
        foreach (FieldInfo fInfo in GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
        {
            // Only keys named after this type's listed fields are removed. Other PlayerPrefs keys
            // are left untouched.
            PlayerPrefs.DeleteKey(fInfo.Name);
        }
    }

    /// <summary>
    /// Checks and restores corrupted data.
    /// </summary>
    public virtual void CheckCorrupted()
    {
        // Only fields whose type is exactly one of the six handled types are restored. List<bool>
        // has helpers below but no branch here, so subclasses must call CheckBoolListCorrupted
        // themselves.
        foreach (FieldInfo fInfo in GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
        {
            if (typeof(int).IsAssignableFrom(fInfo.FieldType))
            {
                CheckIntCorrupted(fInfo);
            }
            else if (typeof(bool).IsAssignableFrom(fInfo.FieldType))
            {
                CheckBoolCorrupted(fInfo);
            }
            else if (typeof(string).IsAssignableFrom(fInfo.FieldType))
            {
                CheckStringCorrupted(fInfo);
            }
            else if (typeof(List<int>).IsAssignableFrom(fInfo.FieldType))
            {
                CheckIntListCorrupted(fInfo);
            }
            else if (typeof(List<string>).IsAssignableFrom(fInfo.FieldType))
            {
                CheckStringListCorrupted(fInfo);
            }
            else if (typeof(Dictionary<int, int>).IsAssignableFrom(fInfo.FieldType))
            {
                CheckIntDictionaryCorrupted(fInfo);
            }
        }
    }

    /// <summary>
    /// Checks and restores corrupted data of int type. If the value is the same as 0, restore.
    /// </summary>
    protected void CheckIntCorrupted(ref int value, string key)
    {
        CheckIntCorrupted(ref value, 0, key);
    }

    /// <summary>
    /// Checks and restores corrupted data of int type.
    /// </summary>
    /// <param name="corruptedValue">value to check.</param>
    protected void CheckIntCorrupted(ref int value, int corruptedValue, string key)
    {
        // A value equal to corruptedValue is treated as lost only when a backup exists; a missing
        // key leaves the value as it is. A genuine 0 is also replaced whenever a backup exists.
        if (value == corruptedValue && PlayerPrefs.HasKey(key))
        {
            value = PlayerPrefs.GetInt(key);
        }
    }

    /// <summary>
    /// Checks and restores corrupted data of int type using FieldInfo. If the value is the same as 0, restore.
    /// </summary>
    protected void CheckIntCorrupted(FieldInfo fInfo)
    {
        CheckIntCorrupted(fInfo, 0);
    }

    /// <summary>
    /// Checks and restores corrupted data of int type using FieldInfo. If the value is corrupted, restore.
    /// </summary>
    /// <param name="corruptedValue">value to check.</param>
    protected void CheckIntCorrupted(FieldInfo fInfo, int corruptedValue)
    {
        // A null field value cannot be unboxed to int, so this cast throws on it; the field type
        // test in CheckCorrupted passes only int fields here.
        if ((int)fInfo.GetValue(this) == corruptedValue && PlayerPrefs.HasKey(fInfo.Name))
        {
            fInfo.SetValue(this, PlayerPrefs.GetInt(fInfo.Name));
        }
    }

    /// <summary>
    /// Checks and restores corrupted data of bool type. If the value is the same as false(0), restore.
    /// </summary>
    protected void CheckBoolCorrupted(ref bool value, string key)
    {
        CheckBoolCorrupted(ref value, false, key);
    }

    /// <summary>
    /// Checks and restores corrupted data of bool type.
    /// </summary>
    /// <param name="corruptedValue">value to check.</param>
    protected void CheckBoolCorrupted(ref bool value, bool corruptedValue, string key)
    {
        if (value == corruptedValue && PlayerPrefs.HasKey(key))
        {
            // Only a stored 1 reads as true, while ToPlayerPrefsBackupString shows any value above
            // 0 as true. A stored 2 is therefore shown as True but restored as false.
            value = PlayerPrefs.GetInt(key) == 1;
        }
    }

    /// <summary>
    /// Checks and restores corrupted data of bool type using FieldInfo. If the value is the same as false(0), restore.
    /// </summary>
    protected void CheckBoolCorrupted(FieldInfo fInfo)
    {
        CheckBoolCorrupted(fInfo, false);
    }

    /// <summary>
    /// Checks and restores corrupted data of bool type using FieldInfo.
    /// </summary>
    /// <param name="corruptedValue">value to check.</param>
    protected void CheckBoolCorrupted(FieldInfo fInfo, bool corruptedValue)
    {
        if ((bool)fInfo.GetValue(this) == corruptedValue && PlayerPrefs.HasKey(fInfo.Name))
        {
            fInfo.SetValue(this, PlayerPrefs.GetInt(fInfo.Name) == 1);
        }
    }

    /// <summary>
    /// Checks and restores corrupted data of string type. If the value is the same as string.Empty, restore.
    /// </summary>
    protected void CheckStringCorrupted(ref string value, string key)
    {
        CheckStringCorrupted(ref value, string.Empty, key);
    }

    /// <summary>
    /// Checks and restores corrupted data of string type.
    /// </summary>
    /// <param name="corruptedValue">value to check.</param>
    protected void CheckStringCorrupted(ref string value, string corruptedValue, string key)
    {
        if (value == corruptedValue && PlayerPrefs.HasKey(key))
        {
            value = PlayerPrefs.GetString(key);
        }
    }

    /// <summary>
    /// Checks and restores corrupted data of string type using FieldInfo. If the value is the same as string.Empty, restore.
    /// </summary>
    protected void CheckStringCorrupted(FieldInfo fInfo)
    {
        CheckStringCorrupted(fInfo, string.Empty);
    }

    /// <summary>
    /// Checks and restores corrupted data of string type using FieldInfo.
    /// </summary>
    /// <param name="corruptedValue">value to check.</param>
    protected void CheckStringCorrupted(FieldInfo fInfo, string corruptedValue)
    {
        // A null field makes "as string" yield null, which is not equal to string.Empty, so a null
        // string is not restored by the default overload.
        if (fInfo.GetValue(this) as string == corruptedValue && PlayerPrefs.HasKey(fInfo.Name))
        {
            fInfo.SetValue(this, PlayerPrefs.GetString(fInfo.Name));
        }
    }

    /// <summary>
    /// Checks and restores corrupted data of int list type. If the value is null or empty, restore.
    /// </summary>
    protected void CheckIntListCorrupted(ref List<int> value, string key)
    {
        // Null and empty are both taken as lost. A list that is meant to be empty is replaced by
        // its backup whenever a key exists.
        if (value == null || value.Count == 0)
        {
            if (PlayerPrefs.HasKey(key))
            {
                value = PlayerPrefsX.GetIntList(key);
            }
        }
    }

    /// <summary>
    /// Checks and restores corrupted data of int list type using FieldInfo. If the value is null or empty, restore. 
    /// </summary>
    protected void CheckIntListCorrupted(FieldInfo fInfo)
    {
        // A field whose value is of another type makes "as" yield null, and that is then treated
        // as lost and replaced from the backup.
        List<int> value = fInfo.GetValue(this) as List<int>;

        if (value == null || value.Count == 0)
        {
            if (PlayerPrefs.HasKey(fInfo.Name))
            {
                fInfo.SetValue(this, PlayerPrefsX.GetIntList(fInfo.Name));
            }
        }
    }

    /// <summary>
    /// Checks and restores corrupted data of bool list type. If the value is null or empty, restore.
    /// </summary>
    protected void CheckBoolListCorrupted(ref List<bool> value, string key)
    {
        if (value == null || value.Count == 0)
        {
            if (PlayerPrefs.HasKey(key))
            {
                value = PlayerPrefsX.GetBoolList(key);
            }
        }
    }

    /// <summary>
    /// Checks and restores corrupted data of bool list type using FieldInfo. If the value is null or empty, restore. 
    /// </summary>
    protected void CheckBoolListCorrupted(FieldInfo fInfo)
    {
        List<bool> value = fInfo.GetValue(this) as List<bool>;

        if (value == null || value.Count == 0)
        {
            if (PlayerPrefs.HasKey(fInfo.Name))
            {
                fInfo.SetValue(this, PlayerPrefsX.GetBoolList(fInfo.Name));
            }
        }
    }

    /// <summary>
    /// Checks and restores corrupted data of string list type. If the value is null or empty, restore.
    /// </summary>
    protected void CheckStringListCorrupted(ref List<string> value, string key)
    {
        if (value == null || value.Count == 0)
        {
            if (PlayerPrefs.HasKey(key))
            {
                value = PlayerPrefsX.GetStringList(key);
            }
        }
    }

    /// <summary>
    /// Checks and restores corrupted data of string list type using FieldInfo. If the value is null or empty, restore. 
    /// </summary>
    protected void CheckStringListCorrupted(FieldInfo fInfo)
    {
        List<string> value = fInfo.GetValue(this) as List<string>;

        if (value == null || value.Count == 0)
        {
            if (PlayerPrefs.HasKey(fInfo.Name))
            {
                fInfo.SetValue(this, PlayerPrefsX.GetStringList(fInfo.Name));
            }
        }
    }

    /// <summary>
    /// Checks and restores corrupted data of int-int dictionary type. If the value is null or empty, restore.
    /// </summary>
    protected void CheckIntDictionaryCorrupted(ref Dictionary<int, int> value, string key)
    {
        if (value == null || value.Count == 0)
        {
            if (PlayerPrefs.HasKey(key))
            {
                value = PlayerPrefsX.GetIntDictionary(key);
            }
        }
    }

    /// <summary>
    /// Checks and restores corrupted data of int-int dictionary type using FieldInfo. If the value is null or empty, restore. 
    /// </summary>
    protected void CheckIntDictionaryCorrupted(FieldInfo fInfo)
    {
        Dictionary<int, int> value = fInfo.GetValue(this) as Dictionary<int, int>;

        if (value == null || value.Count == 0)
        {
            if (PlayerPrefs.HasKey(fInfo.Name))
            {
                fInfo.SetValue(this, PlayerPrefsX.GetIntDictionary(fInfo.Name));
            }
        }
    }
}
