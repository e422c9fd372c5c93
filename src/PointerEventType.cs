/*
 * Internal pointer event kinds: down, up and click, valued 0 to 2.
 */
using UnityEngine;

internal enum PointerEventType {    
    PointerDown, PointerUp, Click
}
