/*
 * Every half second, sets the sprite to a random opaque color, with each RGB channel drawn between
 * 0 and 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class RainbowLerp : MonoBehaviour
{
    private SpriteRenderer Rend;
    private float currentTime;

    private void Awake()
    {
        Rend = GetComponent<SpriteRenderer>();
    }
    private void Update()
    {
        currentTime += Time.deltaTime;
        if (currentTime >= .5f)
        {
            Rend.color = new Color(Random.value, Random.value, Random.value);
            currentTime = 0;
        }
    }
}
