/*
 * Fades the sibling Image from clear to white over one second of frame time, then disables itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeComponent : MonoBehaviour
{
    private Image image;
   
    private float currentT;

    private void Awake()
    {
        this.image = GetComponent<Image>();
    }

    private void Start()
    {
        this.image.color = Color.clear;
        
    }

    private void Update()
    {
        currentT += Time.deltaTime;

        float t = this.currentT / 1f;

        // Color.Lerp clamps t above one, so an overshooting frame still lands on white.
        this.image.color = Color.Lerp(Color.clear, Color.white, t);

        if (this.currentT >= 1f)
        {
            this.enabled = false;
        }

    }
}
