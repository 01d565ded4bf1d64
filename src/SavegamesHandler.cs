/*
 * Loads and saves persistent player progress as a plain-text file in
 * Application.persistentDataPath, one value per line. It is a plain class created lazily by
 * LoadIfNotExists, and its constructor registers the singleton before reading. ReadConfig and
 * SaveConfig must list fields in the same order. Missing or unparseable lines fall back to
 * defaults, so an empty file (e.g. on first run) gives money 0, scene "" and starting point -1.
 */
using UnityEngine;
using System.IO;
using System;

namespace MelsaVex.VRSystem
{
	public class SavegamesHandler {

		public static SavegamesHandler Singleton = null;
		public ConfigurationType parameters;
		string configFileName;

		public SavegamesHandler() {
			Singleton = this;
			AdversitingHandler.LoadIfNotExists ("SavegamesHandler");
			configFileName = "_SaveGames.dat";
			parameters = new ConfigurationType ();
			// ReadConfig always ends by saving, so the file is rewritten in full format right
			// after construction.
			ReadConfig (); //if no file, it will be read the default parameters
		}

		// Read the file
		public void ReadConfig()
		{
			StreamReader reader;

			reader = new StreamReader (GetConfigFilePath());
			parameters.playerMoney = ReadParameter(reader, 0);
			parameters.distanceRecord = ReadParameter(reader, 0);
			parameters.placeHolder_1 = ReadParameter(reader, 0);
			parameters.placeHolder_2 = ReadParameter(reader, 0);
			parameters.placeHolder_3 = ReadParameter(reader, 0);
			parameters.placeHolder_4 = ReadParameter(reader, 0);
			parameters.placeHolder_5 = ReadParameter(reader, 0);
			parameters.placeHolder_6 = ReadParameter(reader, 0);
			parameters.placeHolder_7 = ReadParameter(reader, 0);
			parameters.placeHolder_8 = ReadParameter(reader, 0);
			parameters.placeHolder_9 = ReadParameter(reader, 0);

			// Reads exactly as many lines as the list already holds; the file does not decide the
			// list length.
			for (int i = 0; i < parameters.listOfItemsToUnlock.Count; i++) {
				parameters.listOfItemsToUnlock [i] = ReadParameter (reader, 0);
			}

			parameters.lastLoadedScene = ReadParameter(reader, string.Empty);
			parameters.lastLoadedStartingPoint = ReadParameter(reader, -1);

			reader.Close();

			// After every read the first five unlock flags are forced, four to unlocked and the
			// fifth to locked, whatever the file held; this needs a list of at least five entries.
			parameters.listOfItemsToUnlock [0] = 1;
			parameters.listOfItemsToUnlock [1] = 1;
			parameters.listOfItemsToUnlock [2] = 1;
			parameters.listOfItemsToUnlock [3] = 1;
			parameters.listOfItemsToUnlock [4] = 0;

			SaveConfig ();
		}

		// Write the file
		public void SaveConfig()
		{
			try
			{
				StreamWriter writer;

				writer = new StreamWriter (GetConfigFilePath());
				writer.WriteLine(parameters.playerMoney);
				writer.WriteLine(parameters.distanceRecord);
				writer.WriteLine(parameters.placeHolder_1);
				writer.WriteLine(parameters.placeHolder_2 );
				writer.WriteLine(parameters.placeHolder_3);
				writer.WriteLine(parameters.placeHolder_4);
				writer.WriteLine(parameters.placeHolder_5);
				writer.WriteLine(parameters.placeHolder_6);
				writer.WriteLine(parameters.placeHolder_7);
				writer.WriteLine(parameters.placeHolder_8);
				writer.WriteLine(parameters.placeHolder_9);
				for (int i = 0; i < parameters.listOfItemsToUnlock.Count; i++) {
					writer.WriteLine(parameters.listOfItemsToUnlock [i]);
				}
				writer.WriteLine(parameters.lastLoadedScene);
				writer.WriteLine(parameters.lastLoadedStartingPoint);

				writer.Close();

			}
			catch (Exception e)
			{
				// Write failures are only logged, so progress can be lost without any error
				// reaching the caller.
				Debug.Log("Warning: reading savegame is impossible, " + e);
			}
		}

		public static void LoadIfNotExists() {
			if (Singleton == null) {
				Debug.Log ("Loading... SavegamesHandler");
				Singleton = new SavegamesHandler ();
			}
		}

		/// <summary>
		/// Creates an empty file first when the path cannot be read, so the StreamReader in
		/// ReadConfig finds a file.
		/// </summary>
		string GetConfigFilePath() {
			string path = Application.persistentDataPath + "/" + configFileName;

			CreateFileIfNotExists (path);
			return path;
		}

		// Create an empty file if it can't be read
		public static void CreateFileIfNotExists(string filePath) {
			try
			{
				StreamReader reader;

				reader = new StreamReader (filePath);
				reader.Read();
				reader.Close();

			}
			catch (Exception)
			{
				Debug.Log ("Create file in " + filePath);
				StreamWriter writer = new StreamWriter (filePath);
				writer.Close();
			}

		}

		// Read one parameters from the config file
		string ReadParameter(StreamReader reader, string def)
		{
			try
			{
				string tmp;

				tmp = reader.ReadLine();

				// ReadLine returns null at end of file, which gives the default.
				return tmp ?? def;

			}
			catch (Exception)
			{
				return def;
			}
		}

		// Read one parameters from the config file
		int ReadParameter(StreamReader reader, int def)
		{
			try
			{
				int tmp;
				// TryParse fails on null or non-numeric text, e.g. "12x" gives def.
				return int.TryParse(reader.ReadLine(), out tmp) ? tmp : def;
			}
			catch (Exception)
			{
				return def;
			}
		}
	}
}
