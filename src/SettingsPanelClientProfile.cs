using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The client profile settings page: the current client's name, logo and colours, and its test
/// gear, sorted by name; a row opens its editor and the add button opens the dialog in create mode.
/// </summary>
public class SettingsPanelClientProfile : SubPanel
{
    [SerializeField]
    private CreateTestAssetDialog assetDialog;
    [SerializeField]
    private TMP_Text clientName;
    [SerializeField]
    private Image backing;
    [SerializeField]
    private Image logo;
    [SerializeField]
    private Transform buildPoint;
    [SerializeField]
    private Button itemPrefab;
    [SerializeField]
    private Button addButton;
    [SerializeField]
    private Button resetButton;

    void Start()
    {
        addButton.onClick.AddListener(() => { assetDialog.Set(); });
        resetButton.onClick.AddListener(ResetToDefault);
    }

    void OnEnable()
    {
        Constants.onUIRefresh += ShowClient;
    }

    void OnDisable()
    {
        Constants.onUIRefresh -= ShowClient;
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
            ShowClient();
            RefreshList();
        }
    }

    /// <summary>
    /// A client without bundled branding shows the logo kept from S3; a logo still downloading
    /// appears when OnLogoUpdated raises onUIRefresh.
    /// </summary>
    private void ShowClient()
    {
        ClientDisplayResource.ClientDisplayInfomation infomation = ClientEx.GetClientInfomation(Constants.clientIdentifier);
        clientName.text = Constants.clientIdentifier;
        clientName.color = infomation.companyColorSecondary;
        backing.color = infomation.companyPrimary;
        logo.sprite = infomation.companyLogo;
    }

    /// <summary>
    /// A client without a list of its own gets the default one stored, so that the rows edited
    /// and deleted are stored ones.
    /// </summary>
    public void RefreshList()
    {
        Util.DestroyChildren(buildPoint);
        ClientTestGearSetObject set = InstrumentUtil.LoadTestGearListObject(null);
        if (!set.IsManaged)
        {
            InspecRealm.instance.CurrentRealm.Write(() => { InspecRealm.instance.CurrentRealm.Add(set); });
        }
        IList<TestGearSetDetail> gear = set.SortedTestGearSetDetails;
        for (int i = 0; i < gear.Count; i++)
        {
            TestGearSetDetail detail = gear[i];
            int index = i;
            Button item = Instantiate(itemPrefab, buildPoint);
            item.name = itemPrefab.name;
            item.GetComponentInChildren<TMP_Text>().text = $"{detail.humanReadable}, {detail.serial}, {detail.calibrationExpiry}";
            item.onClick.AddListener(() => { assetDialog.Set(detail, index); });
        }
    }

    /// <summary>
    /// Stores the default test gear in place of the client's list.
    /// </summary>
    private void ResetToDefault()
    {
        InspecRealm.instance.CurrentRealm.Write(InstrumentUtil.LoadTestGearListObject(null).ResetToDefault);
        RefreshList();
    }
}
