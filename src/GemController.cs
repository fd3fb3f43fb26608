/*
 * Spawns animated gem copies at given positions for collected coloured gems. The static
 * constructor maps four colours to animator parameter prefixes. CreateGemFace goes through the
 * instance registered in Start, so it does nothing when no instance has started. Each copy is
 * parented under this object, placed at the position and has its "<prefix>Falling" bool set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GemController : MonoBehaviour
{
    /// <summary>
    /// A colour missing from this map makes the indexer in NewGemThrow throw KeyNotFoundException.
    /// </summary>
    private static readonly Dictionary<Colored.Color, string> COLORED_GEM = new Dictionary<Colored.Color, string>();

    static GemController()
    {
        COLORED_GEM.Add(Colored.Color.YELLOW, "Gold");
        COLORED_GEM.Add(Colored.Color.GREEN, "Emerald");
        COLORED_GEM.Add(Colored.Color.RED, "Ruby");
        COLORED_GEM.Add(Colored.Color.BLUE, "Diamond");
    }
    

    public int gemCounter;
    public GameObject facePrefab;
    public static GemController instance = null;

    // Use this for initialization
    void Start()
    {
        instance = this;
    }

    public static void CreateGemFace(Vector3 pos, Colored.Color color)
    {
        if (instance != null)
        {
            instance.NewGemThrow(pos, color);
            // Counts the gems spawned through this instance, incremented after each spawn.
            instance.gemCounter++;
        }
    }

    private void NewGemThrow(Vector3 pos, Colored.Color color)
    {
        GameObject gem = Instantiate(gemCounter == 0 ? facePrefab : facePrefab);
        // Parents without keeping world position, then the next line sets the world position
        // explicitly.
        gem.transform.SetParent(transform, false);
        gem.transform.position = pos;
        gem.gameObject.SetActive(true);
        var anim = gem.GetComponent<Animator>();
        anim.enabled = true;
        anim.SetBool(COLORED_GEM[color] +"Falling", true);
        gem.GetComponent<Image>().color = Color.white;
    }
}
