/*
 * Opens store pages: RateUs shows this app's page from the identifier cached in Awake, and
 * FreeGamesBtn searches by a publisher name picked from the identifier's prefix. Both methods log
 * their value only in debug builds.
 */
using UnityEngine;

public class URLButton : MonoBehaviour
{
    void Awake()
    {
        bundle = Application.identifier;
    }

    private string bundle;
    private string companyName;


    void SetCompanyName()
    {
        // Every case label is 15 characters long, so only the first 15 characters are compared,
        // and an identifier shorter than that never matches; with no match companyName keeps its
        // earlier value, null at first.
        switch (bundle.Length >= 15 ? bundle.Substring(0, 15) : bundle)
        {
            case "com.gamemaveric":
                companyName = "Sample+Publisher+One";
                break;
            case "com.wildanimals":
                companyName = "Sample+Publisher+Two";
                break;
            case "com.blockygames":
                companyName = "Sample+Publisher+Three";
                break;
            case "com.games3dhere":
                companyName = "Sample+Publisher+Four";
                break;
            case "com.jackpotgame":
                companyName = "Sample+Publisher+Five";
                break;
        }
    }
    public void FreeGamesBtn()
    {
        SetCompanyName();
        if (Debug.isDebugBuild)
        {
            Debug.Log(companyName);
        }
        Application.OpenURL("market://search?q=pub:" + companyName);
    }
    public void RateUs()
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log(bundle);
        }
        Application.OpenURL("market://details?id=" + bundle);
    }

}
