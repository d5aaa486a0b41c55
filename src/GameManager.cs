/*
 * Declares a MonoBehaviour with no members or behavior of its own.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
}
