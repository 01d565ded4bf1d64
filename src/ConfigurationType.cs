/*
 * Serializable save record holding money, distance record, nine spare integers, a per-item unlock
 * list, and the last scene and starting point loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace MelsaVex.VRSystem {
	[System.Serializable]
	public class ConfigurationType {

		public int playerMoney;
		public int distanceRecord;
		public int placeHolder_1;
		public int placeHolder_2;
		public int placeHolder_3;
		public int placeHolder_4;
		public int placeHolder_5;
		public int placeHolder_6;
		public int placeHolder_7;
		public int placeHolder_8;
		public int placeHolder_9;
		public List<int>listOfItemsToUnlock = new List<int>();
		public string lastLoadedScene = string.Empty;
		public int lastLoadedStartingPoint = -1;

		public ConfigurationType() {
			playerMoney = 0;
			distanceRecord = 0;
			placeHolder_1 = 0;
			placeHolder_2 = 0;
			placeHolder_3 = 0;
			placeHolder_4 = 0;
			placeHolder_5 = 0;
			placeHolder_6 = 0;
			placeHolder_7 = 0;
			placeHolder_8 = 0;
			placeHolder_9 = 0;
			// Fills the unlock list with GeneralDefines.MAX_ITEMS_TO_SAVE zeros, so indexes below
			// that count exist before any value is set; a count of zero or less leaves it empty.
			for (int n = 0; n < GeneralDefines.MAX_ITEMS_TO_SAVE; n++) {
				listOfItemsToUnlock.Add (0);
			}
			lastLoadedScene = string.Empty;
			lastLoadedStartingPoint = -1;
		}

	}
}
