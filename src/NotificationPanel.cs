/*
 * Shows the given text. Yes opens the stored URL through the game manager, then closes the panel
 * unless type is 2 (advertisement). No always closes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationPanel : MonoBehaviour {

    [SerializeField] int type;     //0 = normal panel -> (yes | no)
                                   //1 = Kick panel -> Confirm
                                   //2 = Advertisement
    string url;                                                //for advertisement
    [SerializeField] Text contentText;
    
    public void _Init(string content, string url)
    {
        contentText.text = content;
        this.url = url;
    }

    public void _YesButton_Click()
    {
        GameManager.instance.OpenUrl(url);
        if (type != 2) Destroy(gameObject);
    }

    public void _NoButton_Click()
    {
        Destroy(gameObject);
    }
}
