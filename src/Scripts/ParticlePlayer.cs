/*
 * Starts or stops one of the serialized particle systems chosen by type.
 */
using RotaryHeart.Lib.SerializableDictionary;
using UnityEngine;

public class ParticlePlayer : MonoBehaviour
{
    public enum ParticleType { ORDER, MUSIC }

    [SerializeField]
    SerializableDictionaryBase<ParticleType, ParticleSystem> _particles = new SerializableDictionaryBase<ParticleType, ParticleSystem>();

    public void ToggleParticles(ParticleType type, bool toggle)
    {
        // True plays the system of the given type and false stops it; the type must be present in
        // the dictionary.
        if (toggle)
        {
            _particles[type].Play();
        }
        else
        {
            _particles[type].Stop();
        }
    }
}
