using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Rewired.UI.ControlMapper {

    /// <summary>
    /// Designates a class as a selectable UI element for customized Rewired Control Mapper UI layouts.
    /// </summary>
    public interface ICustomSelectable : ICancelHandler {

        /// <summary>
        /// Event fired when the Cancel action occurs (default button Escape or Start).
        /// </summary>
        event UnityAction CancelEvent;

        /// <summary>
        /// Sprite for the disabled & highlighted graphic transition mode.
        /// </summary>
        Sprite disabledHighlightedSprite { get; set; }
        /// <summary>
        /// Color for the disabled & highlighted graphic transition mode.
        /// </summary>
        Color disabledHighlightedColor { get; set; }
        /// <summary>
        /// Name of the disabled & highlighted trigger state for the animation transition mode.
        /// </summary>
        string disabledHighlightedTrigger { get; set; }

        /// <summary>
        /// If true, the Up navigation will be automatically determined. Uncheck if you need to specify it.
        /// </summary>
        bool autoNavUp { get; set; }
        /// <summary>
        /// If true, the Down navigation will be automatically determined. Uncheck if you need to specify it.
        /// </summary>
        bool autoNavDown { get; set; }
        /// <summary>
        /// If true, the Left navigation will be automatically determined. Uncheck if you need to specify it.
        /// </summary>
        bool autoNavLeft { get; set; }
        /// <summary>
        /// If true, the Right navigation will be automatically determined. Uncheck if you need to specify it.
        /// </summary>
        bool autoNavRight { get; set; }
    }
}
