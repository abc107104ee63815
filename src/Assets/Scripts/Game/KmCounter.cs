using UnityEngine;
using TMPro;
using System;

public class KmCounter : MonoBehaviour
{
    [SerializeField] private TMP_Text kmCounter;
    [SerializeField] private GameProxy gp;

    private string t;

    private void Update()
    {
        t = ((int)Math.Floor(gp.mDriven / 1000.0f) + 45405).ToString();
        while (t.Length < 5) t = t.Insert(0, "0");
        kmCounter.text = t;
    }
}
