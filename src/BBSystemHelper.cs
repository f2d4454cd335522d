using System;
using System.Collections;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Number reading for decoded records, and the files kept in the documents directory.
/// </summary>
public class BBSystemHelper
{
	/// <summary>
	/// Null gives 0; doubles and numeric text are cut to whole numbers.
	/// </summary>
	public static int intFromHashObject(object hashObject)
	{
		return (int)Convert.ToDouble(hashObject, CultureInfo.InvariantCulture);
	}
	
	/// <summary>
	/// The game's save folder, made when missing; ends with a separator so names can be appended.
	/// </summary>
	public static string documentsDirectory()
	{
		string path = Application.persistentDataPath;
		Directory.CreateDirectory(path);
		if (!path.EndsWith(Path.DirectorySeparatorChar.ToString())) {
			path += Path.DirectorySeparatorChar;
		}
		return path;
	}
	
	public static void saveStringToFile(string text, string path)
	{
		File.WriteAllText(path, text);
	}
	
	public static string stringWithContentsOfFile(string path)
	{
		if (!File.Exists(path)) {
			return null;
		}
		return File.ReadAllText(path);
	}
	
	public static void debugHashtable(Hashtable table)
	{
		foreach (DictionaryEntry entry in table) {
			Debug.Log("hashtable: " + entry.Key + " = " + entry.Value);
		}
	}
}
