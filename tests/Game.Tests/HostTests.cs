/*
 * Boots the game twice on one fresh save path and checks that each boot reaches the menu scene
 * with only UiPlay open, and that the stored session count rises by one per boot.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Every test shares the one engine stand-in (static Host): no two run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class HostTests
{
    [Fact]
    public void BootReachesTheMenuAndCountsEachSession()
    {
        // A Guid-named temp path, so no save from an earlier run can change the count that the
        // loop expects to start at 1.
        string save = Path.Combine(Path.GetTempPath(), "host-boot-" + Guid.NewGuid().ToString("N"));
        for (int session = 1; session <= 2; session++)
        {
            Assert.True(GameHost.Boot(save), string.Join("\n", Host.Exceptions));
            Assert.Equal("SceneMenu", SceneManager.GetActiveScene().name);
            Assert.Equal("UiPlay", GameHost.OpenScreens());
            Assert.Equal(session, Configuration.Instance.GetSessionCount());
            GameHost.Quit();
        }
    }
}
