/*
 * Applies the configured sorting order to a trail renderer once, at Start, so the trail draws in
 * the chosen order.
 */
using UnityEngine;

public class TrailSortingOrder : MonoBehaviour
{
    public TrailRenderer m_TrailRanderer;
    public int m_SortingOrder;
    // Start is called before the first frame update
    void Start()
    {
        m_TrailRanderer.sortingOrder = m_SortingOrder;
    }

}
