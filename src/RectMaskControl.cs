using UnityEngine;

/// <summary>
/// The lobby guide's cut-out mask. MainPetPanel only shows and hides its object.
/// </summary>
public class RectMaskControl : MonoBehaviour
{
}
