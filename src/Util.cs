using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Realms;
using TMPro;
using UnityEngine;

/// <summary>
/// Shared helpers: dates, file names and S3 keys, dropdowns, canvas groups and attached files.
/// </summary>
public static class Util
{
    /// <summary>
    /// Names are the dropdown texts that PDFCreator parses back when it builds a file name.
    /// </summary>
    public enum OutputFormats { YYYYMMDD, DDMMYYYY, tag, owner, plant, site }

    const string LocalDateFormat = "dd MMM yyyy";
    static readonly string[] dateFormats = { LocalDateFormat, "dd MMM yyyy HH:mm", "yyyy-MM-dd", "dd/MM/yyyy", "MM/dd/yyyy", "d/M/yyyy", "M/d/yyyy" };

    #region Dates

    public static DateTimeOffset ParseDate(string text)
    {
        return ParseOffsetDate(text);
    }

    /// <summary>
    /// Reads a date typed or shown on screen, first as the short date that the screen shows;
    /// text that is no date gives now.
    /// </summary>
    public static DateTimeOffset ParseOffsetDate(string text)
    {
        text = text?.Trim() ?? "";
        if (DateTime.TryParseExact(text, CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out DateTime shown))
        {
            return new DateTimeOffset(shown);
        }
        if (DateTime.TryParseExact(text, dateFormats, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out DateTime exact))
        {
            return new DateTimeOffset(exact);
        }
        if (DateTimeOffset.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out DateTimeOffset parsed))
        {
            return parsed;
        }
        return DateTimeOffset.Now;
    }

    /// <summary>
    /// Local date text, also used as a folder name, so it holds no path separators.
    /// </summary>
    public static string ToLocalDate(this DateTimeOffset date, bool includeTime = false)
    {
        return date.ToLocalTime().ToString(includeTime ? "dd MMM yyyy HH:mm" : LocalDateFormat, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The date segment of S3 keys and local folders.
    /// </summary>
    public static string ToAWSFormat(this DateTimeOffset date)
    {
        return date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
    }

    public static string ToAWSFormat(this DateTime date)
    {
        return date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
    }

    #endregion

    #region Files and keys

    static readonly char[] invalidFileNameChars = Path.GetInvalidFileNameChars().Concat("<>:\"/\\|?*").Distinct().ToArray();

    public static string SanitizeFileName(string name)
    {
        return new string((name ?? "").Where(c => !invalidFileNameChars.Contains(c)).ToArray()).Trim();
    }

    public static string GetPlatformPath(string path)
    {
        return path.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
    }

    /// <summary>
    /// Keeps the characters S3 keys take safely; '/' stays as the folder separator.
    /// </summary>
    public static string s3FriendlyString(string key)
    {
        return Regex.Replace(key ?? "", @"[^A-Za-z0-9/!\-_.*'() ]", "_");
    }

    /// <summary>
    /// Quotes each cell that holds a comma, quote or line break, doubling its quotes.
    /// </summary>
    public static List<string> SanitizeCsvRow(List<string> row)
    {
        return row.Select(cell =>
        {
            cell ??= "";
            return cell.IndexOfAny(new[] { ',', '"', '\n', '\r' }) >= 0 ? "\"" + cell.Replace("\"", "\"\"") + "\"" : cell;
        }).ToList();
    }

    public static bool IsPdfValid(string path)
    {
        if (string.IsNullOrEmpty(path) || !File.Exists(path) || new FileInfo(path).Length < 64)
        {
            return false;
        }
        byte[] bytes = File.ReadAllBytes(path);
        string head = Encoding.ASCII.GetString(bytes, 0, 5);
        string tail = Encoding.ASCII.GetString(bytes, Math.Max(0, bytes.Length - 1024), Math.Min(1024, bytes.Length));
        return head == "%PDF-" && tail.Contains("%%EOF");
    }

    public static bool IsInternetAvailable()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    #endregion

    #region Dropdowns

    /// <summary>
    /// The user of the workgroup whose full name is the selected option.
    /// </summary>
    public static UserObject Get(this TMP_Dropdown dropdown)
    {
        if (dropdown.options.Count == 0)
        {
            return null;
        }
        return UserObject.GetUserData(dropdown);
    }

    public static void Set(TMP_Dropdown dropdown, List<string> options, string selected)
    {
        dropdown.ClearOptions();
        dropdown.AddOptions(options);
        dropdown.SetValueWithoutNotify(Math.Max(0, options.IndexOf(selected)));
        dropdown.RefreshShownValue();
    }

    public static string GetDropdownValue(TMP_Dropdown dropdown)
    {
        return dropdown.GetStringValue();
    }

    public static string GetStringValue(this TMP_Dropdown dropdown)
    {
        return dropdown.options.Count == 0 ? "" : dropdown.options[dropdown.value].text;
    }

    public static List<string> SetToStringList(IEnumerable<UserObject> users)
    {
        return users.Select(u => u.fullName).ToList();
    }

    #endregion

    #region UI

    public static void EnableCanvasGroup(CanvasGroup canvasGroup, bool enable)
    {
        canvasGroup.alpha = enable ? 1 : 0;
        canvasGroup.interactable = canvasGroup.blocksRaycasts = enable;
    }

    public static void DestroyChildren(Transform parent, bool immediate = false)
    {
        foreach (Transform child in parent.Cast<Transform>().ToList())
        {
            if (immediate)
            {
                UnityEngine.Object.DestroyImmediate(child.gameObject);
            }
            else
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }
    }

    public static void DestroyChildren(GameObject parent, bool immediate = false)
    {
        DestroyChildren(parent.transform, immediate);
    }

    /// <summary>
    /// Blocks input to every panel while a long job runs; the toolbar too unless told otherwise.
    /// </summary>
    public static void BlockPanelInteractivity(bool block, bool includeContextOptions = true)
    {
        ContextTarget.BlockPanels(block, includeContextOptions);
    }

    #endregion

    public static string GetRandomCharacters(int count)
    {
        const string characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        var random = new System.Random();
        return new string(Enumerable.Range(0, count).Select(_ => characters[random.Next(characters.Length)]).ToArray());
    }

    /// <summary>
    /// Stable for this computer, so jobs it claims or creates can be recognised after a restart.
    /// </summary>
    public static string GetComputerID()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    /// <summary>
    /// HazardousArea gives "HAZARDOUS AREA".
    /// </summary>
    public static string EnumToReadableName(Enum value)
    {
        return Regex.Replace(value.ToString(), "(?<=[a-z])(?=[A-Z])", " ").Replace('_', ' ').ToUpper();
    }

    public static PropertyInfo FindProperty(Type type, string name)
    {
        return type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
    }

    public static float ParseFloat(TMP_InputField input)
    {
        float.TryParse(input.text, NumberStyles.Float, CultureInfo.InvariantCulture, out float value);
        return value;
    }

    /// <summary>
    /// Turns the attach panel's photographs into the record's attached files: each is copied to
    /// its local cache path and uploaded under its S3 key. With a realm, this runs inside its
    /// open write; without one the record is changed only in memory, for a PDF.
    /// </summary>
    public static void HandleAttachedFiles(IHasAttachedFiles record, AttachPanel attachPanel, Realm realm)
    {
        var kept = new List<AttachedFileObject>();
        foreach (UIAttachedPhotograph.PhotographData photo in attachPanel.photoDatas)
        {
            AttachedFileObject file = record.attachedFileObjects.FirstOrDefault(f => f.urlLink == photo.urlLink);
            bool added = file == null;
            if (added)
            {
                file = new AttachedFileObject() { urlLink = photo.urlLink };
                record.attachedFileObjects.Add(file);
            }
            file.rotation = photo.rotation;
            file.comment = photo.comment;
            kept.Add(file);

            string cachePath = GetPlatformPath(Constants.clientLocation + "/" + photo.urlLink);
            if (File.Exists(photo.localPath) && Path.GetFullPath(photo.localPath) != Path.GetFullPath(cachePath))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(cachePath));
                File.Copy(photo.localPath, cachePath, true);
            }
            if (added && realm != null && File.Exists(cachePath))
            {
                AWSBucket.instance.StartCoroutine(AWSBucket.instance.UploadFile(cachePath, photo.urlLink, new UploadS3ResponseContainer()));
            }
        }
        foreach (AttachedFileObject removed in record.attachedFileObjects.Except(kept).ToList())
        {
            record.attachedFileObjects.Remove(removed);
        }
    }
}
