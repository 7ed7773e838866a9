/*
 * Tilts the weapon toward a rotation built from this frame's raw mouse movement times swayMult,
 * easing at smooth times frame time; with no mouse movement the target is no rotation, so the
 * weapon settles back.
 */
using UnityEngine;

public class WeaponSway : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField]
    float smooth = default;
    [SerializeField] float swayMult = default;

    void Update()
    {
        float mouseX = Input.GetAxisRaw("Mouse X") * swayMult;
        Quaternion rotationX = Quaternion.AngleAxis(-(Input.GetAxisRaw("Mouse Y") * swayMult), Vector3.right);
        Quaternion rotationY = Quaternion.AngleAxis(mouseX, Vector3.up);
        Quaternion targetRotation = rotationX * rotationY;
        transform.localRotation = Quaternion.Slerp(transform.localRotation, targetRotation, smooth * Time.deltaTime);
    }
}
