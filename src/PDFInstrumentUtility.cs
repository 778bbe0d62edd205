/*
 * Turns instrument, calibration and check-sheet data into PDF building blocks and draws whole
 * check sheets onto a PDFCreator. For calibrations, ReadPDFValues and ReadInspectionValues collect
 * ordered label–value pairs, and ReadCalibration picks an overload by the runtime calibration
 * type. Each overload builds header columns, then a row of unit labels from the matching
 * BuildOpener, then one row per graph row, then footer pairs. For check sheets, the coroutine
 * walks scriptable.rowSets in order and pages with ContentFits and AddNewPage. A running index
 * into the sheet's columnValues is shared by every single set and switch set. Window pairs instead
 * get inspection-group tables from ReadCheckSheetGeneric, images, and a signing table from
 * ReadSigningUsers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using OSA_DataParser;
using PdfSharp.Pdf;
using UnityEngine;
using static CheckSheetScriptable;
using static OSA_DataParser.Globals;
using static PDFCreatorUtilities;
using Object = System.Object;


public static class PDFInstrumentUtility
{
    /// <summary>
    /// Inserts a space before each uppercase letter that directly follows a lowercase one, so
    /// "nextCalibrationDue" becomes "next Calibration Due". Runs of capitals stay joined, so in
    /// "HMIValue" no space is added because "V" follows "I". Regex.Replace throws
    /// ArgumentNullException on a null input.
    /// </summary>
    public static string SplitCamelCase(string input)
    {
        return Regex.Replace(input, "(?<=[a-z])([A-Z])", " $1", RegexOptions.Compiled);
    }

    /// <summary>
    /// Builds the instrument header block as label–value pairs, added in the order they are meant
    /// to be shown. Dictionary.Add throws on a repeated key, so every label here must stay unique.
    /// Values may be null when the instrument field is null.
    /// </summary>
    public static Dictionary<string, string> ReadPDFValues(this InstrumentObject i, ICalibrationDataObject c)
    {
        Dictionary<string, string> list = new Dictionary<string, string>();

        list.Add("Client", i.clientIdentifier);
        list.Add("Transmitter type", i.description);
        list.Add("Plant", i.plantIdentifier);
        list.Add("Manufacturer", i.manufacturer);
        list.Add("Asset tag number", i.tagIdentifier);
        list.Add("Model", i.model);
        list.Add("Functional description", i.tagDescription);
        list.Add("Location", i.location);
        list.Add("Serial number", i.serialNumber);
        list.Add("Drawing reference", i.drawingReference);
        list.Add("Calibration date", c.Date.ToLocalDate());

        list.Add("Process connection", i.mechanicalConnection);
        // Logs the same due-date string that the next line stores, so NextCalibrationDue is
        // evaluated twice per call.
        Debug.Log("Next calibration due" + c.Date.LocalDateTime.NextCalibrationDue(c.baseObject.nextCalibrationDue));
        list.Add("Next calibration due", c.Date.LocalDateTime.NextCalibrationDue(c.baseObject.nextCalibrationDue));
        list.Add("Process medium", i.fluid);
        // Digital switches get neither range row. A transmitter flagged as a sight gauge gets the
        // input range but no output range. Every other calibration gets both. Trace for a
        // sight-gauge transmitter: the pattern match succeeds, so the left operand is false, and
        // !sightGauge is false, so the output range is skipped.
        if (c is not DigitalSwitchCalibrationDataObject)
        {
            list.Add("Input range", c.baseObject.InputSignal());
            if (!(c is TransmitterCalibrationDataObject transmitter) || !transmitter.sightGauge)
            {
                list.Add("Output range", c.baseObject.OutputSignal());
            }
        }

        return list;
    }

    /// <summary>
    /// Reuses the dictionary overload and wraps each pair into a PDFColumnSet that shares the one
    /// distrubition value. The list comes out in the order the dictionary enumerates its entries.
    /// </summary>
    public static List<PDFColumnSet> ReadPDFValues(this InstrumentObject i, ICalibrationDataObject c, float distrubition)
    {
        List<PDFColumnSet> outputList = new List<PDFColumnSet>();

        Dictionary<string, string> values = ReadPDFValues(i, c);

        foreach (KeyValuePair<string, string> item in values)
        {
            PDFColumnSet set = new PDFColumnSet(item.Key, item.Value, distrubition);
            outputList.Add(set);
        }

        return outputList;
    }


    /// <summary>
    /// Coroutine that renders one check sheet. It first flattens the string and DateTimeOffset
    /// properties of baseData into a lookup keyed by property name. It then draws each row set of
    /// the scriptable in order, consuming sheet values through a shared index. Attached images are
    /// awaited, and window pairs finish with inspection-group tables and a signing table. It yields
    /// only while image partitions are built, so all other drawing happens synchronously between
    /// those waits.
    /// </summary>
    public static IEnumerator ReadPDFValues(this ICheckSheetCommonObject i, PDFCreator c,
        CheckSheetScriptable scriptable, InstrumentObject o, float dis, byte[] signature)
    {
        List<PDFColumnSet> outputList = new List<PDFColumnSet>();
        // Only public properties of ChecksheetBaseData are reflected; the values are read from
        // i.baseData. Properties of any type other than string or DateTimeOffset are left out of
        // the lookup.
        PropertyInfo[] base_properties = typeof(ChecksheetBaseData).GetProperties();
        Dictionary<string, string> containerBaseProperties = new Dictionary<string, string>();

        //Transfer pdf values from the checksheet into a dictionary
        foreach (PropertyInfo property in base_properties)
        {
            if (property.PropertyType == typeof(string))
            {
                string propertyValue = (string)property.GetValue(i.baseData);
                containerBaseProperties[property.Name] = propertyValue;
            }
            else if (property.PropertyType == typeof(DateTimeOffset))
            {
                // Dates are stored already formatted through ToLocalDate, so property descriptors
                // show the same text as other dates on the sheet.
                string propertyValue = ((DateTimeOffset)property.GetValue(i.baseData)).ToLocalDate();
                containerBaseProperties[property.Name] = propertyValue;
            }
        }

        //Used to traverse through check sheet values
        int checkSheetElementIndex = 0;

        //render all scriptable instructions to pdf
        foreach (CheckSheetTableRow container in scriptable.rowSets)
        {
            // Cleared per row set so that column sets from one property descriptor never appear
            // under the next one.
            outputList.Clear();
            if (container is CheckSheetTable_PropertyDescriptor propertyDescriptor)
            {
                //Create title, headder value, col values for property set (descriptor)
                c.CreateHeader(propertyDescriptor.title, false);
                foreach (PropertyDescriptor desc in propertyDescriptor.elements)
                {
                    //Assure next page is created if value wont fit
                    if (!ContentFits(c, 30))
                    {
                        // AddNewPage draws the page compass, moves yPoint below it, and repeats
                        // this descriptor's title with a "(cont)" suffix.
                        AddNewPage(c, o, i.Date, propertyDescriptor.title, true);
                    }

                    // The indexer requires ReflectedPropertyName to be the exact name of a string
                    // or DateTimeOffset property of ChecksheetBaseData. Any other name throws
                    // KeyNotFoundException. A null string property passes through as a null value.
                    PDFColumnSet set = new PDFColumnSet(desc.HumanReadableName,
                        containerBaseProperties[desc.ReflectedPropertyName], dis);

                    outputList.Add(set);
                }

                c.CreateColumnSet(outputList, 2, 13, true);
                c.CreateSpacer(7f);
            }
            else if (container is CheckSheetSingleSet singleSet)
            {
                //Create title, headder value, col values for single set (notes, advanced notes, table set)
                c.CreateHeader(singleSet.title, false);

                //for each row within single set mat this value to entry point in data col
                for (int cssI = 0; cssI < singleSet.elements.Count; cssI++)
                {
                    //Assure next page is created if value wont fit
                    if (!ContentFits(c, 30))
                    {
                        AddNewPage(c, o, i.Date, singleSet.title, true);
                    }

                    // Only loop sheets and hazardous-area sheets supply values here. For any other
                    // sheet type nothing is drawn for the element, but the index below still
                    // advances.
                    if (i is CheckSheetLoop checkSheetLoop)
                    {
                        c.CreateColumnSetTableElement(singleSet.elements[cssI],
                            checkSheetLoop.columnValues[checkSheetElementIndex], 20, true);
                    }
                    else if (i is CheckSheetHazardousArea hazardousArea)
                    {
                        c.CreateColumnSetTableElement(singleSet.elements[cssI],
                            hazardousArea.columnValues[checkSheetElementIndex], 20, true);
                    }

                    // One index spans every single set in rowSets order. For example, a set of 3
                    // elements followed by a set of 2 reads columnValues 0–2 and then 3–4.
                    // columnValues must therefore hold at least as many entries as all these
                    // elements together.
                    checkSheetElementIndex++;
                }
            }
            else if (container is CheckSheetSwitchSet switchSet)
            {
                if (i is CheckSheetHazardousArea hazardousArea)
                {
                    // Enum.Parse is case-sensitive here. It throws ArgumentException when the
                    // stored text names no SwitchValue member, and ArgumentNullException when it
                    // is null. The header shows the raw stored text rather than the parsed value.
                    CheckSheetScriptable.SwitchValue value = (CheckSheetScriptable.SwitchValue)
                        Enum.Parse(typeof(CheckSheetScriptable.SwitchValue),
                            hazardousArea.checkSheetSwitchValue);

                    c.CreateHeader(hazardousArea.checkSheetSwitchValue, false);

                    for (int switchSetI = 0; switchSetI < switchSet.elementsBySwitchSet[value].Count; switchSetI++)
                    {
                        // As the sheet lays them out: a title holds no value, a group one per check.
                        CheckSheetTableRow row = switchSet.elementsBySwitchSet[value][switchSetI];
                        // A DetailCloseVisual group is expanded into its own elements; any other
                        // row is drawn as a one-element sequence.
                        foreach (CheckSheetTableRow element in row is CheckSheetTable_DetailCloseVisual group ? group.elements.ToArray() : new[] { row })
                        {
                            // Titles are drawn with a null value and do not consume an entry.
                            // Every other element takes the current index and post-increments it.
                            // For example, a group [title, A, B] reached at index 4 draws the
                            // title with null, A with entry 4 and B with entry 5, leaving the
                            // index at 6 for the next set.
                            c.CreateColumnSetTableElement(element,
                                element is CheckSheetTableRowTitle ? null : hazardousArea.columnValues[checkSheetElementIndex++], 20, true);
                        }
                    }
                }
                else
                {
                    // Only hazardous-area sheets carry a switch value. Any other sheet is only
                    // logged, nothing is drawn, and the shared index does not advance.
                    Debug.LogError("! Unaccounted for " + i.GetType());
                }
            }
            else if (container is CheckSheetInspectionChecksDetail set)
            {
                // Draws static text from the scriptable rather than sheet values, so the shared
                // index is left unchanged.
                c.CreateHeader(set.title, false);
                c.CreateNotesField2(set.content);
                c.CreateSpacer(7f);
            }
            else if (container is CheckSheetSigningUser)
            {
                //ignore because CheckSheetSigningUser does not contain any data / placeholder value
            }
            else
            {
                // Unknown row types are logged and skipped; the remaining rows still render.
                Debug.LogError("Unaccounted for " + container.GetType());
            }
        }


        // For every sheet except window pairs, images follow straight after the row sets. Window
        // pairs place them after their inspection tables and before the signatures further down.
        if (!(i is CheckSheetWindowPair))
        {
            if (i.baseData.attachedFileObjects != null && i.baseData.attachedFileObjects.Count > 0)
            {
                c.CreateSpacer(7f);
                // Yielding the started coroutine makes this coroutine wait until the image
                // partition is finished before it returns.
                yield return c.StartCoroutine(c.CreateImagePartition(i.baseData.attachedFileObjects));
            }
        }

        if (i is CheckSheetWindowPair pair)
        {
            // Start position in pair.columnValues for the current inspection group; each group
            // consumes as many entries as it has elements. For example, groups of 4 and 3 read
            // entries 0–3 and then 4–6, which the ranged ReadCheckSheetGeneric numbers as rows 1–4
            // and 5–7.
            int gotoIndex = 0;
            foreach (CheckSheetTableRow container in scriptable.rowSets)
            {
                if (container is CheckSheetInspectionGroup inspectionGroup)
                {
                    string head1 = "";
                    string head2 = "";
                    // With customHeaderValues set, headerValues needs at least two entries.
                    // Otherwise the empty strings make ReadCheckSheetGeneric fall back to
                    // "Inspection" and "Remarks".
                    if (inspectionGroup.customHeaderValues)
                    {
                        head1 = inspectionGroup.headerValues[0];
                        head2 = inspectionGroup.headerValues[1];
                    }

                    PDFTableSet groupTable = o.ReadCheckSheetGeneric(pair, gotoIndex,
                        gotoIndex + inspectionGroup.inspectionGroupElements.Count, head1, head2);
                    gotoIndex += inspectionGroup.inspectionGroupElements.Count;

                    c.CreateTable(groupTable, PDFCreatorUtilities.TableFormatType.autoFitSquares);
                    c.CreateSpacer(7f);
                }
            }

            if (i.baseData.attachedFileObjects != null && i.baseData.attachedFileObjects.Count > 0)
            {
                c.CreateSpacer(7f);
                yield return c.StartCoroutine(c.CreateImagePartition(i.baseData.attachedFileObjects));
            }

            // Called right before the signing table is drawn, so any page break it adds falls
            // before that table rather than inside it.
            c.AutoAddPageIfNeeded(150, true);
            // The signature passed into this coroutine goes through to ReadSigningUsers, where a
            // non-empty array takes the place of the stored signature of whoever conducted the
            // calibration.
            PDFTableSet signatureTable = o.ReadSigningUsers(pair, signature);
            c.CreateTable(signatureTable, PDFCreatorUtilities.TableFormatType.signatureGroup);
        }
    }


    /// <summary>
    /// True when a block of the given height, drawn from the current yPoint, would end no lower
    /// than 50 units above the page bottom; y grows downward. For example, with a page height of
    /// 842 and yPoint 770, content of 30 ends at 800, which is past 792, so the result is false and
    /// callers open a new page.
    /// </summary>
    public static bool ContentFits(PDFCreator pdf, double contentHeight)
    {
        var pageHeight = pdf.page.Height;
        var bottomMargin = 50;
        return pdf.yPoint + contentHeight <= pageHeight - bottomMargin;
    }

    /// <summary>
    /// Opens a page on the document, draws the compass block at the top, and places a section
    /// header under it. The header is marked "(cont)" when isContinued is set. The pages list is
    /// created on first use. This method does not add newPage to pdf.pages, so the "Page" label
    /// uses the count as it stands.
    /// </summary>
    public static void AddNewPage(PDFCreator pdf, InstrumentObject o, DateTimeOffset checkSheetDate, string headerTitle,
        bool isContinued = false)
    {
        // Add a new page
        PdfPage newPage = pdf.pdfRuntime.AddPage();
        if (pdf.pages == null)
        {
            pdf.pages = new List<PdfPage>();
        }

        // Create compass on the new page
        pdf.yPoint = 0;
        // The compass is drawn from the very top of the new page; its returned length is used
        // below to place the header.
        var compassLength = pdf.CreateCompass(o.tagIdentifier, checkSheetDate.ToLocalDate(), o.clientIdentifier,
            "Page " + pdf.pages.Count);
        // Resetting yPoint after the call means the header position depends only on the returned
        // compass length plus 15, whatever CreateCompass left in yPoint. A length of 60, for
        // example, puts the header at 75.
        pdf.yPoint = 0;
        pdf.yPoint += compassLength+15;
        // A continued section repeats its title, so "Tags" becomes "Tags (cont)".
        var headerText = isContinued ? headerTitle + " (cont)" : headerTitle;
        pdf.CreateHeader(headerText, false);
    }


    /// <summary>
    /// Builds the inspection block as label–value pairs in display order and wraps each one in a
    /// PDFColumnSet using the given margin. Transmitters add their fail output state. Digital
    /// switches add normal and fail states and drop the maximum error and calibrated range. All
    /// labels are distinct, so Dictionary.Add does not throw for any calibration type.
    /// </summary>
    public static List<PDFColumnSet> ReadInspectionValues(this InstrumentObject instrument, ICalibrationDataObject c,
        float margin)
    {
        CalibrationInspectionDataObject d = c.baseObject.inspectionData;
        List<PDFColumnSet> outputList = new List<PDFColumnSet>();

        Dictionary<string, string> values = new Dictionary<string, string>();

        values.Add("Instrument in good physical condition", d.inspectionPhysicalCondition.ToHumanReadable());
        values.Add("Tag is present, correct and readable", d.tagCorrectAndReadable.ToHumanReadable());
        values.Add("Operation range is correct", d.inspectionOperationRangeCorrect.ToHumanReadable());
        values.Add("Indicator range is correct", d.indicatorRangeCorrect.ToHumanReadable());
        values.Add("Supply settings are correct", d.supplySettingsCorrect.ToHumanReadable());

        if (c is TransmitterCalibrationDataObject trans)
        {
            values.Add("Fail output state", trans.failState.ToString());
        }

        values.Add("Hazardous area certificate", d.hazardousAreaDossierUpdated.ToHumanReadable());

        if (c is DigitalSwitchCalibrationDataObject sw)
        {
            values.Add("Normal state", sw.normalState);
            values.Add("Fail state", sw.failState);
        }

        //Calibration error is not shown for digital switches
        if (c is not DigitalSwitchCalibrationDataObject)
        {
            // The percent sign is appended straight to the number, so a maxError of 0.5 prints
            // "0.5%"; the decimal separator follows the current culture.
            values.Add("Maximum allowable calibration error", c.baseObject.maxError.ToString() + "%");
        }

        values.Add("Pneumatic and electrical connections are OK", d.airElectricalConnectionsOK.ToHumanReadable());
        if (c is not DigitalSwitchCalibrationDataObject)
        {
            // Comes from the same InputSignal call used for "Input range" in the instrument
            // header.
            values.Add("Calibrated range", c.baseObject.InputSignal());
        }

        foreach (KeyValuePair<string, string> item in values)
        {
            // This PDFColumnSet constructor takes the key–value pair directly together with the
            // margin.
            PDFColumnSet set = new PDFColumnSet(item, margin);
            outputList.Add(set);
        }

        return outputList;
    }


    /// <summary>
    /// Builds a four-column signing table. The first column holds row labels under a blank header,
    /// and the other three are the completed-by, witness and third-party-inspector columns. Rows
    /// follow in the order company, printed name, date and signature. The completing company is
    /// fixed to "E&amp;I", and that column's date is the calibration date rather than a signing
    /// date.
    /// </summary>
    public static PDFTableSet ReadSigningUsers(this InstrumentObject i, CheckSheetWindowPair p, byte[] signature = null)
    {
        PDFTableSet u = new PDFTableSet();
        u.headerValues = new List<PDFColumn>()
        {
            new PDFColumn("", 3),
            new PDFColumn("COMPLETED BY", 4),
            new PDFColumn("WITNESSED BY", 4),
            new PDFColumn("3RD PARTY INSPECTOR", 4),
        };
        List<List<PDFColumn>> row1 = new List<List<PDFColumn>>();
        row1.Add(new List<PDFColumn>() { new PDFColumn("Company:", 3) });
        row1.Add(new List<PDFColumn>() { new PDFColumn("E&I", 3) });
        row1.Add(new List<PDFColumn>() { new PDFColumn(p.signeeWitness.company, 3) });
        row1.Add(new List<PDFColumn>() { new PDFColumn(p.signeeThirdPartyInspector.company, 3) });

        List<List<PDFColumn>> row2 = new List<List<PDFColumn>>();
        row2.Add(new List<PDFColumn>() { new PDFColumn("Print Name:", 3) });
        row2.Add(new List<PDFColumn>() { new PDFColumn(p.baseData.calibrationConductedBy.fullName, 3) });
        row2.Add(new List<PDFColumn>() { new PDFColumn(p.signeeWitness.user, 3) });
        row2.Add(new List<PDFColumn>() { new PDFColumn(p.signeeThirdPartyInspector.user, 3) });

        List<List<PDFColumn>> row3 = new List<List<PDFColumn>>();
        row3.Add(new List<PDFColumn>() { new PDFColumn("Date:", 3) });
        //Date of calibration;
        row3.Add(new List<PDFColumn>() { new PDFColumn(p.Date.ToLocalDate(), 3) });
        //Container will contain the date of signing signed
        string witnessDate = (p.signeeWitness.user != null && p.signeeWitness.user.Length > 0)
            ? p.signeeWitness.dateTime.ToLocalDate()
            : "";
        // A signee's date is shown only when that signee has a non-empty user name. A null or
        // empty name leaves the cell blank even if dateTime holds a value.
        string thirdPartyDate = (p.signeeThirdPartyInspector.user != null && p.signeeThirdPartyInspector.user.Length > 0)
            ? p.signeeThirdPartyInspector.dateTime.ToLocalDate()
            : "";
        row3.Add(new List<PDFColumn>() { new PDFColumn(witnessDate, 3) });
        row3.Add(new List<PDFColumn>() { new PDFColumn(thirdPartyDate, 3) });

        List<List<PDFColumn>> row4 = new List<List<PDFColumn>>();
        row4.Add(new List<PDFColumn>() { new PDFColumn("Signature:", 3) });
        // An explicitly passed signature wins when it has at least one byte. A null or zero-length
        // array falls back to the signature stored for whoever conducted the calibration.
        row4.Add(new List<PDFColumn>() { new PDFColumnSignature(signature != null && signature.Length > 0
            ? signature
            : p.baseData.calibrationConductedBy.signatureData, 3) });
        row4.Add(new List<PDFColumn>() { new PDFColumnSignature(p.signeeWitness.signatureData, 3) });
        row4.Add(new List<PDFColumn>() { new PDFColumnSignature(p.signeeThirdPartyInspector.signatureData, 3) });
        // The rows go into insertValues in the order they appear in the printed table.
        u.insertValues.Add(row1);
        u.insertValues.Add(row2);
        u.insertValues.Add(row3);
        u.insertValues.Add(row4);

        return u;
    }


    /// <summary>
    /// Turns every entry of pair.columnValues into a six-cell row: number, row1 text, row2 text and
    /// three checkbox images. Row numbers here start at 0 because j is printed directly, whereas
    /// the ranged overload below prints j + 1.
    /// </summary>
    public static PDFTableSet ReadCheckSheetGeneric(this InstrumentObject i, CheckSheetWindowPair pair)
    {
        PDFTableSet t = new PDFTableSet();

        t.headerValues = new List<PDFColumn>();
        t.headerValues.Add(new PDFColumn("No.", 1));
        t.headerValues.Add(new PDFColumn("Inspection", 8));
        t.headerValues.Add(new PDFColumn("Remarks", 8));
        t.headerValues.Add(new PDFColumn("Pass", 1));
        t.headerValues.Add(new PDFColumn("Fail", 1));
        t.headerValues.Add(new PDFColumn("N/A", 1));

        for (int j = 0; j < pair.columnValues.Count; j++)
        {
            DataColumn d = pair.columnValues[j];
            List<List<PDFColumn>> listOfCols = new List<List<PDFColumn>>();
            List<PDFColumn> withTab1 = new List<PDFColumn>();
            {
                withTab1.Add(new PDFColumn(j.ToString(), 1));
            }
            List<PDFColumn> withTab2 = new List<PDFColumn>();
            {
                withTab2.Add(new PDFColumn(d.row1));
            }
            List<PDFColumn> withTab3 = new List<PDFColumn>();
            {
                withTab3.Add(new PDFColumn(d.row2));
            }

            // Exactly one box is ticked when row3 is exactly "Pass", "Fail" or "N/A", compared
            // case-sensitively. Any other value, including null or "pass", leaves all three boxes
            // empty.
            Sprite checkboxValue_pass = (d.row3 == "Pass") ? PDFCreator.static_checkboxTick : PDFCreator.static_checkboxEmpty;
            Sprite checkboxValue_fail = (d.row3 == "Fail") ? PDFCreator.static_checkboxTick : PDFCreator.static_checkboxEmpty;
            Sprite checkboxValue_n_a = (d.row3 == "N/A") ? PDFCreator.static_checkboxTick : PDFCreator.static_checkboxEmpty;

            List<PDFColumn> withTab4 = new List<PDFColumn>();
            {
                withTab4.Add(new PDFColumnImage("", 1, checkboxValue_pass));
            }
            List<PDFColumn> withTab5 = new List<PDFColumn>();
            {
                withTab5.Add(new PDFColumnImage("", 1, checkboxValue_fail));
            }
            List<PDFColumn> withTab6 = new List<PDFColumn>();
            {
                withTab6.Add(new PDFColumnImage("", 1, checkboxValue_n_a));
            }

            listOfCols.Add(withTab1);
            listOfCols.Add(withTab2);
            listOfCols.Add(withTab3);
            listOfCols.Add(withTab4);
            listOfCols.Add(withTab5);
            listOfCols.Add(withTab6);


            t.insertValues.Add(listOfCols);
        }

        return t;
    }

    /// <summary>
    /// Same row layout as the overload above, limited to entries from currentIndex up to but not
    /// including gotoIndex. The header text can be replaced for the second and third columns.
    /// header1 and header2 must not be null because their Length is read, and gotoIndex must not
    /// pass the end of columnValues.
    /// </summary>
    public static PDFTableSet ReadCheckSheetGeneric(this InstrumentObject i, CheckSheetWindowPair pair,
        int currentIndex, int gotoIndex, string header1 = "", string header2 = "")
    {
        PDFTableSet t = new PDFTableSet();

        t.headerValues = new List<PDFColumn>();
        t.headerValues.Add(new PDFColumn("No.", 1));
        t.headerValues.Add(new PDFColumn(((header1.Length > 0) ? header1 : "Inspection"), 8));
        t.headerValues.Add(new PDFColumn(((header2.Length > 0) ? header2 : "Remarks"), 8));
        t.headerValues.Add(new PDFColumn("Pass", 1));
        t.headerValues.Add(new PDFColumn("Fail", 1));
        t.headerValues.Add(new PDFColumn("N/A", 1));

        for (int j = currentIndex; j < gotoIndex; j++)
        {
            DataColumn d = pair.columnValues[j];
            List<List<PDFColumn>> listOfCols = new List<List<PDFColumn>>();
            List<PDFColumn> withTab1 = new List<PDFColumn>();
            {
                // Numbering is one-based and global to the sheet, so entries 4 to 6 print as 5, 6
                // and 7 instead of restarting in each group.
                withTab1.Add(new PDFColumn((j + 1).ToString(), 1));
            }
            List<PDFColumn> withTab2 = new List<PDFColumn>();
            {
                withTab2.Add(new PDFColumn(d.row1, 1));
            }
            List<PDFColumn> withTab3 = new List<PDFColumn>();
            {
                withTab3.Add(new PDFColumn(d.row2, 1));
            }

            Sprite checkboxValue_pass = (d.row3 == "Pass") ? PDFCreator.static_checkboxTick : PDFCreator.static_checkboxEmpty;
            Sprite checkboxValue_fail = (d.row3 == "Fail") ? PDFCreator.static_checkboxTick : PDFCreator.static_checkboxEmpty;
            Sprite checkboxValue_n_a = (d.row3 == "N/A") ? PDFCreator.static_checkboxTick : PDFCreator.static_checkboxEmpty;

            List<PDFColumn> withTab4 = new List<PDFColumn>();
            {
                withTab4.Add(new PDFColumnImage("", 1, checkboxValue_pass));
            }
            List<PDFColumn> withTab5 = new List<PDFColumn>();
            {
                withTab5.Add(new PDFColumnImage("", 1, checkboxValue_fail));
            }
            List<PDFColumn> withTab6 = new List<PDFColumn>();
            {
                withTab6.Add(new PDFColumnImage("", 1, checkboxValue_n_a));
            }

            listOfCols.Add(withTab1);
            listOfCols.Add(withTab2);
            listOfCols.Add(withTab3);
            listOfCols.Add(withTab4);
            listOfCols.Add(withTab5);
            listOfCols.Add(withTab6);


            t.insertValues.Add(listOfCols);
        }

        return t;
    }

    /// <summary>
    /// Lists the test gear recorded on the calibration. Each selection is matched to the loaded
    /// test-gear list by exact, case-sensitive equality of humanReadable, and the first match
    /// supplies its serial and expiry. A selection with no match still gets a row, with "On Record"
    /// in both columns. Repeated selections produce repeated rows.
    /// </summary>
    public static PDFTableSet ReadTestGear(this InstrumentObject i, ICalibrationDataObject c)
    {
        // Iterates over a copy, so the loop never enumerates the stored collection itself.
        List<StringRealmObject> selectedTestGear = new List<StringRealmObject>(c.baseObject.testGearData.usedTestGear);
        var testGearList = InstrumentUtil.LoadTestGearListObject();

        List<TestGearDetail> details = new List<TestGearDetail>();
        foreach (StringRealmObject userTestGearSelection in selectedTestGear)
        {
            bool foundMatch = false;
            foreach (TestGearSetDetail testGear in testGearList.SortedTestGearSetDetails)
            {
                if (testGear.humanReadable.Equals(userTestGearSelection.value))
                {
                    details.Add(new TestGearDetail(testGear.humanReadable, testGear.serial, testGear.calibrationExpiry));
                    foundMatch = true;
                    break;
                }
            }

            if (!foundMatch)
            {
                details.Add(new TestGearDetail(userTestGearSelection.value, "On Record", "On Record"));
            }
        }

        // One row per detail, in the order the selections were recorded; the header widths are 10,
        // 8 and 5.
        PDFTableSet t = new PDFTableSet();
        t.headerValues = new List<PDFColumn>();
        t.headerValues.Add(new PDFColumn("Make and model", 10));
        t.headerValues.Add(new PDFColumn("Serial number", 8));
        t.headerValues.Add(new PDFColumn("Calibration expiry date", 5));

        foreach (TestGearDetail testGear in details)
        {
            List<List<PDFColumn>> listOfCols = new List<List<PDFColumn>>();

            List<PDFColumn> withTab1 = new List<PDFColumn>();
            withTab1.Add(new PDFColumn(testGear.humanReadable));

            List<PDFColumn> withTab2 = new List<PDFColumn>();
            withTab2.Add(new PDFColumn(testGear.serial));

            List<PDFColumn> withTab3 = new List<PDFColumn>();
            withTab3.Add(new PDFColumn(testGear.calibrationExpiry));

            listOfCols.Add(withTab1);
            listOfCols.Add(withTab2);
            listOfCols.Add(withTab3);

            t.insertValues.Add(listOfCols);
        }

        return t;
    }

    /// <summary>
    /// Chooses the table builder by runtime calibration type. Switches with the equipment code
    /// "PS", compared case-insensitively, get the "State:" labels. Control valves use the
    /// double-drop layout when scada or cvLoop is set. Any calibration type not matched here
    /// returns null, which the caller has to handle.
    /// </summary>
    public static PDFTableSet ReadCalibration(this InstrumentObject i, ICalibrationDataObject d)
    {
        if (d is DigitalSwitchCalibrationDataObject digitalSwitch)
        {
            return ReadCalibration(digitalSwitch, i.equipmentCode.Equals("PS", StringComparison.CurrentCultureIgnoreCase));
        }
        else if (d is ControlValveCalibrationDataObject controlValve)
        {
            return ReadCalibration(controlValve, (controlValve.scada || controlValve.cvLoop));
        }
        else if (d is TransmitterCalibrationDataObject transmitter)
        {
            return ReadCalibration(transmitter);
        }

        return null;
    }

    /// <summary>
    /// Builds the switch table. insertValues is replaced with a fresh list whose first entry is an
    /// empty row and whose second is the unit-label opener, followed by one row per graph row. The
    /// pressure-switch and other branches differ only in the checkbox label, "State:" versus
    /// "Closed:". The loop-check flag goes into the footer.
    /// </summary>
    public static PDFTableSet ReadCalibration(DigitalSwitchCalibrationDataObject c, bool pressureSwitch = false)
    {
        PDFTableSet t = new PDFTableSet();
        t.headerValues = new List<PDFColumn>();
        t.headerValues.Add(new PDFColumn("Input", 1));
        t.headerValues.Add(new PDFColumn("Output as found", 3));
        t.headerValues.Add(new PDFColumn("Output as left", 3));
        t.insertValues = new List<List<List<PDFColumn>>>();
        t.insertValues.Add(new List<List<PDFColumn>>());
        t.insertValues.Add(BuildOpener(c));


        foreach (GraphRowDigitalSwitchDataObject graphRow in c.values)
        {
            List<List<PDFColumn>> listOfCols = new List<List<PDFColumn>>();
            List<PDFColumn> withTab1 = new List<PDFColumn>();
            if (!pressureSwitch)
            {
                withTab1.Add(new PDFColumn(graphRow.simulatedValue));
                listOfCols.Add(withTab1);

                List<PDFColumn> withTab2 = new List<PDFColumn>();
                withTab2.Add(new PDFColumnImage("Closed:", 1,
                    graphRow.foundLocal ? PDFCreator.static_checkboxTick : PDFCreator.static_checkboxEmpty));
                // The HMI cell is added under the same loopCheck condition as the HMI label in
                // BuildOpener, so the data cells stay aligned with their labels.
                if (c.loopCheck)
                {
                    withTab2.Add(new PDFColumn(graphRow.foundHMI.ToString()));
                }

                // foundPass is text, and only the exact string "True" prints "Pass". "true", null
                // or anything else prints "Fail".
                withTab2.Add(new PDFColumn(graphRow.foundPass == "True" ? "Pass" : "Fail"));
                listOfCols.Add(withTab2);

                List<PDFColumn> withTab3 = new List<PDFColumn>();
                withTab3.Add(new PDFColumnImage("Closed:", 1,
                    graphRow.leftLocal ? PDFCreator.static_checkboxTick : PDFCreator.static_checkboxEmpty));
                if (c.loopCheck)
                {
                    withTab3.Add(new PDFColumn(graphRow.leftHMI.ToString()));
                }

                withTab3.Add(new PDFColumn(graphRow.leftPass=="True" ? "Pass" : "Fail"));
                listOfCols.Add(withTab3);
                t.insertValues.Add(listOfCols);
            }
            else
            {
                withTab1.Add(new PDFColumn(graphRow.simulatedValue));
                listOfCols.Add(withTab1);
                List<PDFColumn> withTab2 = new List<PDFColumn>();
                withTab2.Add(new PDFColumnImage("State:", 1,
                    graphRow.foundLocal ? PDFCreator.static_checkboxTick : PDFCreator.static_checkboxEmpty));
                if (c.loopCheck)
                {
                    withTab2.Add(new PDFColumn(graphRow.foundHMI.ToString()));
                }

                withTab2.Add(new PDFColumn(graphRow.foundPass == "True" ? "Pass" : "Fail"));
                listOfCols.Add(withTab2);
                List<PDFColumn> withTab3 = new List<PDFColumn>();
                withTab3.Add(new PDFColumnImage("State:", 1,
                    graphRow.leftLocal ? PDFCreator.static_checkboxTick : PDFCreator.static_checkboxEmpty));
                if (c.loopCheck)
                {
                    withTab3.Add(new PDFColumn(graphRow.leftHMI.ToString()));
                }

                withTab3.Add(new PDFColumn(graphRow.leftPass == "True" ? "Pass" : "Fail"));
                listOfCols.Add(withTab3);
                t.insertValues.Add(listOfCols);
            }
        }

        // The footer reports the flag as bool.ToString, so it reads "True" or "False".
        t.footerValues.Add(new PDFColumnSet("Loop check?", c.loopCheck.ToString(), 0.5f));
        return t;
    }

    /// <summary>
    /// Builds the control-valve table in one of two shapes. With doubleDrop set, there are three
    /// header columns (Input, Ideal, and a width-5 Output). As-found and as-left rows go into
    /// separate lists, foundInsertValues and leftInsertValues, each starting with its own opener,
    /// while insertValues keeps only its empty first row. Without doubleDrop, both outputs share
    /// each row of insertValues under two width-3 headers. Footers follow in a fixed order.
    /// </summary>
    public static PDFTableSet ReadCalibration(ControlValveCalibrationDataObject c, bool doubleDrop = true)
    {
        PDFTableSet t = new PDFTableSet();
        t.headerValues = new List<PDFColumn>();
        t.headerValues.Add(new PDFColumn("Input", doubleDrop ? 1 : 2));

        t.headerValues.Add(new PDFColumn("Ideal", doubleDrop ? 1 : 2));
        t.insertValues = new List<List<List<PDFColumn>>>();
        t.insertValues.Add(new List<List<PDFColumn>>());

        if (doubleDrop)
        {
            Debug.Log("this one here");
            t.headerValues.Add(new PDFColumn("Output", 5));
            t.foundInsertValues.Add(BuildOpener(c, doubleDrop));
            t.leftInsertValues.Add(BuildOpener(c, doubleDrop));
        }
        else
        {
            Debug.Log("in here");
            t.headerValues.Add(new PDFColumn("Output as found", 3));
            t.headerValues.Add(new PDFColumn("Output as left", 3));
            t.insertValues.Add(BuildOpener(c, doubleDrop));
        }


        foreach (GraphRowControlValveDataObject graphRow in c.values)
        {
            if (doubleDrop)
            {
                //Container will contain two colums
                List<List<PDFColumn>> foundCol = new List<List<PDFColumn>>();


                //Print table
                List<PDFColumn> foundWithTab1 = new List<PDFColumn>();
                {
                    foundWithTab1.Add(new PDFColumn(graphRow.inputPercentage.ToString()));
                }
                List<PDFColumn> foundWithTab2 = new List<PDFColumn>();
                {
                    foundWithTab2.Add(new PDFColumn(graphRow.idealPercentage.ToString()));
                }
                List<PDFColumn> foundWithTab3 = new List<PDFColumn>();
                {
                    foundWithTab3.Add(new PDFColumn(graphRow.foundPercentage.ToString()));
                    // Loop mA and SCADA cells exist only in the double-drop layout. Through the
                    // dispatcher, doubleDrop is false only when cvLoop and scada are both false,
                    // so the single-table branch never needs them and its opener lists none.
                    if (c.cvLoop)
                    {
                        foundWithTab3.Add(new PDFColumn(graphRow.foundLoopMA.ToString()));
                    }

                    if (c.scada)
                    {
                        foundWithTab3.Add(new PDFColumn(graphRow.foundSCADA.ToString()));
                    }

                    foundWithTab3.Add(new PDFColumn(graphRow.foundError.ToString()));
                    foundWithTab3.Add(new PDFColumn(graphRow.foundPass.ToString()));
                }
                foundCol.Add(foundWithTab1);
                foundCol.Add(foundWithTab2);
                foundCol.Add(foundWithTab3);

                //followed by two columns
                List<List<PDFColumn>> leftCol = new List<List<PDFColumn>>();


                //Print table
                List<PDFColumn> leftWithTab1 = new List<PDFColumn>();
                {
                    leftWithTab1.Add(new PDFColumn(graphRow.inputPercentage.ToString()));
                }
                List<PDFColumn> leftWithTab2 = new List<PDFColumn>();
                {
                    leftWithTab2.Add(new PDFColumn(graphRow.idealPercentage.ToString()));
                }
                List<PDFColumn> leftWithTab3 = new List<PDFColumn>();
                {
                    leftWithTab3.Add(new PDFColumn(graphRow.leftPercentage.ToString()));
                    if (c.cvLoop)
                    {
                        leftWithTab3.Add(new PDFColumn(graphRow.leftLoopMA.ToString()));
                    }

                    if (c.scada)
                    {
                        leftWithTab3.Add(new PDFColumn(graphRow.leftSCADA.ToString()));
                    }

                    leftWithTab3.Add(new PDFColumn(graphRow.leftError.ToString()));
                    leftWithTab3.Add(new PDFColumn(graphRow.leftPass.ToString()));
                }
                leftCol.Add(leftWithTab1);
                leftCol.Add(leftWithTab2);
                leftCol.Add(leftWithTab3);

                t.foundInsertValues.Add(foundCol);
                t.leftInsertValues.Add(leftCol);
            }
            else
            {
                List<List<PDFColumn>> listOfCols = new List<List<PDFColumn>>();

                List<PDFColumn> withTab1 = new List<PDFColumn>();
                {
                    withTab1.Add(new PDFColumn(graphRow.inputPercentage.ToString()));
                }
                List<PDFColumn> withTab2 = new List<PDFColumn>();
                {
                    withTab2.Add(new PDFColumn(graphRow.idealPercentage.ToString()));
                }
                List<PDFColumn> withTab3 = new List<PDFColumn>();
                {
                    withTab3.Add(new PDFColumn(graphRow.foundPercentage.ToString()));
                    withTab3.Add(new PDFColumn(graphRow.foundError.ToString()));
                    withTab3.Add(new PDFColumn(graphRow.foundPass.ToString()));
                }
                List<PDFColumn> withTab4 = new List<PDFColumn>();
                {
                    withTab4.Add(new PDFColumn(graphRow.leftPercentage.ToString()));
                    withTab4.Add(new PDFColumn(graphRow.leftError.ToString()));
                    withTab4.Add(new PDFColumn(graphRow.leftPass.ToString()));
                }
                listOfCols.Add(withTab1);
                listOfCols.Add(withTab2);
                listOfCols.Add(withTab3);
                listOfCols.Add(withTab4);
                t.insertValues.Add(listOfCols);
            }
        }

        // Both footer groups use the same value of 0.8.
        float m = 0.8f;
        float n = 0.8f;
        t.footerValues.Add(new PDFColumnSet("Valve opens at (as found):",
            c.offsetAtFound.ToString() + c.baseObject.outputUnit, m));
        t.footerValues.Add(new PDFColumnSet("Valve opens at (as left):",
            c.offsetAtLeft.ToString() + c.baseObject.outputUnit, m));
        t.footerValues.Add(new PDFColumnSet("Valve closes at (as found):",
            c.closeAtFound.ToString() + c.baseObject.outputUnit, m));
        t.footerValues.Add(new PDFColumnSet("Valve closes at (as left):",
            c.closeAtLeft.ToString() + c.baseObject.outputUnit, m));

        // airPresureUnitIndex picks the unit suffix and must lie between 0 and 8; any other value
        // makes the list indexer throw ArgumentOutOfRangeException. Index 0 with a pressure of
        // 550, for example, prints "550kPa", with no space before the unit.
        List<String>
            units = new List<string>() { "kPa", "Bar", "Mpa", "mBar", "Pa", "PSI", "mmH2O", "mmHg", "mH2O" };
        t.footerValues.Add(new PDFColumnSet("Supply air pressure (as found):",
            c.supplyAirPressureFound.ToString() + units[c.airPresureUnitIndex], m));
        t.footerValues.Add(new PDFColumnSet("Supply air pressure (as left):",
            c.supplyAirPressureLeft.ToString() + units[c.airPresureUnitIndex], m));
        t.footerValues.Add(new PDFColumnSet("Zero adjustment made?", c.zeroAdjusted.ToString(), m));
        t.footerValues.Add(new PDFColumnSet("Span adjustment made?", c.spanAdjusted.ToString(), m));
        t.footerValues.Add(new PDFColumnSet("Up & down calibration", c.upAndDown.ToString(), m));
        t.footerValues.Add(new PDFColumnSet("Reverse acting valve", c.reverseActing.ToString(), n));
        t.footerValues.Add(new PDFColumnSet("Valve stroked from control system", c.valveStokedFromControl.ToString(),
            n));
        t.footerValues.Add(new PDFColumnSet("Valve travel non-linear", c.valveTravelNonLinear.ToString(), n));
        return t;
    }

    /// <summary>
    /// Builds the transmitter table. Each row has an input cell group with percentage and
    /// input-unit value, an ideal-output cell unless this is a sight gauge, and found and left
    /// groups. Sight gauges lose the ideal column and the output-unit cell in each of found and
    /// left. Loop checks add an HMI cell to both. The cell order matches the opener built by
    /// BuildOpener(c).
    /// </summary>
    public static PDFTableSet ReadCalibration(TransmitterCalibrationDataObject c)
    {
        PDFTableSet t = new PDFTableSet();
        t.headerValues = new List<PDFColumn>();
        t.headerValues.Add(new PDFColumn("Input", 2));
        if (!c.sightGauge)
        {
            t.headerValues.Add(new PDFColumn("Ideal output", 2));
        }

        t.headerValues.Add(new PDFColumn("Output as found", 5));
        t.headerValues.Add(new PDFColumn("Output as left", 5));
        t.insertValues = new List<List<List<PDFColumn>>>();
        t.insertValues.Add(new List<List<PDFColumn>>());
        t.insertValues.Add(BuildOpener(c));
        foreach (GraphRowTransmitterDataObject graphRow in c.values)
        {
            List<List<PDFColumn>> listOfCols = new List<List<PDFColumn>>();

            List<PDFColumn> withTab1 = new List<PDFColumn>();
            {
                withTab1.Add(new PDFColumn(graphRow.inputPercentage.ToString()));

                withTab1.Add(new PDFColumn(graphRow.inputBar.ToString()));
            }
            listOfCols.Add(withTab1);
            if (!c.sightGauge)
            {
                List<PDFColumn> withTab2 = new List<PDFColumn>();
                {
                    withTab2.Add(new PDFColumn(graphRow.idealMa.ToString()));
                }
                listOfCols.Add(withTab2);
            }

            List<PDFColumn> withTab3 = new List<PDFColumn>();
            {
                if (!c.sightGauge)
                {
                    withTab3.Add(new PDFColumn(graphRow.foundUnits.ToString()));
                }


                withTab3.Add(new PDFColumn(graphRow.foundMa.ToString()));
                if (c.loopCheck)
                {
                    withTab3.Add(new PDFColumn(graphRow.foundHMI.ToString()));
                }

                withTab3.Add(new PDFColumn(graphRow.foundError.ToString()));
                // The pass flags go through ToHumanReadable, whereas the control-valve rows print
                // their pass values with ToString.
                withTab3.Add(new PDFColumn(graphRow.foundPass.ToHumanReadable()));
            }
            List<PDFColumn> withTab4 = new List<PDFColumn>();
            {
                if (!c.sightGauge)
                {
                    withTab4.Add(new PDFColumn(graphRow.leftUnits.ToString()));
                }

                withTab4.Add(new PDFColumn(graphRow.leftMA.ToString()));
                if (c.loopCheck)
                {
                    withTab4.Add(new PDFColumn(graphRow.leftHMI.ToString()));
                }

                withTab4.Add(new PDFColumn(graphRow.leftError.ToString()));
                withTab4.Add(new PDFColumn(graphRow.leftPass.ToHumanReadable()));
            }

            listOfCols.Add(withTab3);
            listOfCols.Add(withTab4);


            t.insertValues.Add(listOfCols);
        }

        t.footerValues.Add(new PDFColumnSet("Zero adjustment made?", c.zeroAdjusted.ToString(), 0.7f));
        t.footerValues.Add(new PDFColumnSet("Span adjustment made?", c.spanAdjusted.ToString(), 0.7f));
        // Temperature footers appear only when a temperature reading is used; the unit is appended
        // directly to the value.
        if (c.useTemperatureReading)
        {
            t.footerValues.Add(new PDFColumnSet("Temperature calibration as found:",
                c.temperatureCalibrationFound.ToString() + c.temperatureCalibrationUnit, 0.7f));
            t.footerValues.Add(new PDFColumnSet("Temperature calibration as left:",
                c.temperatureCalibrationLeft.ToString() + c.temperatureCalibrationUnit, 0.7f));
        }

        return t;
    }

    /// <summary>
    /// Builds the unit-label row that sits above the transmitter data, with one label list per cell
    /// group and the same conditions as the data rows. For example, with no sight gauge, a loop
    /// check, inputUnit "bar" and outputUnit "mA", the labels are [%, bar], [mA], then [bar, mA,
    /// HMI, Error %, Pass/Fail] for both found and left.
    /// </summary>
    private static List<List<PDFColumn>> BuildOpener(TransmitterCalibrationDataObject c)
    {
        List<List<PDFColumn>> listOfCols = new List<List<PDFColumn>>();

        List<PDFColumn> inputRow = new List<PDFColumn>();
        inputRow.Add(new PDFColumn("%"));
        inputRow.Add(new PDFColumn(c.baseObject.inputUnit));
        listOfCols.Add(inputRow);

        if (!c.sightGauge)
        {
            List<PDFColumn> outputRow = new List<PDFColumn>();
            outputRow.Add(new PDFColumn(c.baseObject.outputUnit));

            listOfCols.Add(outputRow);
        }

        Debug.Log("sight gauge " + c.sightGauge);

        List<PDFColumn> foundRow = new List<PDFColumn>();

        foundRow.Add(new PDFColumn(c.baseObject.inputUnit));
        if (!c.sightGauge)
        {
            foundRow.Add(new PDFColumn(c.baseObject.outputUnit));
        }

        if (c.loopCheck)
        {
            foundRow.Add(new PDFColumn("HMI"));
        }


        foundRow.Add(new PDFColumn("Error %"));

        foundRow.Add(new PDFColumn("Pass/Fail"));

        listOfCols.Add(foundRow);
        List<PDFColumn> leftRow = new List<PDFColumn>();

        leftRow.Add(new PDFColumn(c.baseObject.inputUnit));
        if (!c.sightGauge)
        {
            leftRow.Add(new PDFColumn(c.baseObject.outputUnit));
        }

        if (c.loopCheck)
        {
            leftRow.Add(new PDFColumn("HMI"));
        }


        leftRow.Add(new PDFColumn("Error %"));

        leftRow.Add(new PDFColumn("Pass/Fail"));

        listOfCols.Add(leftRow);

        return listOfCols;
    }

    /// <summary>
    /// Builds the control-valve label row: "%" for input, "Position %" for ideal, and a found group
    /// with optional Loop mA and SCADA columns. A left group is added only in the single-table
    /// layout. The double-drop layout calls this once each for the found and left lists, so each
    /// list carries its own copy of the found group.
    /// </summary>
    private static List<List<PDFColumn>> BuildOpener(ControlValveCalibrationDataObject c, bool doubleDrop)
    {
        List<PDFColumn> inputRow = new List<PDFColumn>();
        List<List<PDFColumn>> listOfCols = new List<List<PDFColumn>>();
        inputRow.Add(new PDFColumn("%"));
        listOfCols.Add(inputRow);


        List<PDFColumn> outputRow = new List<PDFColumn>();
        outputRow.Add(new PDFColumn("Position %"));
        listOfCols.Add(outputRow);


        List<PDFColumn> foundRow = new List<PDFColumn>();

        foundRow.Add(new PDFColumn("Position %"));

        if (c.cvLoop)
        {
            foundRow.Add(new PDFColumn("Loop mA"));
        }

        if (c.scada)
        {
            foundRow.Add(new PDFColumn("SCADA %"));
        }


        foundRow.Add(new PDFColumn("Error %"));
        foundRow.Add(new PDFColumn("Pass"));

        listOfCols.Add(foundRow);

        if (!doubleDrop)
        {
            Debug.Log("Spot inside");
            List<PDFColumn> leftRow = new List<PDFColumn>();
            leftRow.Add(new PDFColumn("Position %"));

            leftRow.Add(new PDFColumn("Error %"));
            leftRow.Add(new PDFColumn("Pass"));

            listOfCols.Add(leftRow);
        }

        return listOfCols;
    }

    /// <summary>
    /// Builds the switch label row: "Simulated" for the input, then Local, optional HMI and Pass
    /// for both found and left. c.values must hold at least one row, because the first entry is
    /// read.
    /// </summary>
    private static List<List<PDFColumn>> BuildOpener(DigitalSwitchCalibrationDataObject c)
    {
        List<List<PDFColumn>> listOfCols = new List<List<PDFColumn>>();

        GraphRowDigitalSwitchDataObject graphRowDigitalSwitch = c.values[0];

        List<PDFColumn> outputRow = new List<PDFColumn>();
        outputRow.Add(new PDFColumn("Simulated"));
        listOfCols.Add(outputRow);

        List<PDFColumn> foundRow = new List<PDFColumn>();

        foundRow.Add(new PDFColumn("Local"));
        if (c.loopCheck)
        {
            foundRow.Add(new PDFColumn("HMI"));
        }

        foundRow.Add(new PDFColumn("Pass"));
        listOfCols.Add(foundRow);

        List<PDFColumn> leftRow = new List<PDFColumn>();
        leftRow.Add(new PDFColumn("Local"));

        if (c.loopCheck)
        {
            leftRow.Add(new PDFColumn("HMI"));
        }
        leftRow.Add(new PDFColumn("Pass"));

        listOfCols.Add(leftRow);

        return listOfCols;
    }
}
