/*
 * Checks that settings singletons read their values from a JSON .asset file in a Resources folder
 * beside the test binaries, return the same object on every Instance read, and hold built-in
 * defaults when no file exists.
 */
using System;
using System.IO;
using Xunit;

public class SettingsTests
{
    /// <summary>
    /// Creates the Resources folder when it is absent, so a test can write or delete the file
    /// before Instance is first read.
    /// </summary>
    static string Asset(string name) =>
        Path.Combine(Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "Resources")).FullName, name + ".asset");

    [Fact]
    public void AdsManagerDataLoadsItsAssetOnce()
    {
        File.WriteAllText(Asset("AdsManagerData"),
            "{\"m_Script\": \"AdsManagerData\", \"iOS_revmobId\": \"ios-1\", \"android_revmobId\": \"android-2\", \"android_admobPremiumAdUnit\": \"unit-3\"}");
        var data = AdsManagerData.Instance;
        Assert.Equal(("android-2", "unit-3", "ios-1"), (data.RevmobId, data.android_admobPremiumAdUnit, data.iOS_revmobId));
        Assert.Same(data, AdsManagerData.Instance);
    }

    [Fact]
    public void AppEventHandlerDataWithoutAnAssetHoldsTheDefaults()
    {
        File.Delete(Asset("AppEventHandlerData"));
        var data = AppEventHandlerData.Instance;
        Assert.Equal(("D030", AppEventHandlerData.Account.Wellanor, 7), (data.codeGame, data.account, data.NotificationsText.Length));
    }
}
