/// <summary>
/// Closed until a lock is taken: closed chains are neither matched nor taken by most powers.
/// </summary>
public class Chain : Colored
{
    public CageState state = CageState.CLOSED;

    public void Open()
    {
        if (state == CageState.OPENED)
        {
            return;
        }
        state = CageState.OPENED;
        Animator.enabled = true;
        Animator.Play("Open");
        AudioHelper.CreatePlayAudioObject(BaseManager.GetInstance().sfxChainsBreak);
    }
}
