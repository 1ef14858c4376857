/*
 * Shows this button only once the local clock reaches a fixed cutoff, checked by year, then month,
 * then day, and hides it otherwise. Its public method opens a fixed web page with
 * Application.OpenURL.
 */
using UnityEngine;

public class __SteamButton : MonoBehaviour
{

    // on start
    //-------------------------
    void Start ()
    {

        if (System.DateTime.Now.Year >= 2016)
        {

            // A later year passes at once; in the cutoff year, a later month passes, and the
            // cutoff month needs the day to be reached.
            if (System.DateTime.Now.Year > 2016 || System.DateTime.Now.Month > 8 || (System.DateTime.Now.Month == 8 && System.DateTime.Now.Day >= 26))
            {

                gameObject.SetActive(true);

            }
            else
            {

                gameObject.SetActive(false);

            }

        }
        else
        {

            gameObject.SetActive(false);

        }

    }
    //-------------------------

    //------------------------
    public void OpenSteamGreenlightPage ()
    {

        Application.OpenURL("http://steamcommunity.com/sharedfiles/filedetails/?id=748201804");

    }
    //------------------------
}
