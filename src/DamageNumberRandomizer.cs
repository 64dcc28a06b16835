/*
 * On Awake, scales the fade, translation and scale durations, each by its own random factor. With
 * _randomness 0.2, each factor lies between 0.9 and 1.1.
 */
using UnityEngine;


public class DamageNumberRandomizer : MonoBehaviour
{
    public FadeAndDestroy _fading;
    public TranslationSequence _translation;
    public ScaleSequence _scale;

    public float _randomness = 0.2f; //Percent time randomness for sequences

    void Awake()
    {
        _fading._fadeTime *= 1 + _randomness * (0.5f - Random.value);
        _translation._translationTime *= 1 + _randomness * (0.5f - Random.value);
        _scale._scaleTime *= 1 + _randomness * (0.5f - Random.value);
    }

}
