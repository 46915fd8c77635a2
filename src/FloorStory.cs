/*
 * Story panel for the current floor. The first Open loads the intro XML if the floor is not
 * complete, or the ending XML if it is. It fills parentText with one Text per entry in the
 * player's language. Later Opens only show the panel, so the first choice stays until this
 * component is recreated.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml;

public class FloorStory : MonoBehaviour
{
    private const string INTRO_XML_PATH = "Xml/FloorIntro";
    private const string ENDING_XML_PATH = "Xml/FloorEnding";

    [SerializeField]
    private GameObject panel;
    [SerializeField]
    private RectTransform parentText;
    [SerializeField]
    private Text pf_Text;
    [SerializeField]
    private Color happyTextColor = Color.black;

    private bool loadTexts;

    /// <summary>
    /// Expects the root's child at the current floor index to hold kor, eng or jap nodes. Each
    /// entry under the chosen node becomes one Text, with '/' marking line breaks.
    /// </summary>
    private void SetIntroTexts(bool loadIntro)
    {
        loadTexts = true;
        ClearChilds();

        XmlDocument xmlDocument = XmlLoader.Read(loadIntro ? INTRO_XML_PATH : ENDING_XML_PATH);

        // Korean is used for any language other than English or Japanese.
        string nodeHeader = "./kor";

        if (SettingMgr.Language == (int)SettingMgr.LanguageEnum.ENGLISH)
        {
            nodeHeader = "./eng";
        }
        else if (SettingMgr.Language == (int)SettingMgr.LanguageEnum.JAPAN)
        {
            nodeHeader = "./jap";
        }

        XmlNodeList texts = xmlDocument.DocumentElement.ChildNodes[PictureInfoMgr.Instance.Floor].SelectSingleNode(nodeHeader).ChildNodes;

        for (int i = 0; i < texts.Count; ++i)
        {
            string[] lines = texts[i].InnerText.Split('/');

            Text newText = Instantiate(pf_Text, parentText, false);
            // The height scales with the number of lines. For example, 'a/b/c' with a prefab
            // height of 40 gives 120 and three lines of text.
            newText.rectTransform.sizeDelta = new Vector2(newText.rectTransform.sizeDelta.x, lines.Length * newText.rectTransform.sizeDelta.y);

            newText.text = string.Join("\n", lines);

            // Entries whose first attribute equals "1" get happyTextColor, and all others keep the
            // prefab color. Every entry needs at least one attribute.
            if (texts[i].Attributes[0].Value == "1")
            {
                newText.color = happyTextColor;
            }
        }
    }

    private void ClearChilds()
    {
        // Also catches a Text on parentText itself, because GetComponentsInChildren includes the
        // object it is called on.
        Text[] childTexts = parentText.GetComponentsInChildren<Text>();

        if (childTexts != null)
        {
            for (int i = 0; i < childTexts.Length; ++i)
            {
                Destroy(childTexts[i].gameObject);
            }
        }
    }

    public void Open()
    {
        panel.SetActive(true);

        if (!loadTexts)
        {
            SetIntroTexts(!(PictureInfoMgr.Instance.GetFloorCompleted(PictureInfoMgr.Instance.Floor)));
        }
    }

    public void Close()
    {
        panel.SetActive(false);
    }
}
