// Stand-in for Unity's event system interfaces (UnityEngine.EventSystems).
namespace UnityEngine.EventSystems;

public class PointerEventData { }

public interface IPointerClickHandler
{
    void OnPointerClick(PointerEventData eventData);
}
