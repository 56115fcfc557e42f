/*
 * Receives begin-drag, drag and end-drag pointer events from the EventSystem; all three handlers
 * are empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ScrollView : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{
    [SerializeField] GameObject _Content;

    public void OnBeginDrag(PointerEventData pData)
    {

    }

    public void OnDrag(PointerEventData pData)
    {

    }

    public void OnEndDrag(PointerEventData pData)
    {

    }

    
}
