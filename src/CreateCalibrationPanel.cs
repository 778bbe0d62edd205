/*
 * Lets the user create a new calibration for an instrument, or revisit a stored one, then save or
 * sign it. One of the Set overloads must run first. It picks the calibration mode, activates only
 * the matching equipment view, configures the graph, fixes a linking ID and hands the instrument
 * to the AttachPanel. Context actions arriving through SendAction then save, discard, attach or
 * finalize. Both saving and signing go through CreateOrUpdateCalibration, which deletes the held
 * calibration from the Realm and writes a freshly generated object of the same type in its place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson;
using UnityEngine;
using Realms;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class CreateCalibrationPanel : UIPanel, ISignable
{
    /// <summary>
    /// Null after the new-calibration Set and holds the revisited object after the other overload;
    /// CreateOrUpdateCalibration uses this to decide between creating and replacing.
    /// </summary>
    private ICalibrationDataObject currentlyHeldCalibration;
    [SerializeField] private GraphCreation graphCreation;
    [SerializeField] private UIAddCalibrationReadWrite readWrite;
    [SerializeField] private UIAddCalibrationData calibrationData;

    /// <summary>
    /// Filled in Start with one factory per mode, each building the matching concrete calibration
    /// type from readWrite.
    /// </summary>
    private Dictionary<CalibrationModesTypes, Func<ICalibrationDataObject>> calibrationActionMap;
    private CalibrationModesTypes currentCalibrationMode;

    /// <summary>
    /// Keyed by calibration mode; after either Set call only the view for the current mode is
    /// active.
    /// </summary>
    public Dictionary<CalibrationModesTypes, EquipmentView> equipmentViewsByMode =
        new Dictionary<CalibrationModesTypes, EquipmentView>();
    /// <summary>
    /// Reads the conductor chosen in the active view; the Dictionary indexer throws if the current
    /// mode has no registered view.
    /// </summary>
    public UserObject conductee => equipmentViewsByMode[currentCalibrationMode].calibrationConductor.Get();
    
    [SerializeField]
    private Toggle autofillOutputToggle;
    public override void Start()
    {
        base.Start();
        
        // The toggle writes a static flag on Constants, so its effect reaches beyond this panel.
        autofillOutputToggle.onValueChanged.AddListener((e) =>
        {
            Constants.AutofillOutputAsLeft = e;
        });
        
        calibrationActionMap = new Dictionary<CalibrationModesTypes, Func<ICalibrationDataObject>>
        {
            {
                CalibrationModesTypes.controlValve,
                () => readWrite.GenerateCalibrationDataObject<ControlValveCalibrationDataObject>()
            },
            {
                CalibrationModesTypes.digitalSwitch,
                () => readWrite.GenerateCalibrationDataObject<DigitalSwitchCalibrationDataObject>()
            },
            {
                CalibrationModesTypes.transmitter,
                () => readWrite.GenerateCalibrationDataObject<TransmitterCalibrationDataObject>()
            }
        };
        // Listeners are attached only to views already in the dictionary when Start runs. Each
        // lambda captures its own iteration's kvp, so it reads the conductor of the view that
        // raised the event.
        foreach (var kvp in equipmentViewsByMode)
        {
            kvp.Value.calibrationConductor.onValueChanged.AddListener((b) =>
            {
                OnConductorChanged(kvp.Value.calibrationConductor.Get());
            });
        }
    }
    

    public override void Show(bool show = true)
    {
        base.Show(show);


        // Hiding deactivates every equipment view; showing reactivates none, because the Set
        // overloads choose the single view to show.
        if (show == false)
        {
            foreach (var equipment in equipmentViewsByMode)
            {
                equipment.Value.gameObject.SetActive(false);
            }
        }
    }
    
    public UIPanel.OverrideContext revisitCalibrationContext;

    public override void OnOpen()
    {
        base.OnOpen();
    }

    [SerializeField] private ContextSignCalibrationButton signButton;

    /// <summary>
    /// Signing is enabled only when the selected user has a signature on file; a null user disables
    /// it and logs an error.
    /// </summary>
    private void OnConductorChanged(UserObject userObject)
    {
        if (userObject == null)
        {
            signButton.SetSigningState(false);
            Debug.LogError("User object null when querying if signature on file");
            return;
        }
        signButton.SetSigningState(userObject.HasSignature);

    }

    private void RebuildContextIfNewPanelsExist()
    {
        revisitCalibrationContext.BuildContexts(); //need to always build contexts each time datacalibration panel is brought up, so that updates from equipment will be reflected here
    }

    /// <summary>
    /// Six random characters for a new calibration, or copied from a revisited one; stamped onto
    /// the saved object and shared with the AttachPanel so attachments can be matched to it.
    /// </summary>
    private string linkingID;
    /// <summary>
    /// Clearing currentlyHeldCalibration here makes a later save add a calibration instead of
    /// replacing one.
    /// </summary>
    internal void Set(InstrumentObject boundAsset)
    {
        linkingID = Util.GetRandomCharacters(6);
        currentlyHeldCalibration = null;
        calibrationData.revisitingCalibration = false;
        // The mode comes from the instrument here, while the revisit overload takes it from the
        // stored calibration.
        currentCalibrationMode = InstrumentUtil.GetCalibrationType(boundAsset);
        foreach (var kvp in equipmentViewsByMode)
        {
            kvp.Value.gameObject.SetActive(kvp.Key == currentCalibrationMode);
        }

        Constants.SetUIStateAsEquipmentOpened();
        // SetFresh resets the active view for the bound asset before the graph and sign button are
        // configured for the same mode.
        equipmentViewsByMode[currentCalibrationMode].SetFresh(boundAsset);
        graphCreation.Set(currentCalibrationMode);
        OnConductorChanged(equipmentViewsByMode[currentCalibrationMode].calibrationConductor.Get());

        ContextTarget.GetPanel<AttachPanel>().Set(boundAsset, linkingID);
    }

    /// <summary>
    /// previousCalibration must be non-null, since its linking ID and type are read immediately.
    /// </summary>
    public void Set(InstrumentObject instrument, ICalibrationDataObject previousCalibration)
    {
        linkingID = previousCalibration.linkingID;
        calibrationData.revisitingCalibration = true;
        currentCalibrationMode = previousCalibration.GetCalibrationType;
        foreach (var kvp in equipmentViewsByMode)
        {
            kvp.Value.gameObject.SetActive(kvp.Key == currentCalibrationMode);
        }

        // Fills the view and graph from the stored values before the panel keeps the object as the
        // one a save will replace.
        SetEquipmentViewAndGraphCreation(previousCalibration);
        currentlyHeldCalibration = previousCalibration;
        OnConductorChanged(equipmentViewsByMode[currentCalibrationMode].calibrationConductor.Get());

        ContextTarget.GetPanel<AttachPanel>().Set(instrument, previousCalibration);
    }

    /// <summary>
    /// Each branch casts the registered view to the concrete view class for that data type, so a
    /// mismatched view throws InvalidCastException. Types matching no branch leave the view and
    /// graph untouched.
    /// </summary>
    private void SetEquipmentViewAndGraphCreation(ICalibrationDataObject previousCalibration)
    {
        EquipmentView currentView = equipmentViewsByMode[previousCalibration.GetCalibrationType];
    
        if (previousCalibration is DigitalSwitchCalibrationDataObject digitalSwitchData)
        {
            ((DigitalSwitchView)currentView).Set(digitalSwitchData);
            graphCreation.Set(digitalSwitchData);
        }
        else if (previousCalibration is TransmitterCalibrationDataObject transmitterData)
        {
            ((TransmitterView)currentView).Set(transmitterData);
            graphCreation.Set(transmitterData);
        }
        else if (previousCalibration is ControlValveCalibrationDataObject controlValveData)
        {
            ((ControlValveView)currentView).Set(controlValveData);
            graphCreation.Set(controlValveData);
        }
    }

    public override void SendAction(ContextOptions.ContextOption option)
    {
        base.SendAction(option);
        // Options not listed are handled only by the base class.
        switch (option)
        {
            case ContextOptions.ContextOption.SaveChanges:
                SaveCalibration();
                break;
            case ContextOptions.ContextOption.DiscardChanges:
                DiscardCalibration();
                break;
            case ContextOptions.ContextOption.Back:
                ClosePanel();
                break;
            case ContextOptions.ContextOption.Attach:
                ContextTarget.ShowPanel<AttachPanel>();
                break;
            case ContextOptions.ContextOption.Finalize:
                // With a stored signature the calibration is signed at once; otherwise
                // SignaturePanel gets this panel as its ISignable target and calls OnSign later.
                if (conductee.HasSignature)
                {
                    OnSign(conductee.signatureData);
                }
                else
                {
                    ContextTarget.ShowPanel<SignaturePanel>().SetTarget(this);
                }
                break;
        }
    }

    public override void ClosePanel()
    {
        base.ClosePanel();
    }

    void JustQueryConductor()
    {
        if (conductee != null)
        {
            Debug.Log(conductee.fullName + " " + conductee.HasSignature);
        }
        else
        {
            Debug.Log("No conductee");
        }
    }

    
    /// <summary>
    /// Saves first so the PDF is built from the object actually written, then raises the save event
    /// and closes.
    /// </summary>
    public void OnSign(byte[] signature)
    {
        var cdo = CreateOrUpdateCalibration(currentlyHeldCalibration); 

        Constants.instance.pdfCreator.CreatePDF(cdo, InspecRealm.instance.GetSelectedInstrument(), signature);
        Constants.onSave.Invoke();
        ClosePanel();
    }

    /// <summary>
    /// After saving, a separate write sets the selected instrument's shut flag to false before the
    /// refresh, toast and save events fire.
    /// </summary>
    private void SaveCalibration()
    {
        CreateOrUpdateCalibration(currentlyHeldCalibration);
        var instrument = InspecRealm.instance.GetSelectedInstrument();
        if (instrument != null)
        {
            InspecRealm.instance.CurrentRealm.Write(() => instrument.shut = false);
        }
        Constants.onUIRefresh.Invoke();
        ToastPanel.Toast(ToastPanel.ToastType.NewCalibrationAdded);
        Constants.onSave.Invoke();
        ClosePanel();
    }

    /// <summary>
    /// The mode is derived again from the selected instrument rather than taken from the panel's
    /// state. carriedID is passed to the generator only when an existing calibration is being
    /// replaced.
    /// </summary>
    public ICalibrationDataObject CreateOrUpdateCalibration(ICalibrationDataObject calibration)
    {
        Realm realm = InspecRealm.instance.CurrentRealm;
        InstrumentObject selectedInstrument = InspecRealm.instance.GetSelectedInstrument();
        currentCalibrationMode = InstrumentUtil.GetCalibrationType(selectedInstrument);
        ICalibrationDataObject newCalibration = null;

        ObjectId carriedID = new ObjectId();
        if (calibration != null)
        {
            carriedID = calibration.ID;
        }

        // The old object is deleted in its own write, committed before the transaction below adds
        // its replacement.
        RemoveCalibrationIfExists(selectedInstrument, calibration);
        using (var transaction = realm.BeginWrite())
        {
            if (currentCalibrationMode == CalibrationModesTypes.controlValve)
            {
                // The ternary picks the overload that receives the carried ID only when replacing;
                // a new calibration uses the parameterless generator.
                newCalibration = calibration == null ? readWrite.GenerateCalibrationDataObject<ControlValveCalibrationDataObject>() : readWrite.GenerateCalibrationDataObject<ControlValveCalibrationDataObject>(carriedID);
                selectedInstrument.performedControlValveCalibrations.Add((ControlValveCalibrationDataObject)newCalibration);
            }
            else if (currentCalibrationMode == CalibrationModesTypes.digitalSwitch)
            {
                newCalibration = calibration == null ? readWrite.GenerateCalibrationDataObject<DigitalSwitchCalibrationDataObject>() : readWrite.GenerateCalibrationDataObject<DigitalSwitchCalibrationDataObject>(carriedID);
                selectedInstrument.performedDigitalSwitchCalibrations.Add((DigitalSwitchCalibrationDataObject)newCalibration);
            }
            else if (currentCalibrationMode == CalibrationModesTypes.transmitter)
            {
                newCalibration = calibration == null ? readWrite.GenerateCalibrationDataObject<TransmitterCalibrationDataObject>() : readWrite.GenerateCalibrationDataObject<TransmitterCalibrationDataObject>(carriedID);
                selectedInstrument.performedTransmitterCalibrations.Add((TransmitterCalibrationDataObject)newCalibration);
            }
            
            
            
            
            // Requires the mode to match one of the three branches above; otherwise newCalibration
            // is still null here and this line throws.
            newCalibration.linkingID = linkingID;

            
            if (calibration != null)
            {
                // PDFs bound to the old calibration's ID are repointed to the new object's ID, so
                // existing reports stay linked after the replacement.
                var result = realm.All<PDFCalibrationDataObject>().Where(p => p.boundCalibration == carriedID);
                foreach (var pdf in result)
                {
                    pdf.boundCalibration = newCalibration.ID;
                }
                
                
            }
            
            // Attachments collected in the AttachPanel are handled inside the same transaction, so
            // they commit together with the calibration.
            Util.HandleAttachedFiles(newCalibration.baseObject, ContextTarget.GetPanel<AttachPanel>(), realm);
            transaction.Commit();
        }
        // The remembered date is updated only for brand-new calibrations; editing an old one
        // leaves it unchanged.
        if (calibration == null)
        {
            if (newCalibration != null && newCalibration.baseObject != null)
            {
                InspecRealm.instance.UpdateLastSelectedDate(newCalibration.baseObject.date);
            }
        }
        
        // The conductor and test gear are remembered after both creating and replacing a
        // calibration.
        InspecRealm.instance.UpdateLastSelectedUser(newCalibration.baseObject.calibrationConductedBy);
        InspecRealm.instance.UpdateUserTestEquipment(newCalibration.baseObject.testGearData.usedTestGear);
        
        return newCalibration;
    }
    

    /// <summary>
    /// The object is detached from the instrument's list and deleted from the Realm only if that
    /// list contains it. A null calibration matches no branch, so the write changes nothing. The
    /// argument is returned unchanged.
    /// </summary>
    ICalibrationDataObject RemoveCalibrationIfExists(InstrumentObject selectedInstrument, ICalibrationDataObject calibration)
    {
        Realm realm = InspecRealm.instance.CurrentRealm;

        // Debugging helper to display the ID of the calibration being updated
        Debug.Log(calibration == null ? "Cali null" : $"{calibration.ID}");

        realm.Write(() =>
        {
            if (calibration is ControlValveCalibrationDataObject controlValveCalibration)
            {
                if (selectedInstrument.performedControlValveCalibrations.Contains(controlValveCalibration))
                {
                    Debug.Log($"Match found for ControlValveCalibrationDataObject with ID: {calibration.ID}");
                    selectedInstrument.performedControlValveCalibrations.Remove(controlValveCalibration);
                    realm.Remove(controlValveCalibration);
                }
            }
            else if (calibration is DigitalSwitchCalibrationDataObject digitalSwitchCalibration)
            {
                if (selectedInstrument.performedDigitalSwitchCalibrations.Contains(digitalSwitchCalibration))
                {
                    Debug.Log($"Match found for DigitalSwitchCalibrationDataObject with ID: {calibration.ID}");
                    selectedInstrument.performedDigitalSwitchCalibrations.Remove(digitalSwitchCalibration);
                    realm.Remove(digitalSwitchCalibration);
                }
            }
            else if (calibration is TransmitterCalibrationDataObject transmitterCalibration)
            {
                if (selectedInstrument.performedTransmitterCalibrations.Contains(transmitterCalibration))
                {
                    Debug.Log($"Match found for TransmitterCalibrationDataObject with ID: {calibration.ID}");
                    selectedInstrument.performedTransmitterCalibrations.Remove(transmitterCalibration);
                    realm.Remove(transmitterCalibration);
                }
            }
        });

        return calibration; // Return the calibration object back.
    }


    /// <summary>
    /// Shows only the mobile button target whose title equals the received string and hides all the
    /// others.
    /// </summary>
    public override void SendStringParameter(string target)
    {
        base.SendStringParameter(target);
        foreach (var mobilebutton in mobilebuttons)
        {
            mobilebutton.target.gameObject.SetActive(mobilebutton.title == target);
        }
    }

    private void DiscardCalibration()
    {
        // "Stay" does nothing, while "Exit" closes the panel without writing anything to the
        // Realm.
        ModalPanel.instance.ShowModal("Do you wish to exit calibration without saving any data?", "Stay", () => { }, "Exit"
            , () => { ClosePanel(); });
    }
    
    /// <summary>
    /// Pattern matching returns the baseObject of the matching concrete type. A null argument
    /// matches none of the checks and ends in the ArgumentException, like any other unsupported
    /// type.
    /// </summary>
    private BaseCalibrationDataObject GetBaseCalibrationDataObject(ICalibrationDataObject calibrationData)
    {
        if (calibrationData is TransmitterCalibrationDataObject transmitter)
        {
            return transmitter.baseObject;
        }

        if (calibrationData is ControlValveCalibrationDataObject controlValve)
        {
            return controlValve.baseObject;
        }

        if (calibrationData is DigitalSwitchCalibrationDataObject digitalSwitch)
        {
            return digitalSwitch.baseObject;
        }

        if (calibrationData is PDFCalibrationDataObject pdf)
        {
            return pdf.baseObject;
        }

        throw new ArgumentException("Unsupported calibration data type.");
    }
}
