/*
 * Checks the Player end to end: Play feeds a script to Start and Do and returns what was printed
 * since the last start, Plays looks for each expected piece in order, and the facts check the
 * random lights, a missing head, popup order and the command-line and link rules. Each test gets a
 * new temporary data folder and null global user and avatar settings.
 */
using System;
using System.IO;
using System.Linq;
using Nuro.Utils;
using Nuro.VRWeb.Core.Rig;
using Nuro.VRWeb.Utils;
using UnityEngine;
using VRWeb.Core.HopperRoot;
using VRWeb.Core.Scene;
using WorldBuilder.Hopper;
using Xunit;

/// <summary>
/// Scripts played in the Player, each on its own data folder: the lines typed ("start ..." restarts, "write file" makes a VRML file,
/// {boot} boots into {world}), then what the output since the last start shows, in order.
/// </summary>
public class PlayerTests
{
    /// <summary>
    /// Each test object gets a new folder, and the trailing slash lets file names be appended to
    /// it.
    /// </summary>
    private readonly string m_Folder = Directory.CreateTempSubdirectory().FullName + "/";

    /// <summary>
    /// Being static, this is subscribed only once; with no exit handler in the tests, Quit only
    /// prints quitting, which the OnButtonExit case looks for.
    /// </summary>
    static PlayerTests() => Application.quitting += () => Console.WriteLine("quitting");

    public PlayerTests()
    {
        Application.persistentDataPath = m_Folder;
        UserSettings.global = null;
        AvatarSettings.global = null;
    }

    /// <summary>
    /// The file's name, Bratalin, is also the scene PortalManager loads for it.
    /// </summary>
    private string World => "file://" + m_Folder + "Bratalin.vrml";

    private string Play(string input)
    {
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        // {boot} is replaced first because it holds {world}; it writes the world file, starts
        // FastBoot with -vrml and the link, and waits half a second.
        foreach (string line in input.Replace("{boot}", "write Bratalin.vrml|start FastBoot -vrml {world}|wait 0.5").Replace("{world}", World).Replace("{folder}", m_Folder).Split('|'))
        {
            if (line.StartsWith("write "))
            {
                // Every written file holds only the #VRML header that PortalManager checks for; a
                // file such as robots.bundle only needs to exist.
                File.WriteAllText(m_Folder + line.Substring(6), "#VRML V2.0 utf8");
            }
            else if (line.StartsWith("start "))
            {
                // Output starts afresh at each start, so the checks see only the last run.
                output.GetStringBuilder().Clear();
                Player.Start(line.Substring(6).Split(' '));
            }
            else
            {
                Player.Do(line);
            }
        }
        return output.ToString();
    }

    [Theory]
    [InlineData("start AnimateMe|wait 0.1|dump", "Monitor On\n  screen [_EmissionColor, RGBA(1.517, 1.517, 1.517, 1.000)] [_MainTex offset, (0.25, 0.25)]"
        + "|Monitor Off\n  screen [_EmissionColor, RGBA(0.300, 0.300, 0.300, 0.300)] [_MainTex offset, (0.00, 0.50)]")]
    [InlineData("start FastBoot -vrml {world}|wait 0.5|{boot}|type FirstName Ann|type LastName Lee|type InitialHost {world}|click OnButtonEnterWorld|wait 0.5"
        + "|start FastBoot -vrml {world}|wait 0.5|dump", "loaded: RigScene, Bratalin")]
    [InlineData("start SettingsRoom -return|wait 0.5|dump", "TryToReturn() failed|UserList (inactive)|\"no user defined\"|AvatarList (inactive)|\"no avatar defined\"")]
    [InlineData("start SettingsRoom|wait 0.5|type FirstName Ann|type LastName Lee|click OnCreateNewUser|type AvatarResource x|type AvatarPrefabName Robot"
        + "|click OnCreateNewAvatar|start SettingsRoom|wait 0.5|dump", "\"Ann Lee\"|Entry (inactive) \"\"\n    Entry(Clone) \"avatar 2.0\"\n    Entry(Clone) \"Robot\"\n  NoAvatarDefined (inactive)")]
    [InlineData("write Bratalin.vrml|start SettingsRoom|wait 0.5|type FirstName Ann|type LastName Lee|type Handle annie|type InitialHost {world}|click OnCreateNewUser"
        + "|start SettingsRoom|wait 0.5|click annie|wait 0.5|touch annie|wait 0.1|dump|click annie|wait 0.5|dump", "RigScene, SettingsRoom|FirstName [Ann]|loaded: RigScene, Bratalin")]
    [InlineData("start SettingsRoom|wait 0.5|type FirstName Ann|click OnCreateNewUser|dump|wait 4.1|dump|type LastName Lee!|click OnCreateNewUser|dump|type LastName Lee"
        + "|click OnCreateNewUser|wait 0.1|click Ann Lee|type Handle annie|click OnCreateNewUser|wait 0.1|dump",
        "first and last name|CreateUserError \"\"|special characters|buttonTemplate (inactive) \"\"\n    buttonTemplate(Clone) \"annie\"\n  NoUserDefined")]
    [InlineData("write robots.bundle|start SettingsRoom|wait 0.5|type AvatarPrefabName Robot|click OnCreateNewAvatar|type AvatarPrefabName avatar 2.0|click OnCreateNewAvatar"
        + "|click OnSelectAvatar|type AvatarResource {folder}none.bundle|type AvatarPrefabName Robot|click OnSelectAvatar|wait 0.1|dump"
        + "|type AvatarResource {folder}robots.bundle|click OnCreateNewAvatar|wait 0.1|click Robot|touch Robot|wait 0.1|dump"
        + "|write Bratalin.vrml|type FirstName Ann|type LastName Lee|type InitialHost {world}|click OnButtonEnterWorld|wait 0.5|dump",
        "Failed to load avatar Robot|asset bundle link|avatar 2.0(Clone)\nScreenFader"
        + "|Entry (inactive) \"\"\n    Entry(Clone) \"avatar 2.0\"\n    Entry(Clone) \"Robot\"\n  NoAvatarDefined|Robot(Clone)\nScreenFader|Bratalin\n|Robot(Clone)")]
    [InlineData("start SettingsRoom|wait 0.5|click OnButtonExit", "quitting")]
    [InlineData("write Bratalin.vrml|start FastBoot -vrml {world}?visit=1|wait 0.5|call ChangeLocation Bratalin|wait 0.5|start SettingsRoom -return|wait 0.5|dump"
        + "|call ChangeLocation file:///nowhere/Other.vrml|wait 0.5", "leads to World {world}\n|loaded: RigScene, Bratalin|Failed to get VRML from file:///nowhere/Other.vrml")]
    [InlineData("{boot}|call SetAvatarPosition 1,0,2 1,0,0|call GetPosition|call GetForward|call GetHeadPosition|call GetHeadRotation|call GetRightHandPosition|call GetLeftHandDirection",
        "(1.00, 0.00, 2.00)|(1.00, 0.00, 0.00)|(1.00, 1.70, 2.00)|(0.00, 90.00, 0.00)|(1.30, 1.20, 1.70)|(1.00, 0.00, 0.00)")]
    public void Plays(string input, string expected)
    {
        string output = Play(input);
        int at = 0;
        foreach (string part in expected.Replace("{world}", World).Split('|'))
        {
            // Each search starts where the last part began, so the parts must appear in order,
            // though a part may overlap the one before it.
            at = output.IndexOf(part, at);
            Assert.True(at >= 0, part + " in\n" + output);
        }
    }

    [Fact]
    public void LightsSwitchAtRandomFromStartTimeAndALampThatIsOnGlowsItsColour()
    {
        // The test takes it that ControlAnimateLights draws one Range(0, 2) per lamp, Red to Blue,
        // at each switch; seeding with 3 twice makes on hold the same eight draws that the scene
        // will make.
        UnityEngine.Random.InitState(3);
        bool[] on = Enumerable.Range(0, 8).Select(i => UnityEngine.Random.Range(0, 2) != 0).ToArray();
        string[] colours = { "1.000, 0.000, 0.020", "1.000, 0.650, 0.000", "0.150, 1.000, 0.000", "0.000, 0.330, 1.000" };
        // Lamps(-1) shows all four lamps dark; Lamps(0) and Lamps(4) light lamp i in its colour
        // when on[first + i] is true.
        string Lamps(int first) => string.Concat(new[] { "Red", "Yellow", "Green", "Blue" }.Select((colour, i) =>
            colour + " Button\n  lamp [_EmissionColor, RGBA(" + (first >= 0 && on[first + i] ? colours[i] + ", 1.000" : "0.000, 0.000, 0.000, 0.000") + ")]\n"));
        UnityEngine.Random.InitState(3);
        // All lamps are expected dark after the first second, the first four draws to show 0.1 s
        // later, and the next four a second after that.
        Assert.Contains(Lamps(-1), Play("start AnimateMe|wait 1|dump"));
        Assert.Contains(Lamps(0), Play("wait 0.1|dump"));
        Assert.Contains(Lamps(4), Play("wait 1|dump"));
    }

    [Fact]
    public void RigPartThatIsMissingGivesZero()
    {
        Play("{boot}");
        // With the head gone, the gaze direction is expected to be zero.
        UserRig.Instance.HeadTransform = null;
        Assert.Equal(Vector3.zero, HopperRoot.Get<HopperProvider>().Rig.GetGazeDirection());
    }

    [Fact]
    public void PopupsShowHighestPriorityFirstAndAButtonRunsItsCallbackAndCloses()
    {
        Play("{boot}");
        bool ran = false;
        IHopperReference hopper = HopperRoot.Get<HopperProvider>();
        hopper.ShowInfoPopup("Info", "low", ("yes", () => ran = true), ("no", null));
        hopper.ShowErrorPopup("Error", "high");
        hopper.ShowWarningPopup("Warning", "medium");
        // The expected order of error, warning, info requires error popups to have the highest
        // Priority and info popups the lowest; the error popup, given no buttons, shows the single
        // Close button.
        Assert.Matches("Error: high\"\n +Close(.|\n)*Warning: medium(.|\n)*Info: low\"\n +yes\n +no\n", Play("wait 0.1|dump|click Close|wait 0.1|dump|click Close|wait 0.1|dump"));
        // The info popup is shown by now, so its yes button can be found and clicked.
        Play("click yes");
        Assert.True(ran);
    }

    [Fact]
    public void CommandLineAndLinkRules()
    {
        // -return is followed by another -name, so it maps to an empty string.
        Assert.Equal("", CommandlineParser.Parse(new[] { "-return", "-vrml", "a.vrml" })["-return"]);
        Assert.False(SceneHandler.IsLocalScene("worlds/Bratalin.vrml"));
        Assert.Equal("http://host/a.vrml", UrlHelper.CleanUrl(" http://host/a.vrml?user=1#top "));
        Assert.Equal("C:/worlds/a.vrml", UrlHelper.CleanUrl("C:\\worlds\\a.vrml"));
    }
}
