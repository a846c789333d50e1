/*
 * Scales the particle systems under this object. Awake records each system's original start size,
 * gravity modifier, start speed and start lifetime, keyed by GameObject name. Setting Scale
 * multiplies those stored originals by the new value.
 */
using UnityEngine;
using System.Collections.Generic;

namespace jp.co.Fentatro.CQGrowApp.Common
{
    public class ParticleScaler : MonoBehaviour
    {
        private float _scale = 1;

        private Dictionary<string, Dictionary<string, float>> _particleInfo = new Dictionary<string, Dictionary<string, float>>();

        public float Scale
        {
            get
            {
                return _scale;
            }
            set
            {
                _scale = value;
                // Values outside 0 to 1 are clamped, for example 1.5 becomes 1. Scaling can only
                // shrink or keep the original size.
                _scale = Mathf.Clamp(_scale, 0, 1);
                ChangeScale();
            }
        }

        private void Awake()
        {
            Dictionary<string, float> param = new Dictionary<string, float>();
            ParticleSystem[] particles = gameObject.GetComponentsInChildren<ParticleSystem>();

            foreach(ParticleSystem particle in particles)
            {
                param = new Dictionary<string, float>();

                // override 前の値を保持しておく
                param.Add("startSize", particle.startSize);
                param.Add("gravityModifier", particle.gravityModifier);
                param.Add("startSpeed", particle.startSpeed);
                param.Add("startLifetime", particle.startLifetime);

                // Keys are GameObject names, so two child systems with the same name make Add
                // throw.
                _particleInfo.Add(particle.gameObject.name, param);
            }
        }

        private void ChangeScale()
        {
            ParticleSystem[] particles = gameObject.GetComponentsInChildren<ParticleSystem>();

            foreach(ParticleSystem particle in particles)
            {
                // Systems added after Awake have no recorded originals and are left unchanged.
                if (!_particleInfo.ContainsKey(particle.gameObject.name))
                {
                    continue;
                }

                // emit前の初期サイズを保持している辞書を用意しておき、その値に対してscale倍した値をセットしてやる
                Dictionary<string, float> param = _particleInfo[particle.gameObject.name];

                // Multiplies the recorded originals, not the current values, so changes do not
                // compound. A start size of 2 becomes 1 at Scale 0.5 and returns to 2 at Scale 1.
                particle.startSize = param["startSize"] * _scale;
                particle.gravityModifier = param["gravityModifier"] * _scale;
                particle.startSpeed = param["startSpeed"] * _scale;
            }
        }
    }
}
