/*
 * Stores a record of an attached image in Realm: its storage key in urlLink, a rotation and a
 * comment. GetTexture resolves the key to a local path under Constants.clientLocation and
 * downloads the file from S3 only when that path is missing. It then decodes the file and puts a
 * rotated copy in a TextureHolder, because a coroutine cannot return a value. On a failed
 * download, an undecodable file or any exception while loading, the holder's texture is set to
 * null.
 */
using MongoDB.Bson;
using Realms;
using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// The Realm for my wierd texture
/// </summary>
public class AttachedFileObject : RealmObject
{
    /// <summary>
    /// Each new instance gets a fresh ObjectId as its primary key, stored as _id.
    /// </summary>
    [PrimaryKey]
    [MapTo("_id")]
    public ObjectId ID { get; set; } = ObjectId.GenerateNewId();

    /// <summary>
    /// S3 link to this file
    /// </summary>
    [MapTo("urlLink")]
    public string urlLink
    {
        get; set;
    }
    [MapTo("itemRotation")]
    public float rotation
    {
        get; set;
    }

    /// <summary>
    /// Comment associated with this file
    /// </summary>
    [MapTo("photoComment")]
    public string comment
    {
        get; set;
    }
    /// <summary>
    /// Callers read texture after the GetTexture coroutine finishes; null means loading failed.
    /// </summary>
    public class TextureHolder
    {
        public Texture2D texture;
    }

    public IEnumerator GetTexture(TextureHolder textureHolder)
    {
        // urlLink serves both as the S3 key and as the cached file's path relative to
        // clientLocation, so a file downloaded once is read locally afterwards.
        string fullPath = Util.GetPlatformPath(Constants.clientLocation + "/" + urlLink);
        if (File.Exists(fullPath))
        {
            LoadTextureFromFile(fullPath, textureHolder);
        }
        else
        {
            bool downloadSuccess = false;
            Exception downloadException = null;

            // The callback only sets locals; they are read after the download coroutine finishes.
            yield return AWSBucket.instance.DownloadFileFromS3(urlLink, fullPath, (success, exception) =>
            {
                downloadSuccess = success;
                downloadException = exception;
            });

            if (downloadSuccess)
            {
                LoadTextureFromFile(fullPath, textureHolder);
            }
            else
            {
                Debug.LogError("Failed to download file from S3: " + (downloadException?.Message ?? "Unknown error"));
                textureHolder.texture = null;
            }
        }
    }

    private void LoadTextureFromFile(string path, TextureHolder textureHolder)
    {
        try
        {
            byte[] imageBytes = File.ReadAllBytes(path);
            // LoadImage resizes this placeholder to the decoded image's dimensions.
            Texture2D texture = new Texture2D(2, 2); // Create a 2x2 texture to initialize

            if (texture.LoadImage(imageBytes))
            {
                // Rotation is cast to int, so fractional values are truncated; anything that is
                // not a multiple of 90 falls to the unrotated copy. The loaded texture is released
                // once copied.
                textureHolder.texture = RotateTextureBy90(texture, (int)rotation);
                UnityEngine.Object.Destroy(texture);
            }
            else
            {
                Debug.LogError("Failed to load image: Unsupported format or corrupted file.");
                textureHolder.texture = null;
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("Exception while loading image: " + ex.Message);
            textureHolder.texture = null;
        }
    }

    private Texture2D RotateTextureBy90(Texture2D texture, int angle)
    {
        // Normalize the angle to ensure it is within [0, 359]
        angle = angle % 360;
        // Negative angles wrap around: -90 becomes 270, and 450 becomes 90.
        if (angle < 0)
        {
            angle += 360;
        }

        Texture2D rotatedTexture;

        // Determine the new width and height based on the rotation angle
        switch (angle)
        {
            case 90:
                // A quarter turn swaps width and height.
                rotatedTexture = new Texture2D(texture.height, texture.width);
                for (int x = 0; x < texture.width; x++)
                {
                    for (int y = 0; y < texture.height; y++)
                    {
                        // For a 4x2 source, pixel (0,0) lands at (0,3) and pixel (3,1) at (1,0) in
                        // the 2x4 result.
                        rotatedTexture.SetPixel(y, texture.width - x - 1, texture.GetPixel(x, y));
                    }
                }
                break;

            case 180:
                rotatedTexture = new Texture2D(texture.width, texture.height);
                for (int x = 0; x < texture.width; x++)
                {
                    for (int y = 0; y < texture.height; y++)
                    {
                        rotatedTexture.SetPixel(texture.width - x - 1, texture.height - y - 1, texture.GetPixel(x, y));
                    }
                }
                break;

            case 270:
                rotatedTexture = new Texture2D(texture.height, texture.width);
                for (int x = 0; x < texture.width; x++)
                {
                    for (int y = 0; y < texture.height; y++)
                    {
                        // Here (x,y) goes to (height-1-y, x); for a 4x2 source, (0,0) lands at
                        // (1,0).
                        rotatedTexture.SetPixel(texture.height - y - 1, x, texture.GetPixel(x, y));
                    }
                }
                break;

            default:
                // No rotation
                rotatedTexture = new Texture2D(texture.width, texture.height);
                rotatedTexture.SetPixels(texture.GetPixels());
                break;
        }

        // Apply the changes to the new texture
        rotatedTexture.Apply();

        return rotatedTexture;
    }
}
