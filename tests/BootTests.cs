using System.Globalization;
using Assets.SimpleLocalization;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void IntroFadesTheLogosWithTheMusicThenOpensTheMainMenu()
    {
        Start(Consts.SCENE_INDEX__INTRO);
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Equal("English", LocalizationManager.Language);
        Host.Run(1.5f);
        Assert.True(Find<Image>("Logo2Image").color.a > 0);
        Host.Run(8);
        Assert.True(Find<Image>("Logo1Image").color.a > 0);
        Assert.True(GameCore.CoreObject.menuSource.isPlaying);
        Host.Run(5);
        Assert.True(Find<MainMenuPanel>("MainMenuPanel").IsOpen);
    }
}
