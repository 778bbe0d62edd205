using System;
using Realms;

/// <summary>
/// Preserve(AllMembers = true) keeps every member of this Realm model from being stripped by the
/// linker, which would otherwise remove properties that are only reached through reflection.
/// </summary>
[System.Serializable, Preserve(AllMembers = true)]
public class GraphRowControlValveDataObject : RealmObject
{
    [MapTo("_id"), PrimaryKey]
    public virtual MongoDB.Bson.ObjectId ID { get; set; } = MongoDB.Bson.ObjectId.GenerateNewId();
    [MapTo("inputPercentage")]
    public virtual float inputPercentage {get;set;}
    [MapTo("inputValue")]
    public virtual float inputValue{get;set;}
    [MapTo("idealPercentage")]
    public virtual float idealPercentage {get;set;}
    [MapTo("foundPercentage")]
    public virtual float foundPercentage {get;set;}
    [MapTo("leftPercentage")]
    public virtual float leftPercentage {get;set;}
    [MapTo("foundError")]
    public virtual float foundError {get;set;}
    [MapTo("leftError")]
    public virtual float leftError {get;set;}
    [MapTo("foundPass")]
    public virtual bool foundPass {get;set;}
    [MapTo("leftPass")]
    public virtual bool leftPass {get;set;}
    [MapTo("leftLoopMA")]
    public virtual float leftLoopMA {get;set;}
    [MapTo("foundLoopMA")]
    public virtual float foundLoopMA {get;set;}
    [MapTo("leftScada")]
    public virtual float leftSCADA {get;set;}
    [MapTo("foundScada")]
    public virtual float foundSCADA {get;set;}

    /// <summary>
    /// Realm uses this parameterless constructor when it builds objects from stored data.
    /// </summary>
    [Preserve]
    public GraphRowControlValveDataObject()
    {
    }

    /// <summary>
    /// Copies the parsed numbers out of a graph row's fields, so the stored values reflect whatever
    /// those fields held at the moment of the copy.
    /// </summary>
    public GraphRowControlValveDataObject(GraphRowControlValve v)
    {
        inputPercentage = v.inputPercentage.parsed;
        inputValue = v.inputValue.parsed;
        idealPercentage = v.inputPercentage.parsed;
        foundPercentage = v.foundPercentage.parsed;
        leftPercentage = v.leftPercentage.parsed;
        foundError = v.foundError.parsed;
        leftError = v.leftError.parsed;
        // The flag is true only when the text is exactly "Pass". Any other text, such as "pass",
        // "Fail" or an empty string, stores false.
        foundPass = v.foundPass.value.text == "Pass" ? true : false;
        leftPass = v.leftPass.value.text == "Pass" ? true : false;
        leftSCADA = v.leftScada.parsed;
        foundSCADA = v.foundScada.parsed;
        foundLoopMA = v.foundLoop.parsed;
        leftLoopMA = v.leftLoop.parsed;
    }
}

[System.Serializable, Preserve(AllMembers = true)]
public class PDFCalibrationDataObject : RealmObject, ICalibrationDataObject
{
    public enum PDFType
    {
        Calibration = 0,
        FreeStandingCalibration = 1,
        Checksheet = 2,
    }

    [MapTo("_id"), PrimaryKey]
    public virtual MongoDB.Bson.ObjectId ID { get; set; } = MongoDB.Bson.ObjectId.GenerateNewId();

    [MapTo("setLink")]
    public virtual string linkingID { get; set; }
    [Ignored]
    public PDFType PDFValueType { get { return (PDFType) PDFTypeInt; } set { PDFTypeInt = (int) value; } }

    [MapTo("pdfType")]
    public virtual int PDFTypeInt {get;set;}

    [MapTo("uploadedToS3")]
    public virtual bool UploadedToS3 {get;set;}

    [MapTo("boundCalibration")]
    public virtual MongoDB.Bson.ObjectId boundCalibration {get;set;}

    [MapTo("baseObject")]
    public virtual BaseCalibrationDataObject baseObject {get;set;}
    [MapTo("localpath")]
    public virtual string localAndS3Path {get;set;}

    [MapTo("parentInstrument")]
    public virtual InstrumentObject parentInstrument {get;set;}
    [MapTo("hexSet")]
    public virtual string hexSet {get;set;}
    [MapTo("isDeleted")]
    public virtual bool isDeleted {get;set;}

    /// <summary>
    /// Not mapped by Realm because it has only a getter. It is recomputed on every read from the
    /// stored relative path.
    /// </summary>
    public string localPath
    {
        // Joins the client storage root to an S3-friendly form of the stored path, then converts
        // it to the platform's path format.
        get {return Util.GetPlatformPath(Constants.clientLocation + "/" + Util.s3FriendlyString(localAndS3Path));}
    }

    public bool fileExistsLocally
    {
        // Hits the file system on every access, so the result can change between calls.
        get {return System.IO.File.Exists(localPath); }
    }
    /// <summary>
    /// Reads through baseObject, so it requires baseObject to be set.
    /// </summary>
    public DateTimeOffset Date { get { return baseObject.date; } }
    public CalibrationModesTypes GetCalibrationType { get { return CalibrationModesTypes.pdf; } }
    public string GetHumanReadableCalibrationType { get { return "PDF File"; } }

    [Preserve]
    public PDFCalibrationDataObject()
    {
    }

    public PDFCalibrationDataObject(IncomingPDFData pdf)
    {
        var filename = Util.SanitizeFileName(System.IO.Path.GetFileName(pdf.filePath));
        baseObject = new BaseCalibrationDataObject();
        baseObject.date = pdf.date;
        var inst = pdf.instrumentObject;
        localAndS3Path = inst.clientIdentifier + "/" + inst.siteIdentifier + "/" + inst.plantIdentifier + "/" + inst.tagIdentifier + "/" + Util.ToAWSFormat(pdf.date) + "/" + filename;
        PDFValueType = PDFType.FreeStandingCalibration;
    }

    /// <summary>
    /// Ties the PDF to an existing calibration. It records that calibration's ID in
    /// boundCalibration and shares its linkedID, so both records point to the same set.
    /// </summary>
    public PDFCalibrationDataObject(InstrumentObject i, ICalibrationDataObject c, DateTimeOffset date, string path)
    {
        baseObject = new BaseCalibrationDataObject();
        baseObject.linkedID = c.baseObject.linkedID;
        boundCalibration = c.ID;
        baseObject.date = date;
        UnityEngine.Debug.Log("Date was " + Util.ToLocalDate(date));
        var filename = Util.SanitizeFileName(System.IO.Path.GetFileName(path));
        localAndS3Path = i.clientIdentifier + "/" + i.siteIdentifier + "/" + i.plantIdentifier + "/" + i.tagIdentifier + "/" + Util.ToLocalDate(date) + "/" + filename;
        PDFValueType = PDFType.Calibration;
    }

    /// <summary>
    /// When running in the Unity editor, the storage key is prefixed with "development/".
    /// </summary>
    public PDFCalibrationDataObject(InstrumentObject i, DateTime date, string path)
    {
        baseObject = new BaseCalibrationDataObject();
        baseObject.date = date;
        var filename = Util.SanitizeFileName(System.IO.Path.GetFileName(path));
        localAndS3Path = (UnityEngine.Application.isEditor?"development/": "") +  i.clientIdentifier + "/" + i.siteIdentifier + "/" + i.plantIdentifier + "/" + i.tagIdentifier + "/" + Util.ToAWSFormat(date) + "/" + filename;
        PDFValueType = PDFType.Calibration;
    }

    /// <summary>
    /// For a checksheet, both boundCalibration and linkedID take the checksheet's linking
    /// identifier, and the date comes from the checksheet rather than from a parameter.
    /// </summary>
    public PDFCalibrationDataObject(InstrumentObject i, ICheckSheetCommonObject c, string path)
    {
        baseObject = new BaseCalibrationDataObject();
        boundCalibration = c.baseData.linkingIdentifier;
        baseObject.linkedID = c.baseData.linkingIdentifier;
        baseObject.date = c.Date;
        PDFValueType = PDFType.Checksheet;
        var filename = Util.SanitizeFileName(System.IO.Path.GetFileName(path));
        localAndS3Path = i.clientIdentifier + "/" + i.siteIdentifier + "/" + i.plantIdentifier + "/" + i.tagIdentifier + "/" + Util.ToLocalDate(c.Date) + "/" + filename;
    }

    public void Set(EquipmentView ui)
    {

    }

    public string GetFieldValue(string fieldName)
    {
        return "None";
    }
}
