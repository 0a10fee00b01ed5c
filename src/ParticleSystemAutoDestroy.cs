/*
 * Destroys its GameObject once the main duration of the ParticleSystem on the same object has
 * elapsed after Start. That ParticleSystem must be present.
 */
using UnityEngine;

namespace TELVILIO
{
    public class ParticleSystemAutoDestroy : MonoBehaviour
    {
        private void Start()
        {
            Object.Destroy(base.gameObject, GetComponent<ParticleSystem>().main.duration);
        }
    }
}
