using Nuro.VRWeb.Utils;
using UnityEngine;

namespace Nuro.VRWeb.Core.Rig;

/// <summary>The user's rig and the avatar it wears.</summary>
public class UserRig : MonoBehaviour
{
    private GameObject m_Avatar;

    public static UserRig Instance { get; private set; }

    private void Awake() => Instance = this;

    /// <summary>RigScene is loaded anew with each world: the chosen avatar is put on again.</summary>
    private void Start()
    {
        if (AvatarSettings.global != null)
        {
            LoadAvatar();
        }
    }

    /// <summary>Puts on AvatarSettings.global: the built-in one (no link) from Resources, else the prefab of that name from the asset bundle file at the link.</summary>
    public void LoadAvatar()
    {
        AvatarSettings avatar = AvatarSettings.global;
        GameObject prefab = avatar.PrivateAvatarUri == ""
            ? Resources.Load<GameObject>(avatar.PrivateAvatarPrefabName)
            : AssetBundle.LoadFromFile(avatar.PrivateAvatarUri)?.LoadAsset<GameObject>(avatar.PrivateAvatarPrefabName);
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
