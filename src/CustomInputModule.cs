/*
 * Subclasses StandaloneInputModule without changing any of its behaviour.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CustomInputModule : StandaloneInputModule
{

}
