using System.Collections;
using System.IO;
using Nuro.Utils;
using Nuro.VRWeb.Tracking;
using Nuro.VRWeb.Utils;
using Nuro.VrWeb.Utils;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using VRWeb.Core;

namespace Nuro.VRWeb.Portal;

public class PortalManager : HopperManagerMonoBehaviour<PortalManager>
{
    private void Awake() => RegisterManager();

    /// <summary>
    /// Fetches a VRML file and loads the world scene of its name (.../Bratalin.vrml holds Bratalin), recording the visit.
    /// A link that fails is remembered as "failedVRML", and the settings room opens.
    /// </summary>
    public IEnumerator GetAndUseVRMLFromHost(string url)
    {
        UnityWebRequest request = UnityWebRequest.Get(url);
        yield return request.SendWebRequest();

        UserPreferences persistentParams = UserSettings.global.PersistentParams;
        if (request.result != UnityWebRequest.Result.Success || !request.downloadHandler.text.StartsWith("#VRML"))
        {
            Debug.LogError("Failed to get VRML from " + url + ": " + (request.error ?? "no VRML header"));
            persistentParams.SetParam("failedVRML", url);
            SceneManager.LoadScene("SettingsRoom");
            yield break;
        }

        UserSettings.global.CurrentUri = url;
        TrackHistory.Track(url, UserSettings.global.UUID);
        if (persistentParams.GetParamAsString("failedVRML", "") == url)
        {
            persistentParams.SetParam("failedVRML", "");
        }
        SceneManager.LoadScene(Path.GetFileNameWithoutExtension(UrlHelper.CleanUrl(url)));
    }
}
