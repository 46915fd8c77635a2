/*
 * Tracks every open popup in one static list shared by all Popup instances, in opening order. Open
 * and Close toggle a contents object and push or remove the popup, then call virtual hooks that
 * subclasses override. CloseTopPopup closes the most recently opened popup that is still listed.
 */
using System.Collections.Generic;
using UnityEngine;

public class Popup : MonoBehaviour
{
    public static bool IsOpenPopUp
    {
        get
        {
            return OpenPopups.Count > 0;
        }
    }

    /// <summary>
    /// The open state is this object's active flag, so it should change only through Open and
    /// Close, or the static list stops matching it.
    /// </summary>
    [SerializeField] private GameObject popupContents;
    public bool IsOpen
    {
        get
        {
            return popupContents.activeSelf;
        }
    }

    private static List<Popup> OpenPopups = new List<Popup>();

    public static void CloseTopPopup()
    {
        if (IsOpenPopUp == true)
        {
            OpenPopups[OpenPopups.Count - 1].Close();
        }
    }

    public void Open()
    {
        // The guard keeps a popup from being listed twice or firing OnOpend again when it is
        // already showing.
        if (IsOpen == true)
            return;

        popupContents.SetActive(true);

        PushPopups();
        OnOpend();
    }

    public void Close()
    {
        if (IsOpen == false)
            return;

        popupContents.SetActive(false);

        RemovePopup();
        OnClosed();
    }

    private void OnDestroy()
    {
        // Closing on destroy removes the popup from the static list, so it does not stay listed
        // after its object is gone.
        if(IsOpen == true)
        {
            Close();
        }
    }

    private void PushPopups()
    {
        OpenPopups.Add(this);
    }

    private void RemovePopup()
    {
        // Removes only the first matching entry and leaves the order of the others intact, so a
        // popup closed from the middle does not disturb which one is on top.
        for (int i = 0; i < OpenPopups.Count; ++i)
        {
            if (OpenPopups[i] == this)
            {
                OpenPopups.RemoveAt(i);
                return;
            }
        }
    }
    virtual protected void OnOpend() { }
    virtual protected void OnClosed() { }
}
