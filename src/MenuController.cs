/*
 * Picks which menu panel is visible when the scene starts. The first start in a run shows the main
 * menu. Later starts reopen the levels panel if PlayerData still holds a last level page.
 */
using UnityEngine;

public class MenuController : MonoBehaviour
{
    [SerializeField]
    private GameObject MainMenu;
    [SerializeField]
    private GameObject Levels;
    /// <summary>
    /// Static, so it keeps its value across scene reloads and resets only when the process starts
    /// again.
    /// </summary>
    private static bool firstTimeOnly = true;

    // Use this for initialization
    void Start()
    {
		if (firstTimeOnly) {
			OnMainMenu();
			firstTimeOnly = false;
		} else {
			DisplayMenu();
		}
    }

    void OnEnable(){
    }

    void OnDisable(){
    }


    private void DisplayMenu()
    {
        
        // Both null and empty mean no level page was recorded.
        if (PlayerData.GetInstance().LastLevelPage == string.Empty || PlayerData.GetInstance().LastLevelPage == null)
        {
            OnMainMenu();
        }
        else {
            OnLevelsButtonClicked();
        }

    }



    // Update is called once per frame
    void Update()
    {

    }

    public void OnLevelsButtonClicked()
    {
        Levels.SetActive(true);
        MainMenu.SetActive(false);
    }

   

    public void OnMainMenu()
    {
        MainMenu.SetActive(true);
        Levels.SetActive(false);


    }

	public void getFriends(){

	}

}
