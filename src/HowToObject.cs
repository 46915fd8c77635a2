/*
 * First-time players see the how-to contents with a localized main text. Returning players see a
 * random localized tip typed out one character every 0.1 s. The branch depends on the HaveSeen
 * PlayerPrefs flag, and assigning any value to it stores 1.
 */
using System.Collections;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

public class HowToObject : MonoBehaviour
{
    public const string XML_PATH = "Xml/HowTo";
    private const string RANDOM_TIP_XML_PATH = "Xml/RandomTip";

    [SerializeField]
    private Text text;
    [SerializeField]
    private GameObject howToContents;

    public static bool HaveSeen
    {
        // A missing key reads as 0, so a fresh install counts as not seen.
        get { return PlayerPrefs.GetInt("HaveSeen", 0) == 1; }
        set { PlayerPrefs.SetInt("HaveSeen", 1); }
    }

    void Start()
    {
        if (HaveSeen == false)
        {
            howToContents.SetActive(true);
            TextLoad();
        }
        else
        {
            howToContents.SetActive(false);
            RandomTipTextLoad();
        }
    }

    private void TextLoad()
    {
        XmlDocument xmlDocument = XmlLoader.Read(XML_PATH);

        string nodeHeader = "./kor";

        if (SettingMgr.Language == (int)SettingMgr.LanguageEnum.ENGLISH)
        {
            nodeHeader = "./eng";
        }
        else if (SettingMgr.Language == (int)SettingMgr.LanguageEnum.JAPAN)
        {
            nodeHeader = "./jap";
        }

        // Takes the language node under the first child of Main. English and Japanese have their
        // own nodes, and Korean covers everything else.
        XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode("./Main").FirstChild.SelectSingleNode(nodeHeader);

        text.text = xmlNode.InnerText;
    }

    private void RandomTipTextLoad()
    {
        XmlDocument xmlDocument = XmlLoader.Read(RANDOM_TIP_XML_PATH);

        string nodeHeader = "./kor";

        if (SettingMgr.Language == (int)SettingMgr.LanguageEnum.ENGLISH)
        {
            nodeHeader = "./eng";
        }
        else if (SettingMgr.Language == (int)SettingMgr.LanguageEnum.JAPAN)
        {
            nodeHeader = "./jap";
        }

        XmlNodeList xmlNode = xmlDocument.DocumentElement.ChildNodes;

        // Integer Random.Range excludes the upper bound, so any tip index from 0 to Count - 1 can
        // be picked.
        int index = Random.Range(0, xmlNode.Count);

        StartCoroutine(TextAnimation(text, xmlNode[index].SelectSingleNode(nodeHeader).InnerText));
    }

    private IEnumerator TextAnimation(Text text, string str)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        WaitForSeconds wait = new WaitForSeconds(0.1f);

        int length = str.Length;

        for (int i = 0; i < length; ++i)
        {
            sb.Append(str[i]);

            // Rebuilds the whole string each step. For example, a 20-character tip takes about 2 s
            // to appear.
            text.text = sb.ToString();

            yield return wait;
        }
    }
}
