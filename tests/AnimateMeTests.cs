using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class AnimateMeTests
{
    private static GameObject Find(string name) => Engine.Objects.First(o => o.name == name);

    private static Material Material(string name) => Find(name).GetComponentInChildren<Renderer>().material;

    [Fact]
    public void LampThatIsOnGlowsItsColourAndOffIsDark()
    {
        Player.Start("AnimateMe");
        Player.Do("wait 0.1");
        string[] names = { "Red Button", "Yellow Button", "Green Button", "Blue Button" };
        Color[] colours = { new Color(1f, 0f, 0.02f, 1f), new Color(1f, 0.65f, 0f, 1f), new Color(0.15f, 1f, 0f, 1f), new Color(0f, 0.33f, 1f, 1f) };
        for (int i = 0; i < names.Length; i++)
        {
            Assert.Equal(new Color(0, 0, 0, 0), Material(names[i]).GetColor("_EmissionColor"));
            Find(names[i]).GetComponent<ButtonLamp>().on = true;
            Player.Do("wait 0.1");
            Assert.Equal(colours[i], Material(names[i]).GetColor("_EmissionColor"));
        }
    }

    [Fact]
    public void MonitorShowsItsImageWhenOnAndTheDimImageWhenOff()
    {
        Player.Start("AnimateMe");
        Player.Do("wait 0.1");
        Assert.Equal(new Color(1.517f, 1.517f, 1.517f, 1f), Material("Monitor On").GetColor("_EmissionColor"));
        Assert.Equal(new Vector2(0.25f, 0.25f), Material("Monitor On").GetTextureOffset("_MainTex"));
        Assert.Equal(new Color(0.3f, 0.3f, 0.3f, 0.3f), Material("Monitor Off").GetColor("_EmissionColor"));
        Assert.Equal(new Vector2(0, 0.5f), Material("Monitor Off").GetTextureOffset("_MainTex"));
    }

    [Fact]
    public void LightsSwitchAtRandomFromStartTimeEveryInterval()
    {
        Random.InitState(3);
        bool[] expected = Enumerable.Range(0, 8).Select(i => Random.Range(0, 2) != 0).ToArray();
        Random.InitState(3);
        Player.Start("AnimateMe");
        Player.Do("wait 1");
        ButtonLamp[] lamps = Find("Lights").GetComponent<ControlAnimateLights>().controls.ToArray();
        Assert.All(lamps, lamp => Assert.False(lamp.on));
        Player.Do("wait 0.1");
        Assert.Equal(expected.Take(4), lamps.Select(lamp => lamp.on));
        Player.Do("wait 1");
        Assert.Equal(expected.Skip(4), lamps.Select(lamp => lamp.on));
    }
}
