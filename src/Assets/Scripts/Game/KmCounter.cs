/*
 * Shows GameProxy.mDriven as a zero-padded kilometre reading every frame.
 */
using UnityEngine;
using TMPro;
using System;

public class KmCounter : MonoBehaviour
{
    [SerializeField] private TMP_Text kmCounter;
    [SerializeField] private GameProxy gp;

    private string kmText;

    private void Update()
    {
        // Example: an mDriven of 2500 floors to 2, and adding 45405 gives 45407.
        kmText = ((int)Math.Floor(gp.mDriven / 1000.0f) + 45405).ToString();
        while (kmText.Length < 5) kmText = kmText.Insert(0, "0");
        kmCounter.text = kmText;
    }
}
