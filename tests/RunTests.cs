using UnityEngine;
using Xunit;

public class RunTests
{
    [Fact]
    public void StartingARunSeatsTheCharacterOnTheSavedCarWithTheUpgradedJump()
    {
        Play.Start("MainScene", () => SecurePlayerPrefs.SetInt("Jumpdistance", 2));

        Character character = Character.instance;
        Assert.Equal("Hippie_Brown(Clone)", character.transform.parent.name);
        Assert.Equal(character.transform.parent, ResetObjectPositions.car);
        Assert.Equal(21f, (float)Play.Get(character, "jumpDistance"));
        Assert.NotNull(character.currentCarMovement.GetComponent<CarInput>());
        Assert.True(NewPauseManager.instance.pause);

        Play.Do("click Tutorial DismissClick");
        Play.Do("wait 3.1");
        Assert.False(NewPauseManager.instance.pause);
        Assert.Equal("Go", Play.Find<UnityEngine.UI.Text>("CountDown").text);
    }
}
