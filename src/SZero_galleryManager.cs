/*
 * Runs the gallery scene, where saved snapshots of the player's decorated tail can be browsed.
 * takeSparkleSnapshot stores every decoration under each newBorn_segment child of PLAYER as a
 * local transform and writes the lists to a .rec file. viewGallery starts the loading coroutine,
 * which loads the gallery scene if needed, spawns a fresh player and adds one plain segment per
 * stored segment. It then puts the decorations back with adjustSparkleTailToRecord. currentSet
 * steps through availableSparkleRecords, and isLoading blocks browsing while a load is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;

public class SZero_galleryManager : MonoBehaviour {
	
	/// <summary>
	/// Set in Start and not cleared on destroy.
	/// </summary>
	public static SZero_galleryManager instance;
	/// <summary>
	/// Index into availableSparkleRecords(), which is sorted oldest first.
	/// </summary>
	private int currentSet;
	/// <summary>
	/// One inner list per tail segment, in the order the segments are gathered, holding one record
	/// per decoration.
	/// </summary>
	public List <List <SparkleGame.segmentRecord>> records = new List <List <SparkleGame.segmentRecord>>();
	List <List <SparkleGame.segmentRecord>> loadedRecords = new List <List <SparkleGame.segmentRecord>>();
	public GameObject playerPrefab;
	
	public bool viewMode;
	
	bool isVisible;
	/// <summary>
	/// Cached in OnLevelWasLoaded; Update fades it and does nothing further while it is missing.
	/// </summary>
	UIPanel galleryGUIPanel;
	UIPanel backGUIPanel;
	
	/// <summary>
	/// Runs on every scene load, but only scenes whose name contains "gallery" make the panel
	/// visible and cache the panels.
	/// </summary>
	void OnLevelWasLoaded() {
		if (Application.loadedLevelName.Contains ("gallery")) {
			
			if (SparkleSettingsManager.instance.currentSettings.useController) {
				UICamera.currentScheme = UICamera.ControlScheme.Controller;
				UICamera.selectedObject = GameObject.Find("Button - next");
			}
			
			isVisible = true;
			galleryGUIPanel = GameObject.Find ("Panel - Gallery").GetComponent <UIPanel>();
			backGUIPanel = GameObject.Find ("Panel - Back").GetComponent <UIPanel>();
		}
	}
	
	void Start () {
		instance = this;
	}
	
	void Update () {
		if (!isVisible) {
			return;
		}
		
		// Cancel first leaves view mode; pressed again outside view mode, exitViewMode quits
		// through resetApp.
		if (InputManager.instance.GetInputValue("Cancel") != 0f || Input.GetKeyUp(KeyCode.Escape)) {
			exitViewMode ();
		}
		
		if (!galleryGUIPanel) {
			return;
		}
		
		if (viewMode) {
			// Lerping with deltaTime*10 each frame eases alpha toward the target, so it closes
			// most of the gap within a few tenths of a second.
			galleryGUIPanel.alpha = Mathf.Lerp (galleryGUIPanel.alpha, 0f, Time.deltaTime * 10f);
		}
		else {
			galleryGUIPanel.alpha = Mathf.Lerp (galleryGUIPanel.alpha, 1f, Time.deltaTime * 10f);
		}
	}
	
	/// <summary>
	/// Records each segment's decorations as local transforms and writes them as JSON. The file is
	/// named sparkleName + "_HH-mm-ss_dd_MMMM" + ".rec", so everything before the first '_' is the
	/// display name used in loading().
	/// </summary>
	public void takeSparkleSnapshot (int x) {
		GameObject _pl = GameObject.Find ("PLAYER");		
		records.Clear ();
		List <Transform> _segments = new List <Transform> ();
		
		// Children are collected from last to first. adjustSparkleTailToRecord uses the same
		// order, so record list i always maps back to the same segment.
		for (int i = _pl.transform.childCount - 1; i >= 0 ; i --) {
			_segments.Add (_pl.transform.GetChild (i));
		}
		
		//remove unnecessary objects
		List <Transform> _others = new List <Transform> ();
		foreach (Transform t in _segments) {
			if (!t.name.Contains ("newBorn_segment")) {
				_others.Add (t);
			}
		}
		
		foreach (Transform t in _others) {
			_segments.Remove (t);
		}
		
		//gather records
		foreach (Transform _c in _segments) {
			List <SparkleGame.segmentRecord> _r = new List <SparkleGame.segmentRecord>();
				 
			// GetComponentsInChildren includes the segment itself and also nested descendants, so
			// the segment is removed from the list below.
			Transform[] _t = _c.GetComponentsInChildren <Transform>();
			List<Transform> _decorations = new List <Transform>();
				
			foreach (Transform t in _t) {
				_decorations.Add(t);
			}
			
			_decorations.Remove(_c);
			
			foreach (Transform _tf in _decorations) {
				SparkleGame.segmentRecord _re = new SparkleGame.segmentRecord();
				_re.name = _tf.name;
				// Dropping "(Clone)" leaves the prefab name, which adjustSparkleTailToRecord later
				// passes to Resources.Load.
				_re.name = _re.name.Replace("(Clone)", string.Empty);
				_re.name = _re.name.Trim();
				
				_re.pos = _tf.localPosition;
				_re.rot = _tf.localRotation;
				_re.scale = _tf.localScale;
			
				_r.Add (_re);
			}
			records.Add (_r);
		}
		
		File.WriteAllText (SparkleGame.saveGameManager.GetGalleryGameDirectory() + SparkleGameManager.instance.currentGameBlock.sparkleName + System.DateTime.UtcNow.ToString("_HH-mm-ss_dd_MMMM") + ".rec", Serialization.UnitySerializer.JSONSerialize(records));
		SparkleCommunityManager.instance.unlockAchivement(4);
	}
	
	void loadSparkleSnapshot (string name, bool test) {
		loadedRecords.Clear();
		// name is a file name relative to the gallery directory, as returned by FileInfo.Name.
		Serialization.UnitySerializer.JSONDeserializeInto(File.ReadAllText(SparkleGame.saveGameManager.GetGalleryGameDirectory() + name), loadedRecords);
		
		if (test) {
			adjustSparkleTailToRecord();
		}
	}
	
	void adjustSparkleTailToRecord () {
		// Works on the clone spawned by loading(), not on the in-game PLAYER object.
		GameObject _pl = GameObject.Find ("PLAYER(Clone)");
		List <Transform> _segments = new List <Transform> ();
		
		for (int i = _pl.transform.childCount - 1; i >= 0 ; i --) {
			_segments.Add (_pl.transform.GetChild (i));
		}
		
		//remove unnecessary objects
		List <Transform> _others = new List <Transform> ();
		foreach (Transform t in _segments) {
			if (!t.name.Contains ("newBorn_segment")) {
				_others.Add (t);
			}
		}
		
		foreach (Transform t in _others) {
			_segments.Remove (t);
		}
		
		//destroy them
		foreach (Transform _c in _segments) {
			Transform[] _t = _c.GetComponentsInChildren <Transform>();
			List<Transform> _decorations = new List <Transform>();
								
			foreach (Transform t in _t) {
				_decorations.Add(t);
			}
			
			_decorations.Remove (_c);
			
			// Clears the existing decorations so that only the recorded ones remain.
			foreach (Transform _tf in _decorations) {
				Destroy(_tf.gameObject);
			}
		}
		
		//generate new pawns
		foreach (List <SparkleGame.segmentRecord> segmentRecords in loadedRecords) {
			foreach (SparkleGame.segmentRecord r in segmentRecords) {
				GameObject o = Resources.Load (r.name, typeof (GameObject)) as GameObject;
				
				// Records whose name does not resolve to a prefab under Resources are skipped.
				if (o != null && o.name != string.Empty) {
										
					// The spawn position does not matter, because parent and local values are set
					// straight after.
					GameObject _o = Instantiate (o, transform.position, Quaternion.identity) as GameObject;
					_o.transform.parent = _segments[loadedRecords.IndexOf(segmentRecords)];
					_o.transform.localScale = r.scale;
					_o.transform.localRotation = r.rot;
					_o.transform.localPosition = r.pos;
				}
			}
		}
	}
	
	public void viewGallery (int i) {
		
		// With no .rec files there is nothing to show, so only the error sound plays.
		if (availableSparkleRecords().Length == 0) {
			soundPlayer.instance.playSound(SparkleData.instance.data.errorSFX, soundPlayer.instance.defaultSettings, Vector3.zero);
			return;
		}
		
		// isLoading is true while loading() runs. Ignoring the request then stops a second load
		// from starting over the first.
		if (isLoading) {
			return;
		}
		
		StartCoroutine (screenFader.instance.blinkScreen (Color.white, 0.1f, 3.6f));
		StartCoroutine (loading ());
	}
	
	public bool isLoading;
	IEnumerator loading () {
		isLoading = true;
		
		// The one-second wait gives the newly loaded gallery scene time to come up before its
		// objects are searched for.
		if (Application.loadedLevelName != "00_gallery") {
			Application.LoadLevel ("00_gallery");
			yield return new WaitForSeconds (1f);
		}
		else {
			yield return null;
		}
		
		// Replaces any player left from a previous set, so only one clone exists.
		GameObject p = GameObject.Find ("PLAYER(Clone)");
		if (p) {
			Destroy (p.gameObject);
		}
		p = Instantiate (playerPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		
		string _n = availableSparkleRecords()[currentSet].Name;
				
		loadSparkleSnapshot (_n, false);
		
		// Takes the characters before the first '_' as the display name, e.g.
		// "Nova_12-30-05_03_June.rec" gives "Nova". With no '_', _i stays 0 and the label is
		// empty.
		List <char> _l = _n.ToList();
		int _i = 0;
		
		foreach (char c in _l) {
			
			if (c.ToString () == "_") {
				_i = _l.IndexOf(c);
				break;
			}
		}
		
		_n = string.Empty;
	
		
		for (int i = 0 ; i <= _i - 1 ; i ++) {
			_n = _n + _l[i];
		}
	
		GameObject.Find ("setName").GetComponent <UILabel>().text = _n;
		// The date comes from the file's creation time, not from the time stamp in its name.
		_n = availableSparkleRecords()[currentSet].CreationTimeUtc.ToString("HH:mm dd MMMM");
		GameObject.Find ("setDate").GetComponent <UILabel>().text = _n;
		
		yield return null;
			
		// Adds one plain segment per recorded segment, so the tail has enough segments for
		// adjustSparkleTailToRecord.
		for(int i = 0; i < loadedRecords.Count; i ++) {
			SparkleController.currentPlayer.GetComponent <SparkleTail>().addSegment(Resources.Load ("ChainPawns/noChainPawn") as GameObject);	
		}
		
		SparkleGame.sMath.calculatePlayerMutation();
		
		SparkleController.currentPlayer.GetComponent <SparkleTail>().adjustSegments(-1);	
			
		// isLoading is cleared before the tail is rebuilt. adjustSparkleTailToRecord runs
		// synchronously, so no input can slip in between.
		isLoading = false;
	
		adjustSparkleTailToRecord ();	
	}
	
	/// <summary>
	/// Wraps around: with 3 files, set 2 goes to 0.
	/// </summary>
	public void nextSet (int i) {
		if (isLoading) {
			return;
		}
		
		currentSet ++;
		if (currentSet > availableSparkleRecords().Length - 1) {
			currentSet = 0;
		}
		
		viewGallery (0);
	}
	
	/// <summary>
	/// Wraps around: with 3 files, set 0 goes to 2.
	/// </summary>
	public void previousSet (int i) {
		if (isLoading) {
			return;
		}
		
		currentSet --;
		if (currentSet < 0) {
			currentSet = availableSparkleRecords().Length - 1;
		}
		
		viewGallery (0);
	}
	
	/// <summary>
	/// Rescans the directory on every call and sorts by local creation time, so adding a file can
	/// shift which file an index points at.
	/// </summary>
	public static FileInfo[] availableSparkleRecords () {
		DirectoryInfo dir = new DirectoryInfo(SparkleGame.saveGameManager.GetGalleryGameDirectory());
		return dir.GetFiles("*.rec").OrderBy(p => p.CreationTime).ToArray(); 
	}
	
	public void resetApp (int i) {
		// Clearing isVisible stops Update from reading input while the reset scene loads.
		isVisible = false;
		StartCoroutine (qutting());
	}
	
	IEnumerator qutting () {
		// Starts a black fade, then after one second loads the reset scene.
		StartCoroutine (screenFader.instance.blinkScreen (Color.black, 1f, 3.6f));
		yield return new WaitForSeconds (1f);
		Application.LoadLevel ("00_gameReset");
	}
	
	public void enterViewMode (int i) {
		viewMode = true;
	}
	
	/// <summary>
	/// Outside view mode this quits the gallery; inside it, it only brings the panel back.
	/// </summary>
	public void exitViewMode () {
		if (!viewMode) {
			resetApp (0);
			return;
		}
		
		viewMode = false;
		
		if (SparkleSettingsManager.instance.currentSettings.useController) {
			UICamera.currentScheme = UICamera.ControlScheme.Controller;
			// Puts controller focus back on the button that enters view mode.
			UICamera.selectedObject = GameObject.Find("Button - viewMode_n");
		}
	}
}
