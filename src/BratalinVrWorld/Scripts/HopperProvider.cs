using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Nuro.Utils;
using Nuro.VRWeb.Core.Rig;
using Nuro.VRWeb.Portal;
using Nuro.VRWeb.Utils;

using UnityEngine;
using VRWeb.Core;
using VRWeb.Core.HopperRoot;
using VRWeb.Core.Scene;
using VRWeb.UI;
using VRWeb.UI.Elements;
using WorldBuilder.Hopper;
using Button = VRWeb.UI.Elements.Button;


/// <summary>
/// This class is used as a wrapper/interface between the hopper and the world.
/// It integrates all the used features of the hopper and implements all the functions
/// that are specified in the interface 'IHopperReference'.
/// </summary>
public class HopperProvider : HopperManagerMonoBehaviour<HopperProvider>, IHopperReference, IRig
{
    /// <summary>
    /// Registration happens in Awake, so it is done before any component's Start can look this
    /// manager up.
    /// </summary>
    private void Awake()
    {
        RegisterManager();
    }

    /// <summary>
    /// The provider implements IRig itself, so the rig it exposes is always this instance.
    /// </summary>
    public IRig Rig => this;

    #region Scene management

    /// <summary>
    /// Loads another location, which can be a new VRML file or another local scene.
    /// </summary>
    public void ChangeLocation(string locationPath)
    {
        // local scene
        if (SceneHandler.IsLocalScene(locationPath))
        {
            // Get base path of the current VRML file
            string basePath = UrlHelper.CleanUrl(UserSettings.global.CurrentUri);
            // Strip filename
            string fileName = Path.GetFileName(basePath);
            basePath = basePath.Substring(0, basePath.Length - fileName.Length);
            // Add new target
            locationPath = basePath + locationPath + ".vrml";
        }

        // Loading runs as a coroutine because the portal manager may not be registered yet.
        StartCoroutine(ChangeLocationCoroutine(locationPath));
    }

    private IEnumerator ChangeLocationCoroutine(string vrmlFileURL)
    {
        // This waits with no timeout, so the location never changes if no PortalManager appears.
        yield return new WaitUntil(() => HopperRoot.Get<PortalManager>() != null);
        yield return HopperRoot.Get<PortalManager>().GetAndUseVRMLFromHost(vrmlFileURL);
    }

    #endregion Scene management

    #region Rig information

    /// <summary>
    /// This and the rig getters below return Vector3.zero when the rig part is absent, which
    /// callers cannot tell apart from a real origin.
    /// </summary>
    public Vector3 GetPosition()
    {
        if (UserRig.Instance.ViewModeSwitcher == null)
        {
            return Vector3.zero;
        }
        return UserRig.Instance.ViewModeSwitcher.RigTransform.position;
    }

    public Vector3 GetForward()
    {
        if (UserRig.Instance.ViewModeSwitcher == null)
        {
            return Vector3.zero;
        }
        return UserRig.Instance.ViewModeSwitcher.RigTransform.forward;
    }

    public void SetAvatarPosition(Vector3 position, Vector3 forward)
    {
        // If no positioner is present, the call does nothing.
        UserRig.Instance.RigPositioner?.SetUserPositionAndForwardDirection(position, forward);
    }

    /// <summary>
    /// Returns MainCamera's position.
    /// </summary>
    public Vector3 GetHeadPosition()
    {
        if (UserRig.Instance.HeadTransform == null)
        {
            return Vector3.zero;
        }
        return UserRig.Instance.HeadTransform.position;
    }

    /// <summary>
    /// Returns MainCamera's eulerAngles.
    /// </summary>
    public Vector3 GetHeadRotation()
    {
        if (UserRig.Instance.HeadTransform == null)
        {
            return Vector3.zero;
        }
        // Euler angles are in degrees, each in the range 0 to 360.
        return UserRig.Instance.HeadTransform.rotation.eulerAngles;
    }

    /// <summary>
    /// Returns MainCamera's forward vector.
    /// </summary>
    public Vector3 GetGazeDirection()
    {
        if (UserRig.Instance.HeadTransform == null)
        {
            return Vector3.zero;
        }
        return UserRig.Instance.HeadTransform.forward;
    }

    /// <summary>
    /// Returns position of left hand controller.
    /// </summary>
    public Vector3 GetLeftHandPosition()
    {
        if (UserRig.Instance.LeftHand == null)
        {
            return Vector3.zero;
        }

        return UserRig.Instance.LeftHand.transform.position;
    }

    /// <summary>
    /// Returns rotation of left hand controller.
    /// </summary>
    public Vector3 GetLeftHandRotation()
    {
        if (UserRig.Instance.LeftHand == null)
        {
            return Vector3.zero;
        }
        return UserRig.Instance.LeftHand.transform.rotation.eulerAngles;
    }

    /// <summary>
    /// Returns direction of left hand controller.
    /// </summary>
    public Vector3 GetLeftHandDirection()
    {
        if (UserRig.Instance.LeftHand == null)
        {
            return Vector3.zero;
        }
        return UserRig.Instance.LeftHand.transform.forward;
    }

    /// <summary>
    /// Returns position of right hand controller.
    /// </summary>
    public Vector3 GetRightHandPosition()
    {
        if (UserRig.Instance.RightHand == null)
        {
            return Vector3.zero;
        }
        return UserRig.Instance.RightHand.transform.position;
    }

    /// <summary>
    /// Returns rotation of right hand controller.
    /// </summary>
    public Vector3 GetRightHandRotation()
    {
        if (UserRig.Instance.RightHand == null)
        {
            return Vector3.zero;
        }
        return UserRig.Instance.RightHand.transform.rotation.eulerAngles;
    }

    /// <summary>
    /// Returns direction of right hand controller.
    /// </summary>
    public Vector3 GetRightHandDirection()
    {
        if (UserRig.Instance.RightHand == null)
        {
            return Vector3.zero;
        }
        return UserRig.Instance.RightHand.transform.forward;
    }
    #endregion Rig information

    #region Popup handling

    /// <summary>
    /// Shows an information popup that may contain multiple buttons.
    /// Examples:
    /// ShowInfoPopup("title", "message");
    /// ShowInfoPopup("title", "message", ("ok", () => Debug.Log("ok")));
    /// ShowInfoPopup("title", "message", ("yes", () => Debug.Log("yes")), ("no", () => Debug.Log("no")));
    /// ShowInfoPopup("title", "message", ("I", () => Debug.Log("1")), ("II", () => Debug.Log("2")), ("III", () => Debug.Log("3")));
    /// </summary>
    public void ShowInfoPopup(string title, string message, params (string text, Action callback)[] buttons)
    {
        // With no buttons passed, the params array is empty and the popup has no buttons.
        Button[] buttonList = new Button[buttons.Length];
        for (int i = 0; i < buttons.Length; i++)
        {
            buttonList[i] = Button.CreateTextButton(buttons[i].text, buttons[i].callback);
        }

        // The info, warning and error popups differ only in priority: Low, Medium and High.
        Popup popup = new Popup(PopupPriorities.Low, title, message, buttonList);
        HopperRoot.Get<PopupManager>().ShowPopup(popup);
    }

    /// <summary>
    /// Shows an warning popup that may contain multiple buttons.
    /// Examples:
    /// ShowWarningPopup("title", "message");
    /// ShowWarningPopup("title", "message", ("ok", () => Debug.Log("ok")));
    /// ShowWarningPopup("title", "message", ("yes", () => Debug.Log("yes")), ("no", () => Debug.Log("no")));
    /// ShowWarningPopup("title", "message", ("I", () => Debug.Log("1")), ("II", () => Debug.Log("2")), ("III", () => Debug.Log("3")));
    /// </summary>
    public void ShowWarningPopup(string title, string message, params (string text, Action callback)[] buttons)
    {
        Button[] buttonList = new Button[buttons.Length];
        for (int i = 0; i < buttons.Length; i++)
        {
            buttonList[i] = Button.CreateTextButton(buttons[i].text, buttons[i].callback);
        }

        Popup popup = new Popup(PopupPriorities.Medium, title, message, buttonList);
        HopperRoot.Get<PopupManager>().ShowPopup(popup);
    }

    /// <summary>
    /// Shows an error popup that may contain multiple buttons.
    /// Examples:
    /// ShowErrorPopup("title", "message");
    /// ShowErrorPopup("title", "message", ("ok", () => Debug.Log("ok")));
    /// ShowErrorPopup("title", "message", ("yes", () => Debug.Log("yes")), ("no", () => Debug.Log("no")));
    /// ShowErrorPopup("title", "message", ("I", () => Debug.Log("1")), ("II", () => Debug.Log("2")), ("III", () => Debug.Log("3")));
    /// </summary>
    public void ShowErrorPopup(string title, string message, params (string text, Action callback)[] buttons)
    {
        Button[] buttonList = new Button[buttons.Length];
        for (int i = 0; i < buttons.Length; i++)
        {
            buttonList[i] = Button.CreateTextButton(buttons[i].text, buttons[i].callback);
        }

        Popup popup = new Popup(PopupPriorities.High, title, message, buttonList);
        HopperRoot.Get<PopupManager>().ShowPopup(popup);
    }
    #endregion Popup handling
}
