/*
 * Enables the next button only while the date picker has a selection, and gives the selected dates
 * to the create-files subpanel as a list each time the selection changes.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Bitsplash.DatePicker;
using System;

public class CreateFilesPanelCalenderSelect : MonoBehaviour
{
    public DatePickerSettings date;
    [SerializeField] CreateFilesSubpanel createFilesPanel;
    [SerializeField] Button nextButton;

    [SerializeField] DateTime startDate;
    [SerializeField] DateTime gotoDate;

    bool dateSelected
    {
        get { return date.Content.Selection.Count > 0; }
    }

    /// <summary>
    /// The listener is added on each enable and removed on disable.
    /// </summary>
    private void OnEnable()
    {        
        date.Content.OnSelectionChanged.AddListener(DateSelected);
        // The button is set again on enable, because the listener is removed while disabled and
        // selection changes made then are not seen.
        nextButton.interactable = dateSelected;
    }

    private void OnDisable()
    {
        date.Content.OnSelectionChanged.RemoveListener(DateSelected);
    }

    void DateSelected()
    {
        nextButton.interactable = dateSelected;

        // When the selection becomes empty, selectedDates keeps the last non-empty list and only
        // the button is disabled.
        if (dateSelected)
        {            
            List<DateTime> dates = new List<DateTime>();

            for (int i = 0; i < date.Content.Selection.Count; i++)
            {
                dates.Add(date.Content.Selection.GetItem(i));
            }
            createFilesPanel.selectedDates = dates;
        }
    }

}
