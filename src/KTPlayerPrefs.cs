/*
	Custom PlayerPrefab holder class. It converts the key to hashed 
	key so that no one can directly change the pref file and also 
	appends some hashed with integer value so that modification in 
	the value is also not possible. 
	BUT YES. IT CAN BE MODIFIED.
*/

using UnityEngine;

/// <summary>
/// PlayerPrefs wrapper for ints and longs, saved under a hashed key as "hash$value"; strings are
/// stored as they are.
/// </summary>
public static class KTPlayerPrefs
{
	/// <summary>
	/// Sets the int.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="val">Value.</param>
	public static void SetInt (string key, int val)
	{
		PlayerPrefs.SetString (GetKey (key), GetValue (val));
		// Every write is saved to disk straight away.
		PlayerPrefs.Save ();
	}
	
	/// <summary>
	/// Gets the int.
	/// </summary>
	/// <returns>The int.</returns>
	/// <param name="key">Key.</param>
	public static int GetInt (string key)
	{
		return GetActualValue (key);
	}
	
	/// <summary>
	/// Sets the string.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="val">Value.</param>
	public static void SetString (string key, string val)
	{
		PlayerPrefs.SetString (key, val);
		PlayerPrefs.Save ();
	}
	
	/// <summary>
	/// Gets the string.
	/// </summary>
	/// <returns>The string.</returns>
	/// <param name="key">Key.</param>
	public static string GetString (string key)
	{
		return PlayerPrefs.GetString (key);
	}
	
	/// <summary>
	/// Sets the long.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="val">Value.</param>
	public static void SetLong (string key, long val)
	{
		PlayerPrefs.SetString (GetKey (key), GetLongValue (val));
		PlayerPrefs.Save ();
	}
	
	/// <summary>
	/// Gets the long.
	/// </summary>
	/// <returns>The long.</returns>
	/// <param name="key">Key.</param>
	public static long GetLong (string key)
	{
		return GetActualLongValue (key);
	}
	
	/// <summary>
	/// Reset all saved data
	/// </summary>
	public static void Reset ()
	{
		PlayerPrefs.DeleteAll ();
		PlayerPrefs.Save ();
	}
	#region Private Methods
	/// <summary>
	/// Gets the actual value from int prop including key and val both
	/// </summary>
	/// <returns>The actual value.</returns>
	/// <param name="key">Key.</param>
	static int GetActualValue (string key)
	{
		string val = PlayerPrefs.GetString (GetKey (key));
		if (val != null) {
			string[] tokens = val.Split ('$');
			// Only the part after '$' is read; a missing key, or a value with no '$' or that won't
			// parse, gives 0.
			if (tokens.Length > 1) {
				string actualVal = tokens [1];
				int ret = 0;
				int.TryParse (actualVal, out ret);
				return ret;
			} else {
				return 0;
			}
		} else {
			return 0;
		}
	}
	
	/// <summary>
	/// Gets the actual value from long valu including key and val both
	/// </summary>
	/// <returns>The actual value.</returns>
	/// <param name="key">Key.</param>
	static long GetActualLongValue (string key)
	{
		string val = PlayerPrefs.GetString (GetKey (key));
		if (val != null) {
			string[] tokens = val.Split ('$');
			if (tokens.Length > 1) {
				string actualVal = tokens [1];
				long ret = 0;
				long.TryParse (actualVal, out ret);
				return ret;
			} else {
				return 0;
			}
		} else {
			return 0;
		}
	}
	
	/// <summary>
	/// Retuens the key including value of key
	/// </summary>
	/// <returns>The key.</returns>
	/// <param name="key">Key.</param>
	static string GetKey (string key)
	{
		// The key's string hash comes first, e.g. "cash" becomes "<hash of cash>cash".
		return string.Empty + key.GetHashCode () + key;
	}
	
	/// <summary>
	/// Gets the value of int values with its hashed value
	/// </summary>
	/// <returns>The value.</returns>
	/// <param name="val">Value.</param>
	static string GetValue (int val)
	{
		// An int's hash equals itself, so 250 is stored as "250$250".
		return string.Empty + val.GetHashCode () + "$" + val;
	}
	
	/// <summary>
	/// Gets the value of long values with its hashed value
	/// </summary>
	/// <returns>The value.</returns>
	/// <param name="val">Value.</param>
	static string GetLongValue (long val)
	{
		// For a long the prefix is the hash and can differ from the value.
		return string.Empty + val.GetHashCode () + "$" + val;
	}
	#endregion
}
