/*
 * Base for menu panels. Init is an empty hook that subclasses override to refresh their contents
 * before being shown.
 */
using UnityEngine;

public class MenuPanelBase : MonoBehaviour 
{
    public virtual void Init() { }
}
