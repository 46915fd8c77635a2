/*
 * Shows the completion how-to text once, on the first arrival from play; in every other case the
 * popup starts closed.
 */
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

public class CompleteHowToPopup : Popup
{
    [SerializeField]
    private Text text                       = null;

	private void Start()
	{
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

            // The flag is cleared here, so coming back to this scene later, not from play, keeps
            // the popup closed.
            CompleteButtonController.PREV_SCEEN_IS_PLAY = false;
        }
        else
        {
            Close();
        }
	}

    public void XButton()
    {
        HowToObject.HaveSeen = true;

        Close();
    }

    private void TextLoad()
    {
        XmlDocument xmlDoc = XmlLoader.Read("Xml/HowTo");

        string path = "./kor";
        if (SettingMgr.Language == (int)SettingMgr.LanguageEnum.ENGLISH)
        {
            path = "./eng";
        }
        else if (SettingMgr.Language == (int)SettingMgr.LanguageEnum.JAPAN)
        {
            path = "./jap";
        }

        // Reads the language child of <Complete>'s first child; Korean is used for any other
        // language setting.
        XmlNode node
            = xmlDoc.DocumentElement.SelectSingleNode("./Complete").FirstChild
            .SelectSingleNode(path);
        text.text = node.InnerText;
    }
}
