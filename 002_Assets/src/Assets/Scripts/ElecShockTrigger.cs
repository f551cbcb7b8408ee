/*
 * On each trigger entry, plays a random clip, a large shock on source 1 for layer-8 colliders and
 * a small one on source 0 otherwise, then fires the Activate animation.
 */
using TMPro;
using UnityEngine;

public class ElecShockTrigger : MonoBehaviour
{
    public Animator shockAnim;

    public AudioClip[] smallShockSound;
    public AudioClip[] largeShockSound;

    public AudioSource[] shockSounds = new AudioSource[2];

    void Start()
    {

    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.layer == 8) // PlayerLayer
        {
            shockSounds[1].clip = largeShockSound[Random.Range(0, largeShockSound.Length)];

            // Stopping first restarts the clip even if the source is already playing.
            shockSounds[1].Stop();
            shockSounds[1].Play();
        }
        else
        {
            shockSounds[0].clip = smallShockSound[Random.Range(0, smallShockSound.Length)];

            shockSounds[0].Stop();
            shockSounds[0].Play();
        }

        shockAnim.SetTrigger("Activate");
    }
}
