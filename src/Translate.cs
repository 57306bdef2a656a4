/*
 * Empty MonoBehaviour component with no fields or methods.
 */
using Medicine;
using UnityEngine;
using UnityEngine.UI;

public class Translate : MonoBehaviour
{
}
