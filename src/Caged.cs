/// <summary>
/// A closed cage is not matched; the cage opens or closes after every landed shot.
/// </summary>
public class Caged : Colored
{
    public CageState state;

    public void SetState(string code)
    {
        state = code.Substring(1, 1) == "k" ? CageState.CLOSED : CageState.OPENED;
    }

    public override void OnShootEnd()
    {
        state = state == CageState.CLOSED ? CageState.OPENED : CageState.CLOSED;
        SetCode(Code()[0] + (state == CageState.CLOSED ? "k" : "o"));
    }
}
