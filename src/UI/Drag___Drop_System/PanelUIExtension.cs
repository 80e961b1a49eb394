/*
 * Marks a drop slot with a category and decides which objects it accepts: a GameGrid, Shop or
 * Backpack object is accepted unless the slot itself is Shop, and a None object is never accepted.
 */
using System;
using UnityEngine;

namespace Scrpts.UI.Drag___Drop_System
{
    public class PanelUIExtension : MonoBehaviour
    {
        public enum Type
        {
            GameGrid,
            Shop,
            Backpack,
            None,
        }

        [SerializeField] private Type type;
        
        public Type GetType()
        {
            return type;
        }

        public bool CanDropObject(Type objectType)
        {
            if (objectType == Type.GameGrid)
            {
                return type != Type.Shop;
            }

            if (objectType == Type.Shop)
            {
                return type != Type.Shop;
            }

            if (objectType == Type.Backpack)
            {
                return type != Type.Shop;
            }

            return false;
        }
    }
}
