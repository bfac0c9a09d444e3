/*
 * Base for a shop tab page: Init takes a horizontal scroll position, Show and Hide serve scene
 * entry and exit, and SwitchShow and SwitchHide serve tab changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public abstract class ShopContentChild : MonoBehaviour
{
    public ScrollRect scrollRect;
    public abstract void Init(float normalizedX);
    public abstract void Show();
    public abstract void SwitchShow();
    public abstract void Hide();
    public abstract void SwitchHide();
}
