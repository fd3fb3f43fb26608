/// <summary>
/// A Facebook friend as the friend lists show it.
/// </summary>
public class Node
{
    public string id;
    public string name;
    public string avatarUrl;

    public Node(string id, string name, string avatarUrl)
    {
        this.id = id;
        this.name = name;
        this.avatarUrl = avatarUrl;
    }

    /// <summary>
    /// The score and level slots of a leaderboard row are not kept.
    /// </summary>
    public Node(string id, int score, string name, int level, string avatarUrl) : this(id, name, avatarUrl)
    {
    }
}
