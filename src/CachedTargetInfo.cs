/*
 * Struct of cached canvas, raycaster and sorting state; assignment copies it, so changing a copy
 * leaves the stored value unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
public struct CachedTargetInfo{
public bool canvasOrGroupIsAdded;
public bool isUI;
public bool canvasIOrGroupsActive;
public GraphicRaycaster graphicsRaycaster;
public MTGraphicRaycaster graphicsRaycasterAdded;
public bool graphicsRaycasterEnalble;
public bool overrideSorting;
public string sortingLayerName;
public int sortingOrder;
public Vector3 posChanged;
}
