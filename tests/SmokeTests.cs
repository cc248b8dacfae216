using Xunit;
public class SmokeTests : GameTest
{
	[Fact]
	public void J01_Start_MainMenu()
	{
		Assert.Equal("Highscore:\n0", Label("MainMenu/Highscore"));
	}
	[Fact]
	public void LoginWorks()
	{
		Login("Bob");
		Assert.Equal("Logged in as:\nBob", Label("OnlineLobby/PlayerName/Label"));
	}
}
