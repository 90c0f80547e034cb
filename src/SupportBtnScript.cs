/*
 * Opens the Android e-mail composer with a localized subject and an HTML body read from the
 * emailSupportHTML text resource.
 */
using UnityEngine;

public class SupportBtnScript : MonoBehaviour {

    private static string _emailHTML  = string.Empty;

    private static string emailHTML 
    {
        get
        {
            // Empty means not loaded yet, so the resource is read once and then cached in the
            // static field.
            if ( _emailHTML == string.Empty )
            {
                _emailHTML = ( (TextAsset) Resources.Load( "emailSupportHTML", typeof(TextAsset) ) ).text;
            }
            return _emailHTML;
        }
    }

    void OnClick( ) 
    {
        Localization lc = Localization.instance;
        EtceteraAndroid.showEmailComposer( "support@game-studio.example", lc.Get("#EmailSupportTitle"), emailHTML, true );
    }
}
