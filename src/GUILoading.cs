/*
 * Loading overlay. Restart shows the overlay with its logo and glow, rewinds both tweens and turns
 * the collider on. FinishLoading hides the logo and glow, plays the tweens, moves the camera over
 * 2.5 seconds and starts Deactivate. Deactivate waits the same 2.5 seconds, turns the object info
 * displays back on, updates them two frames later, then turns off the collider and the overlay.
 * The info displays are changed only when no friend is being visited.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUILoading : GUIBase
{
    [SerializeField]
    private UISprite spriteLogo;
    [SerializeField]
    private UISprite spriteGlow;
    [SerializeField]
    private TweenAlpha tweenBackground;
    [SerializeField]
    private TweenScale tweenClouds;
    [SerializeField]
    private BoxCollider boxCollider;

    public void Restart()
    {
        gameObject.SetActive(true);

        spriteLogo.gameObject.SetActive(true);
        spriteGlow.gameObject.SetActive(true);

        tweenBackground.ResetToBeginning();
        tweenClouds.ResetToBeginning();

        boxCollider.enabled = true;
    }

    public void FinishLoading()
    {
        spriteLogo.gameObject.SetActive(false);
        spriteGlow.gameObject.SetActive(false);

        tweenBackground.PlayForward();
        tweenClouds.PlayForward();

        CameraController.MoveToPoint(new Vector3(-4f, 7f, -4f), Quaternion.Euler(0, 45, 0), 2.5f);

        // The displays are switched off for the camera move and switched back on in Deactivate.
        if (GameManager.ActualVisitedFriendID == null)
            ObjectInfoDisplayManager.DeactivateAllDisplays();

        StartCoroutine(Deactivate());
    }

    private System.Collections.IEnumerator Deactivate()
    {
        yield return new WaitForSeconds(2.5f);

        if (GameManager.ActualVisitedFriendID == null)
            ObjectInfoDisplayManager.ActivateAllDisplays();

        // The displays are updated two frames after they are switched on, not in the same frame.
        yield return null;
        yield return null;

        if (GameManager.ActualVisitedFriendID == null)
            ObjectInfoDisplayManager.UpdateAllDisplays();

        // The collider is disabled here and enabled again in Restart.
        boxCollider.enabled = false;

        gameObject.SetActive(false);
    }
}
