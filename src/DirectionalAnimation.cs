using UnityEngine;

/// <summary>
/// Sends the player's bump direction to the parent Animator as "x" and "y" and fires "PlayAnim".
/// </summary>
public class DirectionalAnimation : MonoBehaviour {

    private Animator m_anim;
    private Collider2D m_col;


    private Vector2 direction = new Vector2();

    // Use this for initialization
    void Start () {
        m_anim = GetComponentInParent<Animator>();
        m_col = GetComponent<Collider2D>();


    }

    /// <summary>
    /// Direction points from this collider's centre toward the player's; if both centres coincide,
    /// Normalize leaves it zero.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D col) {
        if (LayerMask.LayerToName(col.gameObject.layer).Equals("Player")) {
            // Get the direction of the collision
            Vector2 dir = col.collider.bounds.center - m_col.bounds.center;
            // Normalise the direction vector
            dir.Normalize();

            // Set the directions
            m_anim.SetFloat("x", dir.x);
            m_anim.SetFloat("y", dir.y);

            // Play the animation
			m_anim.SetTrigger("PlayAnim");

        }
    }

    /// <summary>
    /// Same as the collision case, for trigger colliders.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col) {
        if (LayerMask.LayerToName(col.gameObject.layer).Equals("Player")) {
            Debug.Log("Snake Triggered");
            // Get the direction of the collision
            Vector2 dir = col.bounds.center - m_col.bounds.center;
            // Normalise the direction vector
            dir.Normalize();

            // Set the directions
            m_anim.SetFloat("x", dir.x);
            m_anim.SetFloat("y", dir.y);

            // Play the animation
			m_anim.SetTrigger("PlayAnim");

        }
    }
}
