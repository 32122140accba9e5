/// <summary>
/// A StartVoiceOver whose lines play only the first time.
/// </summary>
public class StartVoiceOverOnce : StartVoiceOver
{
    public bool hasBeenPlayed;

    public override void NewVoices()
    {
        if (hasBeenPlayed)
            return;

        hasBeenPlayed = true;
        base.NewVoices();
    }
}
