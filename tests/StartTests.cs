/*
 * Checks that one Start builds the main screen. Program.Show(null) lists it as "path  value"
 * lines, which are searched for the starting texts, a clickable first ball button and the four
 * bottom tabs.
 */
using Xunit;

public class StartTests : Fresh
{
    const string BallPanel = "Canvas/UIMain/BottomPanel/Content/BallPanel/Scroll View/Viewport/Content/";

    [Fact]
    public void TheStartBuildsTheMainScreen()
    {
        Start();
        string screen = Program.Show(null);
        Assert.Contains("Canvas/UIMain/_AssetsText  \"0\"", screen);
        Assert.Contains("Canvas/UIMain/_LevelText  \"lv.1\"", screen);
        Assert.Contains(BallPanel + "BallItem(Clone)[1]/_ItemButton  [button]", screen);
        foreach (string tab in new[] { "GainToggle", "BallToggle", "PrestigeToggle", "SettingToggle" })
        {
            Assert.Contains("Canvas/UIMain/BottomPanel/BottomToggle/" + tab, screen);
        }
        Assert.Empty(Errors);
    }
}
