/*
 * Shows a world-map level button as locked or unlocked. On enable it registers with the game
 * manager, then sets the button's sprite, colour, collider and key navigation by whether
 * levelToCheckID is in the unlocked levels list.
 */
using UnityEngine;
using SparkleGame;

public class updateWorldLevelButtonIcon : MonoBehaviour {

	public int levelToCheckID = 0;
	public string lockedSpriteName = string.Empty;
	public Color lockedSpriteColor = Color.white;
	public string unlockedSpriteName = string.Empty;
	public Color unlockedSpriteColor = Color.white;
	public string cleanedSpriteName = string.Empty;
	public Color cleanedSpriteColor = Color.white;
	private UISprite sprite;
	public Collider optionalCollider;
	public UIButton uib;
	public UIKeyNavigation ukn;

	void OnEnable(){
		sprite = gameObject.GetComponent<UISprite>();
		// Without a UISprite the component removes itself and never registers.
		if(!sprite){
			Destroy(this);
			return;
		}

		// Registration lets the game manager refresh this icon later, as the forced unlock does
		// when it walks uwlbi.
		SparkleGameManager.instance.registerUWLBI(this);
		updateWorldLevelIcon();
	}

	public void updateWorldLevelIcon(){
		bool _unlocked = false;
		foreach(int level in SparkleGameManager.instance.currentGameBlock.unlockedLevels){
			if(level == levelToCheckID){
				_unlocked = true;
				break;
			}
		}

		if(_unlocked){
			uib.normalSprite = unlockedSpriteName;
			sprite.spriteName = unlockedSpriteName;
			uib.defaultColor = unlockedSpriteColor;
			sprite.color = unlockedSpriteColor;

			if(optionalCollider){
				optionalCollider.enabled = true;
			}
			if(ukn){
				ukn.enabled = true;
			}
		}else{
			uib.normalSprite = lockedSpriteName;
			sprite.spriteName = lockedSpriteName;
			uib.defaultColor = lockedSpriteColor;
			sprite.color = lockedSpriteColor;

			// Locked buttons lose their collider and key navigation, so they can't be clicked or
			// reached by controller.
			if(optionalCollider){
				optionalCollider.enabled = false;
			}
			if(ukn){
				ukn.enabled = false;
			}
		}
	}
}
