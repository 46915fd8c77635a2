using UnityEngine;

/// <summary>
/// Shows or hides a full-screen object that catches every tap.
/// </summary>
public class BlockRayCastMgr : MonoSingleton<BlockRayCastMgr>
{
    [SerializeField] private GameObject blockObject;

    public bool IsBlocking => blockObject.activeSelf;

    private void Awake()
    {
        InstanceCheck();
    }

    public void OnOffBlockObject(bool on)
    {
        blockObject.SetActive(on);
    }
}
