using System;
using System.Collections.Generic;
using System.Reflection;
using Realms;
using TMPro;
using UnityEngine;

/// <summary>
/// Helpers shared by the panels: dates, paths, dropdowns and canvas groups.
/// </summary>
public static class Util
{
    public enum OutputFormats { YYYYMMDD, DDMMYYYY, tag, owner, plant, site }

    public static DateTimeOffset ParseDate(string text) => throw new NotImplementedException();

    public static DateTimeOffset ParseOffsetDate(string text) => throw new NotImplementedException();

    public static float ParseFloat(TMP_InputField input) => throw new NotImplementedException();

    public static string GetDropdownValue(TMP_Dropdown dropdown) => throw new NotImplementedException();

    public static string GetStringValue(this TMP_Dropdown dropdown) => throw new NotImplementedException();

    public static UserObject Get(this TMP_Dropdown dropdown) => throw new NotImplementedException();

    public static void Set(TMP_Dropdown dropdown, List<string> options, string selected) => throw new NotImplementedException();

    public static List<string> SetToStringList(IEnumerable<UserObject> users) => throw new NotImplementedException();

    public static PropertyInfo FindProperty(Type type, string name) => throw new NotImplementedException();

    public static string GetPlatformPath(string path) => throw new NotImplementedException();

    public static string s3FriendlyString(string text) => throw new NotImplementedException();

    public static string SanitizeFileName(string name) => throw new NotImplementedException();

    public static List<string> SanitizeCsvRow(List<string> row) => throw new NotImplementedException();

    public static string ToAWSFormat(this DateTimeOffset date) => throw new NotImplementedException();

    public static string ToAWSFormat(this DateTime date) => throw new NotImplementedException();

    public static string ToLocalDate(this DateTimeOffset date, bool withTime = false) => throw new NotImplementedException();

    public static string GetRandomCharacters(int length) => throw new NotImplementedException();

    public static string GetComputerID() => throw new NotImplementedException();

    public static string EnumToReadableName(Enum value) => throw new NotImplementedException();

    public static void HandleAttachedFiles(IHasAttachedFiles target, AttachPanel attachPanel, Realm realm) => throw new NotImplementedException();

    public static bool IsPdfValid(string path) => throw new NotImplementedException();

    public static bool IsInternetAvailable() => throw new NotImplementedException();

    public static void DestroyChildren(Transform parent, bool immediate = false) => throw new NotImplementedException();

    public static void DestroyChildren(GameObject parent, bool immediate = false) => throw new NotImplementedException();

    public static void EnableCanvasGroup(CanvasGroup group, bool enable) => throw new NotImplementedException();

    public static void BlockPanelInteractivity(bool block, bool showBlocker = true) => throw new NotImplementedException();
}
