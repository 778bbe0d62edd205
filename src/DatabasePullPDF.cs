/*
 * Serializable UI references for a progress display: square entries with a label and canvas group,
 * a status text, a rotor transform and a status group.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

[Serializable]
public class DatabasePullProgressSquare
{
    public Transform target;
    public TMP_Text name;
    public CanvasGroup group;

    /// <summary>
    /// Takes the first TMP_Text and CanvasGroup found on target or its children.
    /// </summary>
    void Bind()
    {
        name = target.GetComponentInChildren<TMP_Text>();
        group = target.GetComponentInChildren<CanvasGroup>();
    }
}

public class DatabasePullPDF : MonoBehaviour
{
    [SerializeField]
    private TMP_Text currentStatus;

    [SerializeField]
    private Transform rotor;

    public List<DatabasePullProgressSquare> squares;

    [SerializeField]
    private CanvasGroup status;
}
