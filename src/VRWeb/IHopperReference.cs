/*
 * Declares what a world can ask of the hopper: the user's rig, a move to another location, and
 * three kinds of popup whose buttons are pairs of text and callback; IRig reports the rig's
 * positions, rotations and directions as Vector3 values and can place the avatar.
 */
using System;
using UnityEngine;

namespace WorldBuilder.Hopper;

public interface IHopperReference
{
    IRig Rig { get; }

    void ChangeLocation(string locationPath);
    void ShowInfoPopup(string title, string message, params (string text, Action callback)[] buttons);
    void ShowWarningPopup(string title, string message, params (string text, Action callback)[] buttons);
    void ShowErrorPopup(string title, string message, params (string text, Action callback)[] buttons);
}

public interface IRig
{
    Vector3 GetPosition();
    Vector3 GetForward();
    void SetAvatarPosition(Vector3 position, Vector3 forward);
    Vector3 GetHeadPosition();
    Vector3 GetHeadRotation();
    Vector3 GetGazeDirection();
    Vector3 GetLeftHandPosition();
    Vector3 GetLeftHandRotation();
    Vector3 GetLeftHandDirection();
    Vector3 GetRightHandPosition();
    Vector3 GetRightHandRotation();
    Vector3 GetRightHandDirection();
}
