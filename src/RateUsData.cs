/*
 * Asset created from the RateUsManager asset menu that stores the iOS app id, Android bundle id
 * and email text, each exposed through a read-only getter.
 */
using UnityEngine;

[CreateAssetMenu (fileName ="RateUsData", menuName ="RateUsManager/RateUsData")]
public class RateUsData : ScriptableObject {

	//ID  IOS
	[SerializeField]  string iD_iOS ;
	// BundleID
	[SerializeField] 	string Bundle_ID_Android ;
	//EmailMessage
	[SerializeField]  string E_Mail ;

    public string Get_iD_iOS()
    {
        return iD_iOS;
    }

    public string Get_Bundle_ID_Android()
    {
        return Bundle_ID_Android;
    }

    public string Get_E_Mail()
    {
        return E_Mail;
    }

}
