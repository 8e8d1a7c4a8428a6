/*
 * Keeps achievement progress and unlock state in the current game block, mirrors them to the
 * platform layer, shows a fading unlock notice on standalone builds, and builds the achievements
 * menu. Both progress methods clamp at 1 and then call unlockAchivement, which acts only once per
 * achievement and shows the notice. The notice panel is found on first use and faded out by
 * Update. The menu clones one scene page per achievement and fills pages by list position, so
 * achievement ID, page order and block entry share one index.
 */
using UnityEngine;
using System.Collections.Generic;
using SparkleGame;

//this will hold our Pages in Achivements Menu
[System.Serializable]
public class uiAchivementObject {
	
	public GameObject root;
	public UIAnchor anchor;
	public UILabel title;
	public UILabel description;
	public UISprite icon;
	
}

public class SparkleCommunityManager : MonoBehaviour {
	
	public static SparkleCommunityManager instance;
	
	private uiAchivementObject firstAchivement;
	private List<uiAchivementObject> achivementObjects = new List<uiAchivementObject>();
	
	private Transform achivementsRoot;
	
	public AudioClip unlockedSFX;
	
	//notifier
	private UIPanel achivementNotificationPanel;
	private UISprite achivementIcon;
	private UILabel achivementName;
	
	private void Start () {
		instance = this;
	}
	
	/// <summary>
	/// Progress adds up: 0.75 plus 0.5 gives 1.25, which is clamped to 1 and unlocks the
	/// achievement. The platform is then sent the clamped value.
	/// </summary>
	public void updateAchivementProgress(int ID, float p){
		
		//update block copied that progress
		SparkleGameManager.instance.currentGameBlock.currentBlockAchivements[ID].progress += p;
		
		//if progress set to max 1f - unlock the achivement
		if(SparkleGameManager.instance.currentGameBlock.currentBlockAchivements[ID].progress >= 1f){
			
			//clamp progress
			SparkleGameManager.instance.currentGameBlock.currentBlockAchivements[ID].progress = 1f;
			
			//unlock the achivement
			unlockAchivement(ID);
			
		}
		
		//update platform specific achivement progress
		Platform.Current.UnlockAchievement((AchievementID)ID, SparkleGameManager.instance.currentGameBlock.currentBlockAchivements[ID].progress);
		
	}
	
	/// <summary>
	/// Unlike updateAchivementProgress, this overwrites the stored progress instead of adding to
	/// it.
	/// </summary>
	public void setAchivementProgress(int ID, float p){
		
		//update block copied that progress
		SparkleGameManager.instance.currentGameBlock.currentBlockAchivements[ID].progress = p;
		
		//if progress set to max 1f - unlock the achivement
		if(SparkleGameManager.instance.currentGameBlock.currentBlockAchivements[ID].progress >= 1f){
			
			//clamp progress
			SparkleGameManager.instance.currentGameBlock.currentBlockAchivements[ID].progress = 1f;
			
			//unlock the achivement
			unlockAchivement(ID);
			
		}
		
		//update platform specific achivement progress
		Platform.Current.UnlockAchievement((AchievementID)ID, p);
		
	}	
	
	/// <summary>
	/// The unlocked flag makes this act once: later calls for the same ID show no notice and make
	/// no platform call from here.
	/// </summary>
	public void unlockAchivement(int ID){
		
		//we have something to update only if not unlocked
		if(!SparkleGameManager.instance.currentGameBlock.currentBlockAchivements[ID].unlocked ){
		
			//unlock the achivement in block
			SparkleGameManager.instance.currentGameBlock.currentBlockAchivements[ID].unlocked = true;
			
			//display notification
			displayNotification(ID);
			
			//unlock on platform
			Platform.Current.UnlockAchievement((AchievementID)ID, 1f);
			
		}

		
	}
	
	public void displayNotification(int ID){
		
		// On any other platform the method returns before anything is shown. The caller has
		// already updated the block state.
		if (!Platform.Current.IsPlatform(GamePlatform.Standalone)) {
			return;
		}

        Debug.Log("displayNotification " + ID);
		
		// The panel and its two widgets are looked up once and cached. A destroyed panel tests
		// false, so the lookup runs again.
		if(!achivementNotificationPanel){
			achivementNotificationPanel = GameObject.Find("Achivement_Notification").GetComponent<UIPanel>();
			achivementIcon = achivementNotificationPanel.transform.Find("Anchor/achivementIco").GetComponent<UISprite>();
			achivementName = achivementNotificationPanel.transform.Find("Anchor/achivementName").GetComponent<UILabel>();
		}
		
		// An empty icon name falls back to the "noicon" sprite.
		if(SparkleData.instance.data.achivements[ID].icoResource!=string.Empty){
			achivementIcon.spriteName =  SparkleData.instance.data.achivements[ID].icoResource;
		}
		else{
			achivementIcon.spriteName = "noicon";
		}
		
		achivementName.text = SparkleData.instance.data.achivements[ID].info.Name.value[0];
		
		if(unlockedSFX){
			soundPlayer.instance.playSound(unlockedSFX, soundPlayer.instance.defaultSettings, Vector3.zero);
		}
		
		// Full alpha starts the fade that Update runs down.
		achivementNotificationPanel.alpha = 1f;
	
	}
	
	//helpers
	void Update () {
		if(achivementNotificationPanel && achivementNotificationPanel.alpha>0f){
			// The alpha drops 0.3 per second, so a notice fades out in about 3.3 seconds.
			achivementNotificationPanel.alpha -=Time.deltaTime*0.3f;
		}
	}
	
	//draw achivements method
	public void initializeAchivementsMenu(){
		
        if (Debugger.AllowDebug) {
            Debug.Log("Initializing achivements panel.");
        }

		//preinit stuff
		achivementsRoot = GameObject.Find("Achivements_scrollView").transform;
		
		//add first object to list
		firstAchivement = new uiAchivementObject();
		// The scene page is used in place as the first entry and is the template for the clones.
		GameObject _firstPage = GameObject.Find("Window_achivement");
		firstAchivement.root = _firstPage;
		firstAchivement.anchor = _firstPage.GetComponentInChildren<UIAnchor>();
		firstAchivement.title = _firstPage.transform.Find("Achivement_label").GetComponent<UILabel>();
		firstAchivement.description = _firstPage.transform.Find("Achivement_description").GetComponent<UILabel>();
		firstAchivement.icon = _firstPage.transform.Find("achivementSprite").GetComponent<UISprite>();
		achivementObjects.Add(firstAchivement);
		
		//and the rest
		int _totalAchivements = SparkleData.instance.data.achivements.Count;
		float shiftY=-150;
		// There are count minus one clones, each 150 lower than the last. With 4 achievements,
		// clones sit at -150, -300 and -450 local y from the template.
		for(int i=0;i<_totalAchivements-1;i++){

			GameObject _newPage = Instantiate(firstAchivement.root,
				firstAchivement.root.transform.position, firstAchivement.root.transform.rotation) as GameObject;
			uiAchivementObject _ach = new uiAchivementObject();
			_ach.root = _newPage;
			_ach.anchor = _newPage.GetComponentInChildren<UIAnchor>();
			_ach.title = _newPage.transform.Find("Achivement_label").GetComponent<UILabel>();
			_ach.description = _newPage.transform.Find("Achivement_description").GetComponent<UILabel>();
			_ach.icon = _newPage.transform.Find("achivementSprite").GetComponent<UISprite>();
				//adjust the position
			_newPage.transform.parent = achivementsRoot;
			// Setting the parent keeps world scale, so local scale is reset to one under the
			// scroll view.
			_newPage.transform.localScale = Vector3.one;
			_newPage.transform.localPosition = firstAchivement.root.transform.localPosition + new Vector3(0, shiftY, 0);
				//add it to list
			achivementObjects.Add(_ach);
				//shift next anchor by that
			shiftY = shiftY-150;			
		}

		//loop copied achivements and update text+icon
		foreach(achivement _a in SparkleGameManager.instance.currentGameBlock.currentBlockAchivements){
			
			// The page is found by the achievement's position in the block list. That list must
			// not be longer than the data list the pages were made from.
			uiAchivementObject _pageElement = achivementObjects[
				SparkleGameManager.instance.currentGameBlock.currentBlockAchivements.IndexOf(_a)
			];
			
			_pageElement.title.text = _a.info.Name.value[0];
			_pageElement.description.text = _a.info.Description.value[0];
			
			//only for achivment unlocked -- icon and color
			if(_a.unlocked){
				// Unlocked entries get white text and their own icon at full opacity. Locked ones
				// get gray text and a half-transparent "noicon".
				_pageElement.title.color = Color.white;
				_pageElement.description.color = Color.white;
				
				if(_a.icoResource!=string.Empty){
					_pageElement.icon.spriteName = _a.icoResource;
				}
				else{
					_pageElement.icon.spriteName = "noicon";
				}
				
				_pageElement.icon.color = new Color(1,1,1,1);
				
			}
			else{
				_pageElement.title.color = Color.gray;
				_pageElement.description.color = Color.gray;
				_pageElement.icon.spriteName = "noicon";
				_pageElement.icon.color = new Color(1, 1, 1, 0.5f);
			}
			
		}
		
	}
	
}
