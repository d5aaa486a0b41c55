/*
 * Declares a MonoBehaviour with no fields, methods or behavior of its own.
 */
using UnityEngine;

public class Bootstrapper : MonoBehaviour
{
}
