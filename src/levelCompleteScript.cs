using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class levelCompleteScript : MonoBehaviour
{
    public GameObject SaveLevelData;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(GoHome());
    }
    
    /// <summary>
    /// Submits the default rating, then waits one second before returning to the menu. The Home
    /// button does the same without waiting, so one completion can submit twice.
    /// </summary>
    IEnumerator GoHome()
    {
        SaveLevelData.GetComponent<SaveLevelController>().SubmitRating(1, string.Empty, string.Empty, 0, 0, 0d);
        yield return new WaitForSeconds(1.0f);
        SceneManager.LoadScene("MainMenu");
    }

    public void OnHomeButton()
    {
        SaveLevelData.GetComponent<SaveLevelController>().SubmitRating(1, string.Empty, string.Empty, 0, 0, 0d);
        SceneManager.LoadScene("MainMenu");
    }

    public void OnRetryButton()
    {
        // Reloads the Play scene without submitting a rating.
        SceneManager.LoadScene("Play");
    }
}
