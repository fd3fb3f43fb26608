/// <summary>
/// Declares Go, which returns nothing, and Back, which returns a bool.
/// </summary>
public interface Naviable
{
    void Go();
    bool Back();
}
