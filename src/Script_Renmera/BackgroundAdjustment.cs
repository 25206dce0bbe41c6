/*
 * On two aspect ratios, reshapes the four corner pieces of four background sets by giving each a
 * fixed local scale, once, in Awake. Every other ratio leaves the pieces untouched.
 */
using UnityEngine;

/// <summary>
/// Adjusts the corner pieces of the home, welcome and loading backgrounds on specific aspect ratios
/// </summary>
public class BackgroundAdjustment : MonoBehaviour
{
    /// <summary>
    /// Cached only inside the aspect-ratio branch, so it stays null on other ratios.
    /// </summary>
    private Transform _myTransform;
    private Transform _trTopLeft, _trTopRight, _trBottomLeft, _trBottomRight;
    private Transform _trWelcomeTopLeft, _trWelcomeTopRight, _trWelcomeBottomLeft, _trWelcomeBottomRight;
    private Transform _trLoadingTopLeft, _trLoadingTopRight, _trLoadingBottomLeft, _trLoadingBottomRight;
    private Transform _trLoadingEventsTopLeft, _trLoadingEventsTopRight, _trLoadingEventsBottomLeft, _trLoadingEventsBottomRight;
    /// <summary>
    /// These vectors are assigned as localScale: a negative x mirrors a piece horizontally, a
    /// negative y mirrors it vertically, and 1.2 stretches the height by 20 percent.
    /// </summary>
    private readonly Vector3 _v3PositionTopLeft = new Vector3(-1f, 1.2f, 1f);
    private readonly Vector3 _v3PositionTopRight = new Vector3(1f, 1.2f, 1f);
    private readonly Vector3 _v3PositionBottomLeft = new Vector3(-1f, -1.2f, 1f);
    private readonly Vector3 _v3PositionBottomRight = new Vector3(1f, -1.2f, 1f);

    private void Awake()
    {
        // Runs only when GetAspectRatio returns one of these two strings.
        if (Renmera_script.GetAspectRatio() == "200" || Renmera_script.GetAspectRatio() == "12")
        {
            _myTransform = transform;

            // Home and welcome screens
            _trTopLeft = _myTransform.Find("/CanvasBackground/CommonBG/BackgroundTopLeft");
            // A path starting with a slash is searched from the scene root, so these pieces need
            // not be children of this object.
            _trTopRight = _myTransform.Find("/CanvasBackground/CommonBG/BackgroundTopRight");
            _trBottomLeft = _myTransform.Find("/CanvasBackground/CommonBG/BackgroundBottomLeft");
            _trBottomRight = _myTransform.Find("/CanvasBackground/CommonBG/BackgroundBottomRight");
            _trWelcomeTopLeft = _myTransform.Find("/CanvasScreenWelcomeMessage/Background/BackgroundTopLeft");
            _trWelcomeTopRight = _myTransform.Find("/CanvasScreenWelcomeMessage/Background/BackgroundTopRight");
            _trWelcomeBottomLeft = _myTransform.Find("/CanvasScreenWelcomeMessage/Background/BackgroundBottomLeft");
            _trWelcomeBottomRight = _myTransform.Find("/CanvasScreenWelcomeMessage/Background/BackgroundBottomRight");

            // Loading section
            _trLoadingTopLeft = _myTransform.Find("BackGround_EVENT/BackgroundTopLeft");
            // These paths have no leading slash, so they are looked up among this object's own
            // descendants.
            _trLoadingTopRight = _myTransform.Find("BackGround_EVENT/BackgroundTopRight");
            _trLoadingBottomLeft = _myTransform.Find("BackGround_EVENT/BackgroundBottomLeft");
            _trLoadingBottomRight = _myTransform.Find("BackGround_EVENT/BackgroundBottomRight");

            // Loading events section
            _trLoadingEventsTopLeft = _myTransform.Find("/CanvasScreenSceneSplash/BackGround_EVENT/BackgroundTopLeft");
            _trLoadingEventsTopRight = _myTransform.Find("/CanvasScreenSceneSplash/BackGround_EVENT/BackgroundTopRight");
            _trLoadingEventsBottomLeft = _myTransform.Find("/CanvasScreenSceneSplash/BackGround_EVENT/BackgroundBottomLeft");
            _trLoadingEventsBottomRight = _myTransform.Find("/CanvasScreenSceneSplash/BackGround_EVENT/BackgroundBottomRight");

            // All sixteen pieces must exist when Awake runs; a missing one leaves a null field and
            // this line throws. The chain copies one Vector3 into each piece, right to left, so
            // all four top-left corners get (-1, 1.2, 1).
            _trTopLeft.localScale = _trWelcomeTopLeft.localScale = _trLoadingTopLeft.localScale = _trLoadingEventsTopLeft.localScale = _v3PositionTopLeft;
            _trTopRight.localScale = _trWelcomeTopRight.localScale = _trLoadingTopRight.localScale = _trLoadingEventsTopRight.localScale = _v3PositionTopRight;
            _trBottomLeft.localScale = _trWelcomeBottomLeft.localScale = _trLoadingBottomLeft.localScale = _trLoadingEventsBottomLeft.localScale = _v3PositionBottomLeft;
            // Bottom-right pieces get (1, -1.2, 1): flipped vertically and stretched, but not
            // mirrored sideways.
            _trBottomRight.localScale = _trWelcomeBottomRight.localScale = _trLoadingBottomRight.localScale = _trLoadingEventsBottomRight.localScale = _v3PositionBottomRight;
        }
    }
}
