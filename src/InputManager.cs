/*
 * Writes the message a caller passes in to the Unity console.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
    public void ButtonPressed(string message)
    {
       Debug.Log(message);
    }
}
