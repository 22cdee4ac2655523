/*
 * Holds an array of UI Image references set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckboxFillerControl : MonoBehaviour
{
    public Image[] fillers;
}
