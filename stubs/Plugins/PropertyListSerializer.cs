// Replaces PropertyListSerializer, the plist reader/writer the scripts call, built on the NuGet
// package plist-cil. Between a plist file and a Hashtable: dicts are Hashtables, arrays
// ArrayLists, integers ints (longs past the int range), reals doubles, then strings, bools, dates
// (DateTime) and data (byte[]). Files are written as XML plists.
using System;
using System.Collections;
using System.IO;
using Claunia.PropertyList;
using UnityEngine;

public static class PropertyListSerializer
{
	/// <summary>Adds the entries of the plist file's root dict to `into`. A missing or unreadable
	/// file, or a root that is not a dict, leaves `into` as it was, is logged and gives false.</summary>
	public static bool LoadPlistFromFile(string path, Hashtable into)
	{
		NSDictionary root;
		try
		{
			root = PropertyListParser.Parse(path) as NSDictionary;
		}
		catch (Exception e)
		{
			Debug.Log("plist not read: " + path + ": " + e.Message);
			return false;
		}
		if (root == null)
		{
			Debug.Log("plist root is not a dict: " + path);
			return false;
		}
		foreach (var entry in root) into[entry.Key] = FromPlist(entry.Value);
		return true;
	}

	/// <summary>Writes the table to the file as an XML plist whose root is a dict.</summary>
	public static void SavePlistToFile(string path, Hashtable table)
	{
		string dir = Path.GetDirectoryName(Path.GetFullPath(path));
		Directory.CreateDirectory(dir);
		using (FileStream stream = File.Create(path))
		{
			PropertyListParser.SaveAsXml(ToPlist(table), stream);
		}
	}

	static object FromPlist(NSObject o)
	{
		NSDictionary dict = o as NSDictionary;
		if (dict != null)
		{
			Hashtable table = new Hashtable();
			foreach (var entry in dict) table[entry.Key] = FromPlist(entry.Value);
			return table;
		}
		NSArray array = o as NSArray;
		if (array != null)
		{
			ArrayList list = new ArrayList();
			foreach (NSObject item in array) list.Add(FromPlist(item));
			return list;
		}
		NSNumber number = o as NSNumber;
		if (number != null)
		{
			if (number.isBoolean()) return number.ToBool();
			if (number.isInteger())
			{
				long whole = number.ToLong();
				if (whole >= int.MinValue && whole <= int.MaxValue) return (int)whole;
				return whole;
			}
			return number.ToDouble();
		}
		NSString text = o as NSString;
		if (text != null) return text.Content;
		NSDate date = o as NSDate;
		if (date != null) return date.Date;
		NSData data = o as NSData;
		if (data != null) return data.Bytes;
		return o.ToObject();
	}

	static NSObject ToPlist(object value)
	{
		if (value is string) return new NSString((string)value);
		if (value is bool) return new NSNumber((bool)value);
		if (value is int || value is long || value is short || value is byte) return new NSNumber(Convert.ToInt64(value));
		if (value is float || value is double) return new NSNumber(Convert.ToDouble(value));
		if (value is DateTime) return new NSDate((DateTime)value);
		if (value is byte[]) return new NSData((byte[])value);
		IDictionary dict = value as IDictionary;
		if (dict != null)
		{
			NSDictionary result = new NSDictionary();
			foreach (DictionaryEntry entry in dict) result.Add(entry.Key.ToString(), ToPlist(entry.Value));
			return result;
		}
		IList list = value as IList;
		if (list != null)
		{
			NSObject[] items = new NSObject[list.Count];
			for (int i = 0; i < items.Length; i++) items[i] = ToPlist(list[i]);
			return new NSArray(items);
		}
		return NSObject.Wrap(value);
	}
}
