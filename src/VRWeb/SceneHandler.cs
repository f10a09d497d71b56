using Nuro.VRWeb.Portal;
using Nuro.VRWeb.Utils;
using UnityEngine.SceneManagement;

namespace VRWeb.Core.Scene;

/// <summary>Enters worlds, and loads the rig's scene beside each scene that replaces the others.</summary>
public class SceneHandler : HopperManagerMonoBehaviour<SceneHandler>
{
    private void Awake()
    {
        RegisterManager();
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (mode == LoadSceneMode.Single)
            {
                SceneManager.LoadScene("RigScene", LoadSceneMode.Additive);
            }
        };
    }

    public void EnterScene() => StartCoroutine(HopperRoot.HopperRoot.Get<PortalManager>().GetAndUseVRMLFromHost(UserSettings.global.InitialLaunchUri));

    /// <summary>True for a bare scene name: no scheme, no .vrml file.</summary>
    public static bool IsLocalScene(string location) => !location.Contains("://") && !location.EndsWith(".vrml");
}
