/*
 * Restarts the Animator's current state from its beginning at random intervals between minDelay
 * and maxDelay seconds, and each call schedules the next one through Invoke.
 */
using UnityEngine;

public class AnimationPlay : MonoBehaviour
{
    [SerializeField]
    private float minDelay = 2.0f;
    [SerializeField]
    private float maxDelay = 3.0f;

    private Animator _animator = null;

    private void Start()
    {
        _animator = GetComponent<Animator>();

        Invoke("PlayAni", Random.Range(minDelay, maxDelay));
    }

    private void PlayAni()
    {
        if (_animator.gameObject.activeSelf)
        {
            // Replays the state on layer 0 from normalized time 0. An inactive object skips the
            // replay but keeps its schedule.
            _animator.Play(_animator.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, 0.0f);
        }

        Invoke("PlayAni", Random.Range(minDelay, maxDelay));
    }
}
