/*
 * Shows a panel by moving it under OnParent and hides it by moving it under OffParent, recording
 * the current state in CurrentEnable.
 */
using UnityEngine;

public class UIPanels : MonoBehaviour
{
    private RectTransform   myRect;
    public Transform        OnParent;
    public Transform        OffParent;
    Vector2                 ScalingSize = Vector2.zero;

    public bool CurrentEnable;
    public void DoActive(bool doFirstSibling)
    {
        CurrentEnable = true;
        if (myRect == null)
            myRect          = GetComponent<RectTransform>();
        transform.SetParent(OnParent);
        DoScaling();
        // Sibling index sets UI draw order: the first sibling draws behind the others and the last
        // draws on top.
        if (doFirstSibling)
            transform.SetAsFirstSibling();
        else
            transform.SetAsLastSibling();
    }

    public void DoDeactive()
    {
        CurrentEnable = false;
        transform.SetParent(OffParent);
    }

    void DoScaling()
    {
        // Zeroing both values makes the rect match its anchor area inside the new parent.
        myRect.anchoredPosition             = ScalingSize;
            myRect.sizeDelta                    = ScalingSize;

    }
}
