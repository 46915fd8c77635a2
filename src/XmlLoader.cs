using System.Xml;
using UnityEngine;

public static class XmlLoader
{
    /// <summary>
    /// Parses the TextAsset at this Resources path (no extension).
    /// </summary>
    public static XmlDocument Read(string path)
    {
        TextAsset textAsset = Resources.Load<TextAsset>(path);
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.LoadXml(textAsset.text);
        return xmlDocument;
    }
}
