/*
 * Keeps the children of this locator ordered by a caller-supplied comparison. Placeholders and
 * animated objects both get their position from one binary search over the existing children. With
 * no comparison set, the search returns -1 and placeholders keep whatever sibling order SetParent
 * gives them.
 */
using UnityEngine;

public class TwilightAnimationLocatorSorted : TwilightAnimationLocator
{
    public delegate int SortCompareFunction(Transform a, Transform b);

    SortCompareFunction m_SortCompareFunction;


    public void SetSortCompateFunction( SortCompareFunction func )
    {
        m_SortCompareFunction = func;
    }

    /// <summary>
    /// Upper-bound binary search, which assumes the children are already in sorted order. Example:
    /// with children keyed 1, 3, 5 and an insert keyed 3, idx 1 compares equal so first becomes 2,
    /// then idx 2 compares less so end becomes 2, and the result is 2. Equal items therefore land
    /// after the existing ones.
    /// </summary>
    int CalculateInsertSiblingIndex(GameObject insert)
    {
        if( m_SortCompareFunction == null )
        {
            return -1;
        }

        Transform t = insert.transform;

        int count = transform.childCount;

        int first = 0;
        int end = count;
        while (first != end)
        {
            int mid = (end - first) / 2;

            int idx = first + mid;

            Transform mid_t = transform.GetChild(idx);
            if (m_SortCompareFunction(t, mid_t) < 0)
            {
                end = idx;
            }
            else
            {
                first = idx + 1;
            }
        }

        return first;
    }

    protected override void SetPlaceholderParent(GameObject placeholder)
    {
        if( placeholder == null )
        {
            return;
        }

        int sibling_idx = CalculateInsertSiblingIndex(placeholder);

        // The index is computed before reparenting, so a placeholder not yet under this locator is
        // not compared against itself. Passing false keeps local coordinates rather than world
        // position.
        placeholder.transform.SetParent(transform, false);
        if( sibling_idx >= 0 )
        {
            placeholder.transform.SetSiblingIndex(sibling_idx);
        }
        // This resets the world position to the locator's own position after the local-space
        // reparent.
        placeholder.transform.position = transform.position;
    }


    public override void PlaceAnimateObject(AnimateObject animate_object, bool bSetPosition = false, bool bSetRotation = false, bool bIgnoreOverride = false)
    {
        // An override locator takes the placement instead, always with rotation set, so no sorted
        // insertion happens here.
        if (m_OverridePlaceLocator != null && !bIgnoreOverride)
        {
            m_OverridePlaceLocator.PlaceAnimateObject(animate_object, bSetPosition, true, false);
            return;
        }
        
        if( animate_object == null )
        {
            return;
        }

        int sibling_idx = CalculateInsertSiblingIndex(animate_object.gameObject);

        animate_object.PlaceOnAnimationLocator(this, bSetPosition, bSetRotation, sibling_idx);
    }
}
