using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Start and Update have empty bodies, so this component does nothing.
/// </summary>
public class InputRouter : MonoBehaviour
{
    private void Start()
    {
    }

    void Update()
    {
    }
}
