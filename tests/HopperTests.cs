using System;
using System.IO;
using Nuro.VRWeb.Utils;
using UnityEngine;
using VRWeb.Core.Scene;
using Xunit;

/// <summary>
/// Each job as a user plays it in the Player, on a data folder of its own: the lines typed ("start ..." starts the Player
/// again, "write file" makes a VRML file in the folder) and what the output since the last start shows, in that order.
/// </summary>
public class HopperTests
{
    static HopperTests() => Application.quitting += () => Console.WriteLine("quitting");

    [Theory]
    [InlineData("write Bratalin.vrml|start FastBoot -vrml {world}|wait 0.5|dump|start SettingsRoom -return|wait 0.5|dump",
        "-return leads to World {world}\n|loaded: RigScene, Bratalin")]
    [InlineData("start FastBoot -vrml {world}|wait 0.5|dump", "Failed to get VRML from {world}|loaded: RigScene, SettingsRoom")]
    [InlineData("start FastBoot -vrml {world}|wait 0.5|write Bratalin.vrml|start FastBoot -vrml {world}|wait 0.5|type FirstName Ann|type LastName Lee"
        + "|type InitialHost {world}|click OnButtonEnterWorld|wait 0.5|start FastBoot -vrml {world}|wait 0.5|dump", "loaded: RigScene, Bratalin")]
    [InlineData("start SettingsRoom -return|wait 0.5|dump", "TryToReturn() failed|UserList (inactive)|NoUserDefined \"no user defined\"|AvatarList (inactive)|NoAvatarDefined \"no avatar defined\"")]
    [InlineData("start SettingsRoom|wait 0.5|type FirstName Ann|type LastName Lee|click OnCreateNewUser|type FirstName Bob|type Handle bob|click OnCreateNewUser"
        + "|type AvatarResource x|type AvatarPrefabName Robot|click OnCreateNewAvatar|start SettingsRoom|wait 0.5|dump",
        "\"Ann Lee\"|Entry (inactive) \"\"\n      Entry(Clone) \"avatar 2.0\"\n      Entry(Clone) \"Robot\"\n    NoAvatarDefined (inactive)")]
    [InlineData("write Bratalin.vrml|start SettingsRoom|wait 0.5|type FirstName Ann|type LastName Lee|type Handle annie|type InitialHost {world}|click OnCreateNewUser"
        + "|start SettingsRoom|wait 0.5|click annie|wait 0.5|touch annie|wait 0.1|dump|click annie|wait 0.5|dump",
        "RigScene, SettingsRoom|FirstName [Ann]|loaded: RigScene, Bratalin")]
    [InlineData("start SettingsRoom|wait 0.5|type FirstName Ann|click OnCreateNewUser|dump|wait 4.1|dump|type LastName Lee!|click OnCreateNewUser|dump"
        + "|type LastName Lee|click OnCreateNewUser|wait 0.1|click Ann Lee|type Handle annie|click OnCreateNewUser|wait 0.1|dump",
        "first and last name|CreateUserError \"\"|special characters|buttonTemplate (inactive) \"\"\n      buttonTemplate(Clone) \"annie\"\n    NoUserDefined|!Ann Lee\"")]
    [InlineData("write robots.bundle|start SettingsRoom|wait 0.5|type AvatarPrefabName Robot|click OnCreateNewAvatar|type AvatarPrefabName avatar 2.0"
        + "|click OnCreateNewAvatar|click OnSelectAvatar|type AvatarResource {folder}none.bundle|type AvatarPrefabName Robot|click OnSelectAvatar|wait 0.1|dump"
        + "|type AvatarResource {folder}robots.bundle|click OnCreateNewAvatar|wait 0.1|click Robot|touch Robot|wait 0.1|dump",
        "Failed to load avatar Robot|asset bundle link|avatar 2.0(Clone)\n  ScreenFader"
        + "|Entry (inactive) \"\"\n      Entry(Clone) \"avatar 2.0\"\n      Entry(Clone) \"Robot\"\n    NoAvatarDefined|Robot(Clone)\n  ScreenFader")]
    [InlineData("start SettingsRoom|wait 0.5|click OnButtonExit", "quitting")]
    public void Job(string input, string expected)
    {
        string folder = Directory.CreateTempSubdirectory().FullName + "/";
        string world = "file://" + folder + "Bratalin.vrml";
        Application.persistentDataPath = folder;
        UserSettings.global = null;
        AvatarSettings.global = null;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        foreach (string line in input.Replace("{world}", world).Replace("{folder}", folder).Split('|'))
        {
            if (line.StartsWith("write "))
            {
                File.WriteAllText(folder + line.Substring(6), "#VRML V2.0 utf8");
            }
            else if (line.StartsWith("start "))
            {
                output.GetStringBuilder().Clear();
                Player.Start(line.Substring(6).Split(' '));
            }
            else
            {
                Player.Do(line);
            }
        }
        int at = 0;
        foreach (string part in expected.Replace("{world}", world).Split('|'))
        {
            at = part.StartsWith("!") ? at : output.ToString().IndexOf(part, at);
            Assert.True(part.StartsWith("!") ? !output.ToString().Contains(part.Substring(1)) : at >= 0, part + " in\n" + output);
        }
    }

    [Fact]
    public void CommandLineMapsEachNameToTheArgumentAfterIt()
    {
        var parameters = CommandlineParser.Parse(new[] { "Player", "-vrml", "a.vrml", "-return" });
        Assert.Equal("a.vrml", parameters["-vrml"]);
        Assert.Equal("", parameters["-return"]);
        Assert.Null(new CommandlineParser().GetArg(parameters, "-fast"));
    }

    [Theory]
    [InlineData("Bratalin", true)]
    [InlineData("worlds/Bratalin.vrml", false)]
    [InlineData("http://host/world", false)]
    public void LocalSceneIsABareName(string location, bool local) => Assert.Equal(local, SceneHandler.IsLocalScene(location));
}
