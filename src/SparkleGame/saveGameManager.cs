/*
 * Keeps saved games as one JSON file per slot, named Slot_N.sav in the platform's save directory,
 * which is created when first looked up. Saving copies the current player's layer, position and
 * the Dialogue System's persistent data into a saveGameBlock before serializing it; loading
 * deserializes a slot file into a fresh block. Slot numbers are read back from file names to find
 * the lowest free slot or delete the current one.
 */
using UnityEngine;
using System;
using System.IO;
using System.Linq;

namespace SparkleGame
{
	public class saveGameManager 
	{
		public string separator = "|";

		public saveGameManager ()
		{

		}

        /// <summary>
        /// Shared by both directory getters, so only whichever runs first logs its path.
        /// </summary>
        private static bool dirShown = false;
        public static string GetSaveGameDirectory()
		{
			string saveDataPath = Platform.Current.GetSaveDataPath();

            if (!dirShown)
            {
                dirShown = true;
                if (Debugger.AllowDebug)
                    Debug.Log(saveDataPath);
            }

			// Create directory if it doesn't exist:
			if (!Directory.Exists(saveDataPath))
			{
				Directory.CreateDirectory(saveDataPath);
			}
			
			return saveDataPath;
		}

		public static string GetGalleryGameDirectory()
		{
			string saveDataPath = Platform.Current.GetGalleryDataPath();
            if (!dirShown)
            {
                dirShown = true;
                Debug.Log(saveDataPath);
            }
			
			// Create directory if it doesn't exist:
			if (!Directory.Exists(saveDataPath))
			{
				Directory.CreateDirectory(saveDataPath);
			}
			
			return saveDataPath;
		}

		public static string GetSlotSavePath(int slot)
		{
			// No separator is inserted between directory and name, so the platform path must
			// already end with one; slot 3 gives the directory followed by Slot_3.sav.
			return string.Format("{0}Slot_{1}.sav", GetSaveGameDirectory(), slot);
		}

		public static DirectoryInfo GetSaveGameDirectoryInfo()
		{
			return new DirectoryInfo(GetSaveGameDirectory());
		}

		public static FileInfo[] availableSaveStates(){
			DirectoryInfo dir = GetSaveGameDirectoryInfo();
			// Sorted oldest created first.
			return dir.GetFiles("*.sav").OrderBy(p => p.CreationTime).ToArray();
		}

		public static void saveBlock(saveGameBlock blockToSave){
			blockToSave.playerLayer = SparkleController.currentPlayer.currentLayer;
			blockToSave.pposition = SparkleController.currentPlayer.transform.position;
			blockToSave.persistentData = PixelCrushers.DialogueSystem.PersistentDataManager.GetSaveData();
			File.WriteAllText(GetSlotSavePath(blockToSave.slot) , Serialization.UnitySerializer.JSONSerialize(blockToSave));
		}

		public static void saveCurrentGame(){
			 
			// A block with an empty slotName is not written.
			if(SparkleGameManager.instance.currentGameBlock.slotName == string.Empty) return;
			
			SparkleGameManager.instance.currentGameBlock.playerLayer = SparkleController.currentPlayer.currentLayer;
			SparkleGameManager.instance.currentGameBlock.pposition = SparkleController.currentPlayer.transform.position;
			SparkleGameManager.instance.currentGameBlock.persistentData = PixelCrushers.DialogueSystem.PersistentDataManager.GetSaveData();
			File.WriteAllText(GetSlotSavePath(SparkleGameManager.instance.currentGameBlock.slot) , Serialization.UnitySerializer.JSONSerialize(SparkleGameManager.instance.currentGameBlock));
		}

		/// <summary>
		/// Strips "Slot_" and ".sav", so "Slot_12.sav" gives 12; unparsable text logs an error and
		/// returns defaultSlot.
		/// </summary>
		public static int getSlotFromFile(string fname, int defaultSlot = 0){
			string slotText = fname;
			slotText = slotText.Replace("Slot_", string.Empty);
			slotText = slotText.Replace(".sav", string.Empty);
		
			int slot = 0;
			if(!int.TryParse(slotText, out slot) )
			{
				Debug.Log("ERROR " + fname + " :: " + slot);
                slot = defaultSlot;
			}
			return slot;
		}

		public static int getFreeSlot(){
			
			FileInfo[] info = availableSaveStates ();

			return getFreeSlotNow (info);
		}

		/// <summary>
		/// Marks slots 0 to 99 found in file names and returns the lowest unmarked one; e.g. slots
		/// 0, 1 and 3 give 2. Unparsable names count as slot 0, and 100 is returned when all
		/// hundred are taken.
		/// </summary>
		public static int getFreeSlotNow(FileInfo[] fis){
			bool[] isFilled = new bool[100];

			foreach (FileInfo fi in fis) {
				int slot =getSlotFromFile(fi.Name, 0);
				if(slot<100 && slot >=0)
				isFilled[slot] = true;
			}
			
			for (int i = 0; i < isFilled.Length; i++)
			{
				if(isFilled[i] == false) return i;
			}
			
			return 100;
		}

		public static saveGameBlock loadBlock( int slot){
		
			saveGameBlock loadedGame = new saveGameBlock ();
			// ReadAllText throws if the slot file is absent.
			Serialization.UnitySerializer.JSONDeserializeInto(File.ReadAllText(GetSlotSavePath(slot)) , loadedGame);
			return loadedGame;
 		}

		public static void deleteCurrentSlot(){
			
			// Deletes the first file named exactly Slot_N.sav for the current block's slot; no
			// match leaves the directory unchanged.
			FileInfo[] info = saveGameManager.GetSaveGameDirectoryInfo().GetFiles("*.sav").OrderBy(p => p.CreationTime).ToArray();
			
			string theFilename = SparkleGameManager.instance.currentGameBlock.slot.ToString();
			
			theFilename = "Slot_" + theFilename + ".sav";
			
			foreach (FileInfo fi in info) {
				if(fi.Name == theFilename){
					fi.Delete();
					break;
				}
			}
			
		}

	}

}
