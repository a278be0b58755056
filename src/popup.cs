using UnityEngine;
using UnityEngine.UI;

public class popup : MonoBehaviour
{
    public GameObject PopUp;
    private LevelSample levelsample;
    // Start is called before the first frame update
    void Start()
    {
        // The popup is filled in only if it is already active when Start runs; activating it later
        // leaves its fields as they were.
        if(PopUp.activeSelf == true)
        {
            levelsample = PopUp.GetComponent<LevelSample>();
            levelsample.LevelName.text = PlayerData.GetInstance().LastLevelName;
            levelsample.Creator.text = PlayerData.GetInstance().LastLevelCreator;
            levelsample.CreateImage();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
