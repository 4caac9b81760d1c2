/*
 * Calls Play on each ParticleSystem in systemList, in list order, when PlayParticle is invoked.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayEffectParticle : MonoBehaviour
{
    public List<ParticleSystem> systemList = new List<ParticleSystem>();

    public void PlayParticle()
    {
        for (int i = 0; i < this.systemList.Count; i++)
        {
            ParticleSystem system = this.systemList[i];
            system.Play();
        }
    }
}
