using UnityEngine;

// Serves as the base class for all menu panels
// Handles open/close animation business and provides a few convenience fields

public class Menu : MonoBehaviour
{
    Animator _animator;
    CanvasGroup _canvasGroup;

    public bool IsOpen
    {
        get
        {
            return _animator.GetBool("IsOpen");
        }
        set
        {
            _animator.SetBool("IsOpen", value);
        }
    }

    public void Awake()
    {
        // expand to fit screen
        _animator = GetComponent<Animator>();
        _canvasGroup = GetComponent<CanvasGroup>();

        var rectTransform = GetComponent<RectTransform>();
        var offset = new Vector2(0, 0);
        rectTransform.offsetMin = offset;
        rectTransform.offsetMax = offset;
    }

    public void Update()
    {
        AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(0);

        if (!stateInfo.IsName("Open"))
        {
            _canvasGroup.blocksRaycasts = _canvasGroup.interactable = false;
            return;
        }

        _canvasGroup.blocksRaycasts = _canvasGroup.interactable = true;
    }
}
