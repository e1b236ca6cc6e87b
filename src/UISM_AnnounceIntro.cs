using UnityEngine;

public class UISM_AnnounceIntro : StateMachineBehaviour
{
    private Popup_Base m_popupScript;

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        m_popupScript = animator.gameObject.GetComponent<Popup_Base>();
        if (m_popupScript != null) m_popupScript.StartTimer();
    }
}
