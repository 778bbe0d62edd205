// The program's settings: environment variables with defaults (the README lists them).
using System;
using System.IO;

public class Settings
{
    public string DataFolder;
    public string RealmFile;
    public string S3Endpoint;
    public string S3Bucket;
    public string SpoolFolder;
    public bool MobileBuild;
    public int TcpPort;

    public static Settings FromEnvironment()
    {
        // The data folder is made absolute against the working directory first, and the realm and
        // spool defaults are placed inside it.
        string data = Path.GetFullPath(Get("APP_DATA", ".data"));
        // Only the exact value 1 turns the mobile build on. int.Parse throws on a port that is not
        // a whole number, and an unset port is 0.
        return new Settings
        {
            DataFolder = data,
            RealmFile = Path.GetFullPath(Get("APP_REALM", Path.Combine(data, "calibration.realm"))),
            S3Endpoint = Get("APP_S3_ENDPOINT", ""),
            S3Bucket = Get("APP_S3_BUCKET", "calibration-records"),
            SpoolFolder = Path.GetFullPath(Get("APP_SPOOL", Path.Combine(data, "spool"))),
            MobileBuild = Get("APP_MOBILE", "") == "1",
            TcpPort = int.Parse(Get("APP_TCP_PORT", "0")),
        };
    }

    static string Get(string name, string fallback)
    {
        string value = Environment.GetEnvironmentVariable(name);
        // An empty variable counts as unset.
        return string.IsNullOrEmpty(value) ? fallback : value;
    }
}
