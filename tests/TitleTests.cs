using System.Reflection;
using UnityEngine;
using Xunit;

// The start as a new user meets it: the log overlay of the test build.
public class TitleTests
{
    [Fact]
    public void ThreeThreeFingerTapsShowTheLogOverlayNewestFirst()
    {
        // A new process: the game's statics start over.
        typeof(G).GetProperty("IsInitialized").GetSetMethod(true).Invoke(null, new object[] { false });
        typeof(STD).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        TestGame.Start("MainScene");
        TestGame.Frames(2);
        GameObject panel = GameObject.Find("_LogCanvas").GetComponent<DebugLogViewer>().Panel;
        Assert.False(panel.activeSelf);
        for (int i = 0; i < 3; i++)
        {
            Engine.Touch(3);
            TestGame.Frames(2);
        }
        Assert.True(panel.activeSelf);
        Debug.Log("newest line");
        Assert.StartsWith("newest line\n", panel.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text);
    }
}
