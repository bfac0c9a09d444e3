using UnityEngine;

/// <summary>
/// Base for the count views, giving lazy access to the NumberCountViewController they sit under.
/// </summary>
public class NumberCountViewChild : MonoBehaviour
{
    NumberCountViewController _main;

    public NumberCountViewController main
    {
        get
        {
            if (_main == null)
            {
                _main = GetComponentInParent<NumberCountViewController>();
            }
            return _main;
        }
    }
}
