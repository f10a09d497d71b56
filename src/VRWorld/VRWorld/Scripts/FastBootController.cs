/*
 * Runs the boot sequence, which waits until the command-line parser is registered, RigScene is
 * loaded and the screen fader exists, then fades in and picks a destination. The URL from the
 * -vrml argument, or a built-in default, becomes the launch URI and the scene is entered. If that
 * URL equals the link persisted under failedVRML, the SettingsRoom scene is loaded instead. If no
 * global user settings exist yet, a placeholder user with a fresh GUID is created first, so there
 * is a global user to hold the launch URI.
 */
using System.Collections;
using Nuro.Utils;
using Nuro.VRWeb.Core.Rig;
using Nuro.VRWeb.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using VRWeb.Core.HopperRoot;
using VRWeb.Core.Scene;
using Nuro.VRWeb.Portal;
using WorldBuilder.Hopper;
using System.Collections.Generic;

namespace Nuro.VRWeb.Player
{
    public class FastBootController : MonoBehaviour
    {
        private CommandlineParser m_CommandlineParser;

        #region MonoBehaviour Functions

        private IEnumerator Start()
        {
            // Start is a coroutine, so these waits span frames, and all three must be met before
            // any settings are read.
            yield return new WaitUntil(() => HopperRoot.Get<CommandlineParser>() != null);

            Scene rigScene = SceneManager.GetSceneByName("RigScene");
            yield return new WaitUntil(() => rigScene.isLoaded);

            Debug.Log("Portal Hopper Ver. " + Application.version);

            yield return new WaitUntil(() => ScreenFader.Instance != null);
            ScreenFader.Instance.FadeFromBlack(1f);

            m_CommandlineParser = HopperRoot.Get<CommandlineParser>();

            // Look for provided vrml url
            Dictionary<string, string> parameters = m_CommandlineParser.Parameters;
            string vrmlUrlCommandLineArg = m_CommandlineParser.GetArg(parameters, "-vrml");
            vrmlUrlCommandLineArg = vrmlUrlCommandLineArg ?? "http://experimental.example/index.vrml";

            // the hopper manages user profiles and avatars
            if (UserSettings.global == null)
            {
                UserSettings.global = new UserSettings()
                {
                    UUID = System.Guid.NewGuid().ToString("B"),
                    FirstName = "Portal",
                    Lastname = "Hopper",
                    Handle = "PortalHopper",
                    InitialLaunchUri = ""
                };
            }

            string failedLink = UserSettings.global.PersistentParams.GetParamAsString("failedVRML", "");

            // If a valid initial launch link is given
            if (vrmlUrlCommandLineArg != null && vrmlUrlCommandLineArg != failedLink)
            {
                UserSettings.global.InitialLaunchUri = vrmlUrlCommandLineArg;
                HopperRoot.Get<SceneHandler>().EnterScene();
            }
            else
                SceneManager.LoadScene("SettingsRoom");
        }

        #endregion MonoBehaviour Functions
    }
}
