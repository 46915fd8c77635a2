/*
 * Shows a five-page how-to popup on first play and closes it otherwise. Opening shows the first
 * page and fills the page texts from an XML file in the current language, and NextButton steps
 * through the pages until the last one closes the popup.
 */
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

public class PlayHowToPopup : Popup
{
    private const int MAX_PAGE = 5;

    [SerializeField]
    private GameObject[] pages;
    [SerializeField]
    private Text[] texts;

    private int _curPage;

    private void Start()
    {
        if (!HowToObject.HaveSeen)
        {
            Open();
        }
        else
        {
            Close();
        }
    }

    protected override void OnOpend()
    {
        pages[0].SetActive(true);
        TextLoad();
    }

    public void NextButton()
    {
        pages[_curPage].SetActive(false);
        // Advances and checks in one step; pressing on the fifth page (index 4) closes the popup
        // instead of showing a sixth.
        if (++_curPage >= MAX_PAGE)
        {
            Close();
        }
        else
        {
            pages[_curPage].SetActive(true);
        }
    }

    /// <summary>
    /// 나머지 페이지 텍스트 불러오기
    /// </summary>
    private void TextLoad()
    {
        XmlDocument xml = XmlLoader.Read("Xml/HowTo");
        // Korean is the default; the English and Jpan settings choose their own child node of each
        // entry.
        string language = "./kor";

        if (SettingMgr.Language == (int)PictureInformation.Language.English)
            language = "./eng";
        else if (SettingMgr.Language == (int)PictureInformation.Language.Jpan)
            language = "./jap";

        XmlNodeList list = xml.DocumentElement.SelectSingleNode("./Play").ChildNodes;

        // Each child of the Play node fills the text at the same index, so texts needs at least as
        // many entries as there are child nodes.
        for (int i = 0; i < list.Count; ++i)
        {
            texts[i].text = list[i].SelectSingleNode(language).InnerText;
        }
    }
}
