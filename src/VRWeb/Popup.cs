/*
 * Holds a popup's priority, title, message and buttons, with each button pairing a label with a
 * callback.
 */
using System;

namespace VRWeb.UI
{
    public enum PopupPriorities
    {
        Low,
        Medium,
        High
    }

    public record Popup(PopupPriorities Priority, string Title, string Message, Elements.Button[] Buttons);
}

namespace VRWeb.UI.Elements
{
    public record Button(string Text, Action Callback)
    {
        public static Button CreateTextButton(string text, Action callback) => new Button(text, callback);
    }
}
