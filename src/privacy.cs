/*
 * Shows a privacy-policy panel at start until the player agrees, saving that choice in
 * PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class privacy : MonoBehaviour
{
    public GameObject priv_Policy;
    // Start is called before the first frame update
    void Start()
    {
        // An unset key reads as 1, so the first launch shows the panel; any other stored value
        // hides it.
        if(PlayerPrefs.GetInt("Policy", 1) == 1)
        {
            priv_Policy.SetActive(true);
        }
        else
        {
            priv_Policy.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void link()
    {
        Application.OpenURL("http://studio-site.example/privacy-policy/");
    }

    public void Agree()
    {
        // Storing 2 makes later launches skip the panel.
        PlayerPrefs.SetInt("Policy", 2);
        priv_Policy.SetActive(false);
    }

    public void Exit()
    {
        Application.Quit();
    }
}
