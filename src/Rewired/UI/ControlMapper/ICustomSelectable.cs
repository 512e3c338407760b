/*
 * Declares what Control Mapper selectables expose beyond cancel handling: a cancel event, the
 * sprite, color and animation trigger for a highlighted but disabled state, and per-direction
 * automatic navigation flags.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Rewired;
 
namespace Rewired.UI.ControlMapper {
    /// <summary>
    /// Custom selectable extended for Control Mapper.
    /// </summary>
    public interface ICustomSelectable : ICancelHandler {
 
        event UnityEngine.Events.UnityAction CancelEvent;
 
        Sprite disabledHighlightedSprite { get; set; }
        Color disabledHighlightedColor { get; set; }
        string disabledHighlightedTrigger { get; set; }
 
        bool autoNavUp { get; set; }
        bool autoNavDown { get; set; }
        bool autoNavLeft { get; set; }
        bool autoNavRight { get; set; }
    }
}
