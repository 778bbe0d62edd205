/*
 * Resolves a client's display information and logo. A client is first looked up in the ClientDecal
 * resource. When it is not found there, the logo is read from a PNG under the app's persistent
 * data folder. A download through AWSBucket starts if that file is missing, empty or undecodable,
 * or if InspecRealm reports a version mismatch. The download finishes later, writes the new sprite
 * into the information object already returned, and calls InspecRealm.OnLogoUpdated.
 */
using System.IO;
using UnityEngine;

public static class ClientEx
{
    public enum EntityType
    {
        site,
        plant,
        asset
    }

    /// <summary>
    /// Looks up only the ClientDecal resource by the group's identifier and discards the found
    /// flag, so no local file or download fallback runs here.
    /// </summary>
    public static ClientDisplayResource.ClientDisplayInfomation GetWorkgroupInfomation(this UserGroup group)
    {
        bool foundClient;
        return Resources.Load<ClientDisplayResource>("ClientDecal").GetClientInfomation(group.identifier, out foundClient);
    }

    public static ClientDisplayResource.ClientDisplayInfomation GetClientInfomation(string clientName)
    {
        var decalApsset = Resources.Load<ClientDisplayResource>("ClientDecal");
        bool foundClient = false;
        ClientDisplayResource.ClientDisplayInfomation infomation = decalApsset.GetClientInfomation(clientName, out foundClient);

        // Only clients missing from the resource take the file and download path. Found clients
        // get what the resource holds.
        if (!foundClient)
        {
            var localPath = GetLocalLogoPath(clientName);
            Debug.Log("After no match found - local path was" + localPath);
            // Makes sure the logos folder exists before anything is read from or saved there.
            string directoryPath = System.IO.Path.GetDirectoryName(localPath);

            if (!System.IO.Directory.Exists(directoryPath))
            {
                System.IO.Directory.CreateDirectory(directoryPath);
            }

            bool downloadRequired = false;

            // A version mismatch forces a download even when a readable file loads below. The old
            // sprite is shown until the new one arrives.
            if (!InspecRealm.instance.CompareLogoVersions(clientName))
            {
                Debug.Log("Flagged to download due to version mismatch");
                downloadRequired = true;
            }

            // A zero-length file counts as missing.
            if (File.Exists(localPath) && new FileInfo(localPath).Length > 0)
            {
                // File exists and is not empty
                Sprite logo = LoadSpriteFromFile(localPath);
                if (logo != null)
                {
                    Debug.Log("File loaded successfully");
                    infomation.companyLogo = logo;
                }
                else
                {
                    Debug.LogError($"Invalid sprite file at {localPath}. Initiating re-download.");
                    downloadRequired = true;
                }
            }
            else
            {
                // File does not exist or is empty
                Debug.Log($"Logo file not found or is empty at {localPath}. Initiating download.");
                downloadRequired = true;
            }

            if (downloadRequired)
            {
                InitiateLogoDownload(clientName, infomation);
            }
        }
        // Returns at once. A started download sets companyLogo on this same object later, so only
        // callers that keep the reference see the new logo.
        return infomation;
    }

    /// <summary>
    /// Progress reports are ignored. On success the sprite is reloaded from the path the callback
    /// gives. On failure only an error is logged and nothing is retried here.
    /// </summary>
    private static void InitiateLogoDownload(string clientName, ClientDisplayResource.ClientDisplayInfomation infomation)
    {
        AWSBucket.instance.DownloadLogo(clientName, (progress) =>
        {

        }, (success, exception, path) =>
        {
            if (success)
            {
                if (infomation != null)
                {
                    infomation.companyLogo = LoadSpriteFromFile(path);
                }

                Debug.Log($"Logo downloaded and loaded for: {clientName}");
                InspecRealm.instance.OnLogoUpdated(clientName);
            }
            else
            {
                Debug.LogError($"Failed to download logo for {clientName}: {exception.Message}");
            }
        });
    }

    /// <summary>
    /// The 2x2 size is a placeholder; LoadImage resizes the texture to the decoded image. On
    /// undecodable bytes it returns false, and no sprite is made.
    /// </summary>
    private static Sprite LoadSpriteFromFile(string filePath)
    {
        Texture2D texture = new Texture2D(2, 2);
        byte[] fileData = File.ReadAllBytes(filePath);
        if (!texture.LoadImage(fileData)) return null;
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }

    public static string GetLocalLogoPath(string clientName)
    {
        // For example, client X maps to persistentDataPath/logos/X.png, with the name used
        // unchanged.
        return Path.Combine(Application.persistentDataPath, $"logos/{clientName}.png");
    }

    // The logo version is stored in PlayerPrefs.
    public static int GetLocalLogoVersion(string clientName)
    {
        // The key is the client name plus a fixed suffix. It returns -1 when no version was ever
        // stored.
        return PlayerPrefs.GetInt(clientName + Constants.playerPrefsLogoVersionKey, -1);
    }

}
