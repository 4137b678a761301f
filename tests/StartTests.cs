/*
 * Drives the game's start-up from end to end through GameHost and EngineLoop and checks the user's
 * saved state. A new player must reach the map with the configured coins and lives shown, and
 * quitting must write user.db. Offline, a failed sync must leave the change marked dirty; a pause
 * must save it, and a relaunch must read back both the cash and the mark. A user.db that does not
 * decrypt must bring up an alert on the map, with the user starting from defaults. Each saving
 * test deletes user.db just before the quit or pause, so the following File.Exists proves that
 * call wrote it.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    /// <summary>
    /// The user save file the game writes under the persistent data folder.
    /// </summary>
    static string UserDb
    {
        get { return Path.Combine(Application.persistentDataPath, "user.db"); }
    }

    [Fact]
    public void ANewPlayerReachesTheMapWithTheConfiguredCoinsAndLivesAndQuittingSaves()
    {
        GameHost.Launch();

        Assert.Empty(EngineLoop.Exceptions);
        Assert.True(GameManager.Instance.NewInstallUser);
        // Cash and energy must equal the configured starting values, 500 and 5 as GameConfigTests
        // shows, and the map's labels must show them as text.
        Assert.Equal(CommonConfig.initCash, GameManager.Instance.User.Cash);
        Assert.Equal(CommonConfig.energyMax, GameManager.Instance.User.EnergyStatus.Energy);
        Assert.Equal("500", HostInput.Find("goldPropertyView/text").GetComponent<Text>().text);
        Assert.Equal("5", HostInput.Find("heartNum").GetComponent<Text>().text);
        File.Delete(UserDb);
        EngineLoop.Quit();
        Assert.True(File.Exists(UserDb));
    }

    // Job 5: offline, the sync of a change fails and leaves it marked unsynced; a pause saves it, and the next start
    // reads it back with the mark.
    [Fact]
    public void OfflineTheSyncFailsAndThePauseSavesTheChangeMarkedUnsynced()
    {
        GameHost.Launch();
        UserModel user = GameManager.Instance.User;
        int failed = 0;
        // Counts every log message that mentions the failed save, whatever its log type; it is
        // attached before the change so that the first failure is seen.
        Application.logMessageReceived += (message, stack, type) => { if (message.Contains("GameServerHelper: save failed")) failed++; };
        // 77 is the marker amount checked after the relaunch, for example 500 + 77 = 577 with the
        // packed configs.
        user.AddCash(77, TrackGotSource.PassLevel);

        GameManager.Instance.MarkUserDataSyncIsDirty();
        // Within these five seconds exactly one failed save is expected, and the dirty mark must
        // survive it.
        EngineLoop.RunSeconds(5);
        Assert.Equal(1, failed);
        Assert.True(user.SyncIsDirty);
        File.Delete(UserDb);
        // The pause must write user.db even though the sync failed.
        EngineLoop.Pause(true);
        Assert.True(File.Exists(UserDb));
        // The relaunch reads the saved user.db, so the user is no longer a new install and keeps
        // both the cash and the dirty mark.
        GameHost.Relaunch();

        Assert.False(GameManager.Instance.NewInstallUser);
        Assert.Equal(CommonConfig.initCash + 77, GameManager.Instance.User.Cash);
        Assert.True(GameManager.Instance.User.SyncIsDirty);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // The launcher's alert waits for the map's UI and stays there until its OK.
    [Fact]
    public void AUserDbThatDoesNotDecryptShowsTheAlertOnTheMapAndStartsFromDefaults()
    {
        // Only starts the host, so the bad file is in place before the launcher reads user data.
        GameHost.Start();
        // Twelve bytes that do not decrypt as user data.
        File.WriteAllBytes(UserDb, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 });
        GameHost.FromTheLauncherToTheMap();
        EngineLoop.RunSeconds(5);

        // The alert's text must be the localized common.userDataException string, read from the
        // language config.
        Assert.Equal(LangConfig.Current.GetLangByKey("common.userDataException"),
            GameHost.Shown<Alert>().GetComponentInChildren<Text>().text);
        // The unreadable save is not used, and the user starts with the configured cash.
        Assert.Equal(CommonConfig.initCash, GameManager.Instance.User.Cash);
        // The alert offers no Cancel or Close, so OK is the only way out.
        Assert.Null(HostInput.Find("Alert/Cancel"));
        Assert.Null(HostInput.Find("Alert/Close"));
        GameHost.Click("Alert/OK");
        // Checks that the alert has closed after the OK click.
        GameHost.Gone<Alert>();
        Assert.Empty(EngineLoop.Exceptions);
    }
}
