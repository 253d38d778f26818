/*
 * Draws a progress bar that follows this object, with its animation stretched to a requested
 * length. Start creates the bar, reads the length of the first clip and hides it. StartBar shows
 * the bar and plays the animation, and StopBar hides it and disables the animator.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour
{
    [SerializeField] private GameObject ProgressBarPrefab;
    [SerializeField] private Vector3 BarOffset = new Vector3(0, -0.5f, 0);

    private GameObject progressBarInstance;
    private Animator animator;
    private float animationLength;
    
    private int layer;

    private void Start()
    {
        progressBarInstance = Instantiate(ProgressBarPrefab, transform);
        progressBarInstance.GetComponent<Renderer>().sortingOrder = 5;
        animator = progressBarInstance.GetComponent<Animator>();
        animationLength = animator.runtimeAnimatorController.animationClips[0].length;
        layer = animator.GetLayerIndex(Constants.AnimationLayers.Base);
        HideBar();
    }

    void Update ()
    {
        progressBarInstance.transform.position = transform.position + BarOffset;
    }

    public void StartBar(float desiredLength)
    {
        ShowBar();
        // Speed scales the clip to the wanted duration; for example, a 1 second clip over 4
        // seconds plays at 0.25.
        animator.speed = animationLength / desiredLength;
        animator.enabled = true;
        animator.Play(Constants.Animations.ShowProgress, layer);
    }

    public void StopBar()
    {
        HideBar();
        animator.enabled = false;
    }

    private void HideBar()
    {
        progressBarInstance.SetActive(false);
    }

    private void ShowBar()
    {
        progressBarInstance.SetActive(true);
    }
}
