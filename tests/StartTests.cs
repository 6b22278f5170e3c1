using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : Fresh
{
    const string BallPanel = "Canvas/UIMain/BottomPanel/Content/BallPanel/Scroll View/Viewport/Content/";

    [Fact]
    public void TheStartBuildsTheMainScreenAndIdlingEarnsGoldAndClearsALevel()
    {
        Start();
        string screen = Program.Show(null);
        Assert.Contains("Canvas/UIMain/_AssetsText  \"0\"", screen);
        Assert.Contains("Canvas/UIMain/_LevelText  \"lv.1\"", screen);
        foreach (string tab in new[] { "GainToggle", "BallToggle", "PrestigeToggle", "SettingToggle" })
        {
            Assert.Contains("Canvas/UIMain/BottomPanel/BottomToggle/" + tab, screen);
        }

        Program.Run("click " + BallPanel + "BallItem(Clone)[1]/_ItemButton");
        Player.Frames(600);
        Assert.True(GameMain.instance._CurrentGold > 0);
        for (int i = 0; i < 60 && UserData.instance.level == 1; i++)
        {
            Player.Frames(120);
        }

        Assert.Equal(2, UserData.instance.level);
        Assert.Empty(Errors);
    }

    [Fact]
    public void ABulletHittingABlockTakesItsDamageAndPaysGold()
    {
        Start();
        BlockBody block = GameMain.instance.worldRoot._squareParent.First(b => !b._IsDie);
        float hp = block._CurrentHP;
        Vector3 at = block.transform.position;

        BulletManager.instance.SetBullet();
        BulletManager.instance.StartUp_Bullet(0, at + Vector3.left, Vector3.right, 2f, 0, 10f, 1, 0.3f, 0.6f);
        Player.Frames(20);

        Assert.Equal(hp - 2f, block._CurrentHP, 3);
        Assert.Equal(2f, GameMain.instance._CurrentGold, 3);
        Assert.DoesNotContain(BulletManager.instance.GetComponentsInChildren<Bullet>(), b => b.gameObject.activeSelf);
        Assert.Empty(Errors);
    }
}
