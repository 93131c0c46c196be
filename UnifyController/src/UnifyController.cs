/*
 * Defines a callback signature that passes only the sending object.
 */
namespace UnifyController {
    /// <summary>
    /// Handlers get no event-args parameter and return nothing.
    /// </summary>
    public delegate void ShowBallonIcon(object sender);
}
