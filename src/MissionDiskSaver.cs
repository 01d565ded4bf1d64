using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System;

namespace MelsaVex.VRSystem
{
	public class MissionDiskSaver {

		public static MissionDiskSaver Singleton = null;
		// One entry for each mission index: 1 while the mission is still to do, 0 once it is done
		public List<int> listOfMissionsToBeDone = new List<int>();
		string configFileName;

		public MissionDiskSaver() {
			Singleton = this;
			configFileName = "_Missions.dat";
			for (int i = 0; i < SystemDefines.MAX_MISSIONS; i++) {
				listOfMissionsToBeDone.Add (1);
			}
			ReadConfig (); //if no file, every mission is still to do
		}

		// Read the file
		void ReadConfig()
		{
			StreamReader reader;

			reader = new StreamReader (GetConfigFilePath());
			for (int i = 0; i < listOfMissionsToBeDone.Count; i++) {
				listOfMissionsToBeDone [i] = ReadParameter (reader, 1);
			}

			reader.Close();

			SaveConfig ();
		}

		// Write the file
		public void SaveConfig()
		{
			try
			{
				StreamWriter writer;

				writer = new StreamWriter (GetConfigFilePath());
				for (int i = 0; i < listOfMissionsToBeDone.Count; i++) {
					writer.WriteLine(listOfMissionsToBeDone [i]);
				}

				writer.Close();

			}
			catch (Exception e)
			{
				Debug.Log("Warning: saving missions is impossible, " + e);
			}
		}

		// Every mission is to be done again
		public void RestartMissions() {
			for (int i = 0; i < listOfMissionsToBeDone.Count; i++) {
				listOfMissionsToBeDone [i] = 1;
			}
			SaveConfig ();
		}

		public static void LoadIfNotExists() {
			if (Singleton == null) {
				Debug.Log ("Loading... MissionDiskSaver");
				Singleton = new MissionDiskSaver ();
			}
		}

		string GetConfigFilePath() {
			string path = Application.persistentDataPath + "/" + configFileName;

			SavegamesHandler.CreateFileIfNotExists (path);
			return path;
		}

		// Read one parameter from the file, def when it is missing or not a number
		int ReadParameter(StreamReader reader, int def)
		{
			try
			{
				int tmp;
				if (int.TryParse(reader.ReadLine(), out tmp))
					return tmp;
				return def;
			}
			catch (Exception)
			{
				return def;
			}
		}
	}
}
