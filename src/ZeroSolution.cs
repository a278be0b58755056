/*
 * Shows ZeroSolutionPanel when EventManager raises OnZeroSolution, subscribing only while enabled;
 * the panel starts hidden.
 */
using UnityEngine;

public class ZeroSolution : MonoBehaviour
{
    public GameObject ZeroSolutionPanel;

    private void OnEnable()
    {
        EventManager.GetInstance().OnZeroSolution += ShowPanel;
    }

    private void OnDisable()
    {
        EventManager.GetInstance().OnZeroSolution -= ShowPanel;
    }

    // Start is called before the first frame update
    void Start()
    {
        ZeroSolutionPanel.SetActive(false);    
    }

    private void ShowPanel()
    {
        ZeroSolutionPanel.SetActive(true);
    }
}
