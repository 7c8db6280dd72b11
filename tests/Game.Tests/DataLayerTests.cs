/*
 * Checks that loading configs whose stored version differs from versionApplication resets
 * CodeLanguage back to "Java", keeps loginRememberMeActive and writes the current version back.
 */
using Xunit;

public class DataLayerTests
{
    [Fact]
    public void SettingsResetWhenTheStoredVersionDiffers()
    {
        TestHost.NewDataPath();
        Configs.LoadsConfigs();
        Configs.SetParametr("loginRememberMeActive", "pupil");
        Configs.SetParametr("CodeLanguage", "Python");
        Configs.SetParametr("version", "1.0.0");

        Configs.LoadsConfigs();

        Assert.Equal("Java", Configs.GetParametr<string>("CodeLanguage"));
        Assert.Equal("pupil", Configs.GetParametr<string>("loginRememberMeActive"));
        Assert.Equal(Configs.versionApplication, Configs.GetParametr<string>("version"));
    }
}
