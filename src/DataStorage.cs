/*
 * Wraps EasySave reads, writes and existence checks behind static methods. Before touching data,
 * each read or write method lazily turns on EasySave encryption with a fixed password. Array reads
 * return null when the file does not exist, while the single-int read does not check for the file
 * first.
 */
using System;
using UnityEngine;

[Serializable]
public class DataStorage : MonoBehaviour 
{
	/// <summary>
	/// Set once by InitializeEncryption and never cleared, so the encryption setup runs at most
	/// once per process through these methods.
	/// </summary>
	[NonSerialized]
	private static bool s_encryptionInitialized;
	
	public static string GetEncryptionPassword()
	{
		string a = "KEY_PART_A";
		string b = "KEY_PART_B";
		string c = "KEY_PART_C";
		string d = "KEY_PART_D";
		string e = "KEY_PART_E";
		string f = "KEY_PART_F";
		string g = "KEY_PART_G";
		string h = "KEY_PART_H";

		// The password is the eight parts joined in a fixed order, with some parts repeated; any
		// change to a part or to the order gives a different password for every later read and
		// write.
		return (((((((((((((a + c) + b) + b) + f) + a) + h) + d) + e) + b) + d) + h) + b) + a) + d + d;
	}
	
	public static void InitializeEncryption()
	{
		// These EasySave settings are static, so they apply to every EasySave call in the process,
		// including ones made outside this class.
		EasySave.encryptionOn = true;
		EasySave.encryptionPassword = GetEncryptionPassword();
		s_encryptionInitialized = true;
	}
	
	public static void WriteTestString( string str) {
		if (!s_encryptionInitialized)
			InitializeEncryption();
		 
		EasySave.saveString(str, "testSaveFile.fcx");
	}
	
	public static void ReadTestString()
	{
		if (!s_encryptionInitialized)
			InitializeEncryption();
	
		Debug.Log ("String is: " + EasySave.loadString("testSaveFile.fcx"));
	}
	
	
	/// <summary>
	/// Unlike the other methods, this one does not set up encryption first.
	/// </summary>
	public static bool FileExists(string fileName)
	{
		return EasySave.fileExists(fileName);
	}	
	
	/// <summary>
	/// Probes write access with a throwaway file: a leftover probe that cannot be deleted means
	/// failure, and success requires the freshly written probe to exist, after which it is removed
	/// again.
	/// </summary>
	public static bool CanWriteFiles() 
	{
		if (!s_encryptionInitialized)
			InitializeEncryption();
	
		string fileName = "writeCheck.txt";
		if (EasySave.fileExists(fileName)) {
			EasySave.deleteFile(fileName);
			if (EasySave.fileExists(fileName))
				return false;
		}
		
		EasySave.saveString("abcdef", fileName);
		
		if (EasySave.fileExists(fileName)) {
			EasySave.deleteFile(fileName);
			return true;
		}
		return false;
	}
	
	public static int ReadIntFile(string fileName)
	{
		if (!s_encryptionInitialized)
			InitializeEncryption();
	
		return EasySave.loadInt(fileName);
	}
	
	public static void WriteIntFile(string fileName, int data) 
	{
		if (!s_encryptionInitialized)
			InitializeEncryption();
	
		EasySave.saveInt(data, fileName);
	}
	
	public static int[] ReadIntArrayFile(string fileName) {
		if (!s_encryptionInitialized)
			InitializeEncryption();
	
		if (EasySave.fileExists(fileName))
			return EasySave.loadIntArray(fileName);
		
		return null;
	}

	
	public static void WriteIntArrayFile(string fileName, int[] data) {
		if (!s_encryptionInitialized)
			InitializeEncryption();
	
		EasySave.save(data, fileName);
	}
	
	public static float[] ReadFloatArrayFile(string fileName) {
		if (!s_encryptionInitialized)
			InitializeEncryption();
		if (EasySave.fileExists(fileName))
			return EasySave.loadFloatArray(fileName);
		
		return null;
	}
	
	public static void WriteFloatArrayFile(string fileName, float[] data) {
		if (!s_encryptionInitialized)
			InitializeEncryption();
	
		EasySave.save(data, fileName);
	}
	
	public static bool[] ReadBooleanArrayFile(string fileName) {
		if (!s_encryptionInitialized)
			InitializeEncryption();
		if (EasySave.fileExists(fileName))
			return EasySave.loadBoolArray(fileName);
		
		return null;
	}
	
	public static void WriteBooleanArrayFile(string fileName, bool[] data) {
		if (!s_encryptionInitialized)
			InitializeEncryption();
	
		EasySave.save(data, fileName);
	}
	

	// Main function for UnityScript conversion, do not use directly!
	public virtual void Main()
	{
	}	
}
