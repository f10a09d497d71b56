using Nuro.VRWeb.Utils;
using UnityEngine;

namespace Nuro.VRWeb.Core.Rig;

public class UserRig : MonoBehaviour
{
    public Transform HeadTransform;
    public Transform LeftHand;
    public Transform RightHand;

    private GameObject m_Avatar;

    public static UserRig Instance { get; private set; }
    public ViewModeSwitcher ViewModeSwitcher => GetComponent<ViewModeSwitcher>();
    public RigPositioner RigPositioner => GetComponent<RigPositioner>();

    /// <summary>
    /// The last rig to wake becomes Instance.
    /// </summary>
    private void Awake() => Instance = this;

    /// <summary>RigScene is loaded anew with each world: the chosen avatar is put on again.</summary>
    private void Start()
    {
        if (AvatarSettings.global != null)
        {
            LoadAvatar();
        }
    }

    /// <summary>Puts on AvatarSettings.global: the built-in one (no link) from Resources, else the prefab of that name from the bundle file at the link.</summary>
    public void LoadAvatar()
    {
        AvatarSettings avatar = AvatarSettings.global;
        AssetBundle bundle = avatar.PrivateAvatarUri == "" ? null : AssetBundle.LoadFromFile(avatar.PrivateAvatarUri);
        GameObject prefab = avatar.PrivateAvatarUri == ""
            ? Resources.Load<GameObject>(avatar.PrivateAvatarPrefabName)
            : bundle?.LoadAsset<GameObject>(avatar.PrivateAvatarPrefabName);
        // Unloading keeps the prefab but frees the bundle, so the same file can be loaded again
        // for the next world.
        bundle?.Unload(false);
        // On failure the current avatar stays on.
        if (prefab == null)
        {
            Debug.LogError("Failed to load avatar " + avatar.PrivateAvatarPrefabName + " from " + avatar.PrivateAvatarUri);
            return;
        }
        if (m_Avatar != null)
        {
            Destroy(m_Avatar);
        }
        m_Avatar = Instantiate(prefab, transform);
    }
}
