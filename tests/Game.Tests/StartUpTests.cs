/*
 * Starts the game through TestHost and checks that it settles in the main menu, with the
 * first-scene loader hidden, the login and password fields present, all five menu buttons
 * interactable and no errors logged.
 */
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class StartUpTests
{
    [Fact]
    public void StartReachesTheMainMenuWithoutErrors()
    {
        TestHost.StartGame();

        Assert.Equal(gameState.MainMenu, GameManager.CurrentGameState);
        Assert.False(FirstSceneLoad.instance.gameObject.activeSelf);
        Assert.NotNull(GameObject.Find("MainMenu_LoginInputField").GetComponent<InputField>());
        Assert.NotNull(GameObject.Find("MainMenu_PasswordInputField").GetComponent<InputField>());
        // Each button name is passed as the assertion message, so a failure names the button that
        // is not interactable.
        foreach (string button in new[] { "MainMenu_Button_Input", "MainMenu_Button_Input_Off", "MainMenu_Button_Test_Case", "MainMenu_Button_Support", "MainMenu_Button_Exit" })
            Assert.True(GameObject.Find(button).GetComponent<Button>().interactable, button);
        Assert.Empty(StandInPlayer.LoggedErrors);
    }
}
