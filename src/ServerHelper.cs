/*
 * Builds and checks request checksums. Values are joined with "|", with a "|" after each one, then
 * the license key is appended and the MD5 hex of the whole string is taken. The ordered helpers
 * read Hashtables keyed "0", "1" and so on as arrays. ValidateReturnParam accepts a response only
 * if its status is "success" and its checksum equals the one computed locally from checksumRaw.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class ServerHelper
{
	private static string licenseKey = "YOUR_LICENSE_KEY";

	public static string AppendParam(string time, string checksum)
	{
		// The time is URL-escaped but the checksum is added as it is. The leading "&" means the
		// result goes after parameters that are already in the query.
		return "&t=" + WWW.EscapeURL(time) + "&checksum=" + checksum;
	}
	
	public static string GetChecksum(string checksumRaw)
	{
		return MD5Wrapper.Md5Sum(checksumRaw + licenseKey);
	}

	public static string[] GetOrderedStringArray(Hashtable ht)
	{
		List<string> list = new List<string>();
		try
		{
			// Stops at the first missing index, so keys "0", "1" and "3" give two entries.
			for (int i = 0, count = ht.Count; i < count; i++)
			{
				if (!ht.ContainsKey(i.ToString()))
				{
					break;
				}
				// Adding the value to an empty string turns a null value into "".
				list.Add(string.Empty + ht[i.ToString()]);
			}
		}
		catch
		{
		}
		return list.ToArray();
	}

	public static Hashtable[] GetOrderedHashtableArray(Hashtable ht)
	{
		List<Hashtable> list = new List<Hashtable>();
		try
		{
			for (int i = 0, count = ht.Count; i < count; i++)
			{
				if (!ht.ContainsKey(string.Empty + i))
				{
					break;
				}
				// A value that is not a Hashtable is added as null.
				list.Add(ht[string.Empty + i] as Hashtable);
			}
		}
		catch
		{
		}
		return list.ToArray();
	}

	public static string[] GetStringArray(Hashtable ht, params string[] keys)
	{
		List<string> list = new List<string>();
		try
		{
			foreach (string key in keys)
			{
				// Missing keys are skipped, so the result can be shorter than keys and later
				// values move up.
				if (ht.ContainsKey(key))
				{
					list.Add(string.Empty + ht[key]);
				}
			}
		}
		catch
		{
		}
		return list.ToArray();
	}
	
	public static string GetChecksumRaw(string[] strList)
	{
		if (strList.Length <= 0)
		{
			return string.Empty;
		}
		// For example, {"a","b"} gives "a|b|", and an empty array gives "" rather than "|".
		return string.Join("|", strList) + "|";
	}

	public static string GetChecksumRaw(Hashtable ht, params string[] keys)
	{
		return GetChecksumRaw(GetStringArray(ht, keys));
	}
	
	public static string GetOrderChecksumRaw(Hashtable ht)
	{
		return GetChecksumRaw(GetOrderedStringArray(ht));
	}

	public static string GetOrderedChecksumRawWithKeys(Hashtable ht, params string[] keys)
	{
		Hashtable[] arr = GetOrderedHashtableArray(ht);
		string ret = string.Empty;
		// Joins the raw strings of the elements in order, so two elements with "id" values 1 and 2
		// give "1|2|".
		foreach	(Hashtable _ht in arr)
		{
			ret += GetChecksumRaw(_ht, keys);
		}
		return ret;
	}
	
	public static Hashtable GetHashtable(string str)
	{
		return (Hashtable)MiniJSON.jsonDecode(str);
	}
	
	public static bool ValidateReturnParam(Hashtable returnParam, string checksumRaw, string functionName, string url, bool askSynOnError = true, bool printError = true)
	{
		if (returnParam == null)
		{
			return false;
		}
		
		if (!returnParam.ContainsKey("status") ||
		    (returnParam["status"] == null) || 
		    (returnParam["status"].ToString() != "success"))
		{
			return false;
		}

		if (!returnParam.ContainsKey("checksum") || (returnParam["checksum"] == null))
		{
			return false;
		}
				
		// On a mismatch, the local and remote raw strings are logged only when the server also
		// sent checksum_raw.
		if (returnParam["checksum"].ToString() != GetChecksum(checksumRaw))
		{
			if (printError && returnParam.ContainsKey("checksum_raw"))
			{
				Debug.Log(functionName + "(L):" + checksumRaw);
				Debug.Log(functionName + "(R):" + ((returnParam["checksum_raw"] != null) ? returnParam["checksum_raw"].ToString() : string.Empty));
			}
			return false;
		}
		
		return true;
	}
	
	public static bool ValidateReturnParam(Hashtable ht, string functionName)
	{
		if (ht == null)
		{
			return false;
		}
		
		// This overload checks only the status and does not compare any checksum.
		if (!ht.ContainsKey("status") ||
		    (ht["status"].ToString() != "success"))
		{
			return false;
		}
		
		return true;
	}
	
	public static bool IsPost(string functionName)
	{
		// The prefix match is ordinal, so it is case-sensitive and culture-independent.
		return functionName.StartsWith("Post", System.StringComparison.Ordinal);
	}
}
