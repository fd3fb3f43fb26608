// Stand-in for Unity's UI components (UnityEngine.UI): plain data holders on RectTransform objects.
namespace UnityEngine.UI;

public abstract class Graphic : MonoBehaviour
{
    public Color color { get; set; } = Color.white;
    public bool raycastTarget { get; set; } = true;
    /// <summary>
    /// Does nothing here; Unity marks layout, vertices and material for a rebuild.
    /// </summary>
    public void SetAllDirty() { }
    internal override void OnAttached() => gameObject.AddComponent(typeof(RectTransform));
}

public class Text : Graphic
{
    public string text { get; set; } = "";
}

public class Image : Graphic
{
    public Sprite sprite { get; set; }
    public float fillAmount { get; set; } = 1;
}

public class RawImage : Graphic
{
    public Texture texture { get; set; }
}

public class Selectable : MonoBehaviour
{
    public bool interactable { get; set; } = true;
}

public class Button : Selectable { }

public class Toggle : Selectable
{
    public bool isOn { get; set; }
}

public class GraphicRaycaster : MonoBehaviour { }

public class GridLayoutGroup : MonoBehaviour
{
    public Vector2 cellSize { get; set; } = new Vector2(100, 100);
    public Vector2 spacing { get; set; }
}
