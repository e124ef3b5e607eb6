/// <summary>
/// One enemy's hold on the battle music, handed out by BackgroundMusic.RequestBattleToken.
/// </summary>
public class BattleReference
{
	BackgroundMusic music;

	public BattleReference(BackgroundMusic music)
	{
		this.music = music;
	}

	// A token ends once, however often End is called
	public void End()
	{
		if (music != null)
			music.battles--;
		music = null;
	}
}
