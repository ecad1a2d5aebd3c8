/*
 * Boots the Game component twice and checks which scene it asks for. The first boot has no "flash"
 * pref, so it asks for the intro "Flash" and turns sound on. The second boot sets "flash" to 1, so
 * it asks for "Chapter".
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests
{
    [Fact]
    public void Boot_asks_for_the_intro_until_it_was_seen_then_for_the_chapters()
    {
        Host.Fresh();
        Host.Sound();
        new GameObject("Game").AddComponent<Game>();
        Host.Run(0.1f);
        Assert.Equal(new[] { "Flash" }, SceneManager.requested);
        Assert.Equal(1, PlayerPrefs.GetInt("sound"));

        // The second boot starts again from Host.Fresh, so the requested list should hold only the
        // new request.
        Host.Fresh();
        PlayerPrefs.SetInt("flash", 1);
        new GameObject("Game").AddComponent<Game>();
        Host.Run(0.1f);
        Assert.Equal(new[] { "Chapter" }, SceneManager.requested);
        Host.NoErrors();
    }
}
