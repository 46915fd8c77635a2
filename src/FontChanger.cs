/*
 * When the language setting equals the Jpan entry, replaces the attached Text's font with the
 * built-in Arial once at Start; otherwise the font is left as it is.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class FontChanger : MonoBehaviour
{
    private void Start()
    {
        if (SettingMgr.Language == (int)PictureInformation.Language.Jpan)
        {
            GetComponent<Text>().font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
        }
    }
}
