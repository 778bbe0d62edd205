using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The equipment codes settings page: the current client's codes, sorted by code; a row opens
/// its editor and the add button opens the dialog in create mode.
/// </summary>
public class SettingsPanelEquipmentCodes : SubPanel
{
    [SerializeField]
    private CreateEquipmentDialog equipmentDialog;
    [SerializeField]
    private Transform buildPoint;
    [SerializeField]
    private Button itemPrefab;
    [SerializeField]
    private Button addButton;

    void Start()
    {
        addButton.onClick.AddListener(() => { equipmentDialog.Set(); });
    }

    /// <summary>
    /// The page belongs to the client chosen on the home screen; without one it stays closed.
    /// </summary>
    public override void OnOpen()
    {
        base.OnOpen();
        Show(Constants.clientIdentifier != null);
        if (Constants.clientIdentifier != null)
        {
            RefreshList();
        }
    }

    /// <summary>
    /// One row per code, named after it; the row's index is the one the dialog edits.
    /// </summary>
    public void RefreshList()
    {
        Util.DestroyChildren(buildPoint);
        IList<EquipmentCodeDetailObject> codes = InstrumentUtil.LoadEquipmentObject(null).sortedByEquipmentCode;
        for (int i = 0; i < codes.Count; i++)
        {
            EquipmentCodeDetailObject code = codes[i];
            int index = i;
            Button item = Instantiate(itemPrefab, buildPoint);
            item.name = code.equipmentCode;
            item.GetComponentInChildren<TMP_Text>().text = $"{code.equipmentCode}: {code.description}, {Util.EnumToReadableName(code.CalibrationTypeEnum)}, {code.defaultCalibrationCount} points";
            item.onClick.AddListener(() => { equipmentDialog.Set(code, index); });
        }
    }
}
