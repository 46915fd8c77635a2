using System.Xml;
using UnityEngine;
using UnityEngine.UI;

public class CompleteHowToPopup : Popup
{
    [SerializeField]
    private Text text                       = null;

	private void Start()
	{
        // The guide only opens straight after play and only until it has been dismissed once; the
        // flag is then cleared so it won't show again.
        if (CompleteButtonController.PREV_SCEEN_IS_PLAY)
        {
            if (HowToObject.HaveSeen == false)
            {
                TextLoad();

                Open();
            }
            else
            {
                Close();
            }

            CompleteButtonController.PREV_SCEEN_IS_PLAY = false;
        }
        else
        {
            Close();
        }
	}

    public void XButton()
    {
        // The guide is marked as seen only through the X button.
        HowToObject.HaveSeen = true;

        Close();
    }

    private void TextLoad()
    {
        XmlDocument xmlDoc = XmlLoader.Read("Xml/HowTo");

        // Language 1 is English and 2 is Japanese; any other value uses Korean.
        string path = "./kor";
        if (SettingMgr.Language == 1)
        {
            path = "./eng";
        }
        else if (SettingMgr.Language == 2)
        {
            path = "./jap";
        }

        XmlNode node
            = xmlDoc.DocumentElement.SelectSingleNode("./Complete").FirstChild
            .SelectSingleNode(path);
        text.text = node.InnerText;
    }
}
