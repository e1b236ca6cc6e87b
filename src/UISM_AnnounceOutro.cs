/*
 * On entering this Animator state, finds a Popup_Base on the animator's object and, if present,
 * calls EndAnnounce.
 */
using UnityEngine;

public class UISM_AnnounceOutro : StateMachineBehaviour
{
    private Popup_Base m_popupScript;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        m_popupScript = animator.gameObject.GetComponent<Popup_Base>();
        if (m_popupScript != null) m_popupScript.EndAnnounce();
    }
}
