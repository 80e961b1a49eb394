/*
 * Lets a UI image be dragged with the pointer and dropped on the nearest panel that accepts it. On
 * press the object moves under the canvas. Each drag step follows the pointer and picks a target
 * panel. On release the object goes under that panel if it accepts the object's type, or else back
 * under its previous parent, and snaps to the parent's position. The subclass raises its events
 * after each base step, so listeners see the state already updated.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Scrpts.UI.Drag___Drop_System
{
    [RequireComponent(typeof(Image))]
    public class ObjectUIExtension : ObjectUIExtensionBase
    {
        public event Action OnPickUpObject;
        public event Action OnDragObject;
        public event Action OnDropDownObject;
        
        public override void Awake()
        {
            base.Awake();
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            OnPickUpObject?.Invoke();
        }

        public override void OnDrag(PointerEventData eventData)
        {
            base.OnDrag(eventData);
            OnDragObject?.Invoke();
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            OnDropDownObject?.Invoke();
        }
    }

    public abstract class ObjectUIExtensionBase : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        /// <summary>
        /// Category sent to panels when asking whether they accept this object; every release on a
        /// panel that accepts it overwrites it with that panel's type.
        /// </summary>
        public PanelUIExtension.Type type;
        /// <summary>
        /// Type of the hovered panel if that panel accepts this object, otherwise None; Start
        /// resets it and every drag step recomputes it.
        /// </summary>
        public PanelUIExtension.Type ActuallyRowType;
        
        [SerializeField] private Transform TargetPanel;
        [SerializeField] private Transform canvas;
  
        private PanelUIExtension[] panelsUI;
        private Transform lastParent;

        private RectTransform _rectTransform;
        private Transform _transform;
        private Image _image;
        
        public virtual void Awake()
        {
            _transform = transform;
            _rectTransform = _transform.GetComponent<RectTransform>();
            _image = _transform.GetComponent<Image>();
            // Panels are collected once here, so panels created later are never drop candidates.
            panelsUI = FindObjectsOfType<PanelUIExtension>();
            canvas = GameObject.FindGameObjectWithTag("Canvas").transform;
        }

        public virtual void Start()
        {
            ActuallyRowType = PanelUIExtension.Type.None;
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            _image.raycastTarget = false;
            lastParent = _transform.parent;
            // Parenting under the canvas frees the object from its slot; SetParent also makes it
            // the last sibling, so it draws above the others.
            _transform.SetParent(canvas);
            Debug.Log("OnPointerDown");
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            Vector2 newPosition = Input.mousePosition;
            _transform.position = newPosition;

            Vector3 currentPosition = _rectTransform.position;
            float width = _rectTransform.rect.size.x;
            // Candidate radius is the diagonal of a square as wide as the object: a width of 100
            // gives about 141.4.
            float diagonalLength = Mathf.Sqrt(Mathf.Pow(width, 2) + Mathf.Pow(width, 2));
          
            var finds = new System.Collections.Generic.List<PanelUIExtension>();
            
            foreach (var panel in panelsUI)
            {
                if (Vector2.Distance(currentPosition, panel.transform.position) < diagonalLength)
                {
                    finds.Add(panel);
                }
            }

            if (finds.Count > 0)
            {
                // The first candidate is the starting choice even if it has children; a later one
                // replaces it only when it is closer and empty.
                var result = finds[0];
                
                foreach (var fined in finds)
                {
                    if (Vector2.Distance(currentPosition, fined.transform.position) 
                        < Vector2.Distance(currentPosition, result.transform.position)
                        && fined.transform.childCount == 0)
                    {
                        result = fined;
                    }
                }
                
                TargetPanel = result.transform;
                ActuallyRowType = result.CanDropObject(type) ? result.GetType() : PanelUIExtension.Type.None;
            }
            else
            {
                TargetPanel = null;
                ActuallyRowType = PanelUIExtension.Type.None;
            }
            
            Debug.Log("OnDrag");
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            // Falls back to the previous parent when no panel was in range or the target refuses
            // this object's type.
            var newParent = TargetPanel == null ? lastParent : TargetPanel;
            
            if(TargetPanel != null)
            {
                var newPanel = TargetPanel.GetComponent<PanelUIExtension>();
        
                if (!newPanel.CanDropObject(this.type))
                {
                    newParent = lastParent;
                }
                else
                {
                    type = newPanel.GetType();
                }
            }
            
            _transform.SetParent(newParent);
            _transform.position = newParent.position;
            _image.raycastTarget = true;
            
            Debug.Log("OnPointerUp");
        }
    }
}
