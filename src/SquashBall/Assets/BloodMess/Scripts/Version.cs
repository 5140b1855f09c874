/*
 * On the first Update, writes "V" plus the application version and " DEMO" into the text field. It
 * also keeps the string in a static field for other code.
 */
using UnityEngine;
using UnityEngine.UI;

public class Version : MonoBehaviour
{
    private bool replaced = false;

    public Text VersionText;
    public static string VersionString;
	// Update is called once per frame

	void Update ()
	{
	    if (!replaced)
	    {
            VersionString = "V" + Application.version;
            VersionString += " DEMO";
            VersionText.text = VersionString;
	        replaced = true;
	    }
	}
}
