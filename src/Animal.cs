/*
 * Shows either the normal or the fat model and keeps its animator busy. SetState swaps the active
 * model and takes that model's Animator, and Update starts a random numbered state whenever the
 * animator reports "NoState".
 */
using System.Collections.Generic;
using UnityEngine;

public class Animal : MonoBehaviour
{
    public GameObject NormalObject;
    public GameObject FatObject;
    public int AnimationCount;
    public List<AudioClip> Sounds;

    public bool IsFat { get; private set; }

    public void SetState(bool fat)
    {
        IsFat = fat;
        FatObject.SetActive(fat);
        NormalObject.SetActive(!fat);
        animator = (fat ? FatObject : NormalObject).GetComponent<Animator>();
    }

    private void Awake()
    {
        SetState(false);
    }

    private void Update()
    {
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("NoState")) animator.Play(Random.Range(0, AnimationCount).ToString());
    }

    private Animator animator;
}
