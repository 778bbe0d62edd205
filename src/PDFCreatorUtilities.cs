using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws the blocks of a certificate on the creator's current page at yPoint and moves yPoint
/// down past them.
/// </summary>
public static class PDFCreatorUtilities
{
    /// <summary>
    /// The creator whose document is being drawn.
    /// </summary>
    public static PDFCreator pdf;

    public enum TableFormatType { standard, autoFitSquares, signatureGroup }

    /// <summary>
    /// The page header block; returns its height.
    /// </summary>
    public static float CreateCompass(this PDFCreator c, string tag, string date, string client, string pageLabel)
    {
        throw new NotImplementedException();
    }

    public static void CreateSpacer(this PDFCreator c, float height)
    {
        throw new NotImplementedException();
    }

    public static void CreateBillboard(this PDFCreator c, string company, string client, string title, string subtitle)
    {
        throw new NotImplementedException();
    }

    public static void CreateHeader(this PDFCreator c, string text, bool continued)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// The sign-off block: name, date, signature and company logo.
    /// </summary>
    public static void CalibrationConductionDetails(this PDFCreator c, string fullName, DateTimeOffset date, byte[] signature, Sprite logo)
    {
        throw new NotImplementedException();
    }

    public static void CreateColumnSet(this PDFCreator c, List<PDFColumnSet> sets, int columns, int size, bool compact = false)
    {
        throw new NotImplementedException();
    }

    public static void CreateTable(this PDFCreator c, PDFTableSet table, TableFormatType format)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// A calibration table with its header and unit rows.
    /// </summary>
    public static void CreateDoubleHeadedTable(this PDFCreator c, PDFTableSet table, ICalibrationDataObject calibration)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// A control valve table drawn as an as-found table followed by an as-left table.
    /// </summary>
    public static void CreateDroppedDoubleHeadedTable(this PDFCreator c, PDFTableSet table, ICalibrationDataObject calibration)
    {
        throw new NotImplementedException();
    }

    public static void CreateValveStrokeTimingTest(this PDFCreator c, float open, float close)
    {
        throw new NotImplementedException();
    }

    public static void CreateNotesField(this PDFCreator c, string notes)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// The notes box of a check sheet's inspection checks detail.
    /// </summary>
    public static void CreateNotesField2(this PDFCreator c, string notes)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Loads each attached image and draws it with its comment, adding pages as needed.
    /// </summary>
    public static IEnumerator CreateImagePartition(this PDFCreator c, IList<AttachedFileObject> files)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// The height a block would take, measured without drawing it.
    /// </summary>
    public static double CalculateContentHeight(this PDFCreator c, Action draw, bool includeHeader, string headerText)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Starts a new page when less than minSpace is left on this one.
    /// </summary>
    public static void AutoAddPageIfNeeded(this PDFCreator c, double minSpace, bool withCompass)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// One row of a hazardous-area or loop sheet: the template text and the recorded values.
    /// </summary>
    public static void CreateColumnSetTableElement(this PDFCreator c, CheckSheetTableRow element, BuilderColumnObject value, int height, bool bordered)
    {
        throw new NotImplementedException();
    }
}
