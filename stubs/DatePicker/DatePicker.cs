// Stands in for the Bitsplash date picker (Bitsplash.DatePicker): it holds a selection of dates
// and raises OnSelectionChanged; the typed command 'choose' picks dates on it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Bitsplash.DatePicker
{
    public enum SelectionType { Single, Multiple }

    public class DatePickerSettings : MonoBehaviour
    {
        [SerializeField] DatePickerContent content = new DatePickerContent();
        public DatePickerContent Content => content;
    }

    [Serializable]
    public class DatePickerContent
    {
        public SelectionType SelectionMode;
        public DateTime DisplayDate = DateTime.Today;
        public DateTime StartDate = DateTime.Today;
        public UnityEvent OnSelectionChanged = new UnityEvent();
        public DatePickerCollection Selection;
        public DatePickerContent() { Selection = new DatePickerCollection(this); }
    }

    [Serializable]
    public class DatePickerCollection
    {
        [SerializeField] List<DateTime> dates = new List<DateTime>();
        [SerializeField] DatePickerContent owner;
        internal DatePickerCollection(DatePickerContent owner) { this.owner = owner; }

        public int Count => dates.Count;
        public DateTime GetItem(int index) => dates[index];
        public bool Contains(DateTime date) => dates.Contains(date.Date);
        public void SelectOne(DateTime date) => Change(new[] { date.Date });
        public void SelectRange(DateTime from, DateTime to) =>
            Change(Enumerable.Range(0, (int)(to.Date - from.Date).TotalDays + 1).Select(i => from.Date.AddDays(i)));
        public void Add(DateTime date) => Change(dates.Append(date.Date));
        public void Clear() => Change(new DateTime[0]);

        void Change(IEnumerable<DateTime> selected)
        {
            dates = selected.Distinct().OrderBy(d => d).ToList();
            if (dates.Count > 0)
                owner.DisplayDate = dates[0];
            owner.OnSelectionChanged.Invoke();
        }
    }
}
