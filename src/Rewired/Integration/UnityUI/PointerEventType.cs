
/*
 * Distinguishes mouse pointer input from touch pointer input.
 */
namespace Rewired.Integration.UnityUI {
    public enum PointerEventType {
        Mouse,
        Touch
    }
}
