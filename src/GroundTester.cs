using UnityEngine;

/// <summary>
/// isGrounded is true while this object's trigger touches at least one collider tagged "Ground".
/// </summary>
public class GroundTester : MonoBehaviour
{
    public bool isGrounded;

    private int _groundContacts;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Ground"))
        {
            _groundContacts++;
            isGrounded = true;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Ground"))
        {
            _groundContacts--;
            isGrounded = _groundContacts > 0;
        }
    }
}
