/*
 * Plays the named sound effect on any frame in which the sibling particle system holds more live
 * particles than it did on the previous frame. A burst of several particles in one frame therefore
 * gives one sound, not one per particle.
 */
using UnityEngine;
using UnityEngine.Assertions;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleSoundEffect : MonoBehaviour
{
    [SerializeField] private string efxName;
    private ParticleSystem _particleSystem;
    private int _numberOfParticles;

	private void Start()
	{
        _particleSystem = GetComponent<ParticleSystem>();
        // Seeding from the current count means particles already alive at start do not trigger a
        // sound on the first Update.
        _numberOfParticles = _particleSystem.particleCount;
    }

	private void Update()
	{
		var numberOfParticles = _particleSystem.particleCount;
		if (numberOfParticles > _numberOfParticles)
		{
            MonoSingleton<SoundMgr>.Instance.PlayEfx(efxName);
        }
		_numberOfParticles = numberOfParticles;
	}

	private void OnDestroy()
	{
        Destroy(this);
    }
}
