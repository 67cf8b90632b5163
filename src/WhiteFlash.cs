/*
 * Keeps the last instance to wake in a static field and restarts a named animation on layer 0 from
 * its beginning.
 */
using UnityEngine;

public class WhiteFlash : MonoBehaviour
{
    public static WhiteFlash instance;
    [SerializeField]
    private Animator m_anim;
    
    private void Awake()
    {
        instance = this;
    }

    public void Play(string anim)
    {
        m_anim.Play(anim, 0, 0f);
    }
}
