// Starts the host's scene for one test in a folder of its own, with the program's static state
// back as it was when the program loaded, and signs in through the login screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class TestHost : IDisposable
{
    static readonly List<(FieldInfo field, object value)> statics = Snapshot();
    public readonly Settings settings;

    /// <summary>A host in a new folder; its realm starts as a copy of realmFile when one is given.</summary>
    public TestHost(bool mobile = false, string realmFile = null, int tcpPort = 0)
    {
        string folder = Path.Combine(Path.GetTempPath(), "calibration-test-" + Guid.NewGuid().ToString("N"));
        settings = new Settings
        {
            DataFolder = folder,
            RealmFile = Path.Combine(folder, "calibration.realm"),
            S3Endpoint = "",
            S3Bucket = "calibration-records",
            SpoolFolder = Path.Combine(folder, "spool"),
            MobileBuild = mobile,
            TcpPort = tcpPort,
        };
        if (realmFile != null)
        {
            Directory.CreateDirectory(folder);
            File.Copy(realmFile, settings.RealmFile);
        }
        Scene.Reset();
        foreach (var (field, value) in statics)
            field.SetValue(null, Copy(value));
        MainScene.Build(settings);
    }

    /// <summary>Signs in with the sample account that has a signature.</summary>
    public string SignIn(string email = "ann.hill@example.com", string password = "calibrate1")
    {
        return Run($"type Login/email {email}\ntype Login/password {password}\nclick Login/signIn\nwait 0.1");
    }

    public string Run(string script) => Commands.Run(script);

    /// <summary>Once signed in: chooses the client, then the site's plant, searches the tag and opens its action menu.</summary>
    public string Open(string client, string site, string plant, string tag)
    {
        return Run($"click \"Canvas/Panels/Home/clients/{client}\"\nclick \"Canvas/Panels/Home/sites/{site}/plants/{plant}\"\n"
            + $"type Canvas/Panels/Plant/search {tag}\nclick \"Canvas/Panels/Plant/results/{tag}\"");
    }

    public void Dispose()
    {
        Scene.Reset();
        MainScene.Stop();
        try { Directory.Delete(settings.DataFolder, true); } catch (IOException) { }
    }

    static List<(FieldInfo, object)> Snapshot()
    {
        var list = new List<(FieldInfo, object)>();
        foreach (Type type in typeof(Constants).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
        {
            RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!field.IsLiteral && !field.IsInitOnly)
                    list.Add((field, Copy(field.GetValue(null))));
        }
        return list;
    }

    static object Copy(object value)
    {
        if (value is IDictionary dictionary)
        {
            var copy = (IDictionary)Activator.CreateInstance(value.GetType());
            foreach (DictionaryEntry entry in dictionary)
                copy.Add(entry.Key, entry.Value);
            return copy;
        }
        if (value is IList list && !value.GetType().IsArray)
        {
            var copy = (IList)Activator.CreateInstance(value.GetType());
            foreach (object item in list)
                copy.Add(item);
            return copy;
        }
        return value;
    }
}
