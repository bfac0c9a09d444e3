/*
 * Finds the nearest SubDanceController among the parents on first access and caches it.
 */
using UnityEngine;

public class SubDanceChild : MonoBehaviour
{
    SubDanceController _main;

    public SubDanceController main
    {
        get
        {
            if (_main == null)
            {
                _main = GetComponentInParent<SubDanceController>();
            }
            return _main;
        }
    }
}
