using UnityEngine;

/// <summary>
/// A hit effect that stays on the tile it was made for, though it sits under another parent, and
/// goes away once that tile has faded out.
/// </summary>
public class ReadyEffect : MonoBehaviour
{
    public GameObject objParent;

    void LateUpdate()
    {
        if (objParent == null || !objParent.activeInHierarchy)
        {
            Destroy(gameObject);
            return;
        }
        transform.position = objParent.transform.position;
    }
}
