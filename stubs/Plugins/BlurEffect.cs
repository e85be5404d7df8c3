// Stands in for BlurEffect, the blur image effect of the camera's picture. Nothing is drawn here:
// the scripts only name it as a field's type.
using UnityEngine;

public class BlurEffect : MonoBehaviour
{
}
