/*
 * Plays the "Button" clip at half volume whenever the object is clicked. It uses the menu or game
 * sound manager depending on which scene is loaded, and stays silent in any other scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonSound : MonoBehaviour, IPointerClickHandler
{
	public void OnPointerClick(PointerEventData eventData)
	{
		if(Application.loadedLevelName == "MenuScene")
		{
			AudioClip menuBtnSound = MenuData.GetInstance().SoundManager.GetAudioClipByName("Button");
			MenuData.GetInstance().SoundManager.PlaySound(menuBtnSound,0.5f);
		}
		
		if(Application.loadedLevelName == "GameScene")
		{
			AudioClip btnClickSound = GameData.GetInstance().SoundManager.GetAudioClipByName("Button");
			GameData.GetInstance().SoundManager.PlaySound(btnClickSound,0.5f);
		}		
	}
}
