/*
 * Asset that maps client identifiers to display information, namely logos and two colours. A
 * lookup returns the stored entry, or a fresh default entry when the identifier is null or
 * unknown.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class ClientDisplayResource : SerializedScriptableObject
{
    public Dictionary<string, ClientDisplayInfomation> clientDecalsByID = new Dictionary<string, ClientDisplayInfomation>();

    public ClientDisplayInfomation GetClientInfomation(string clientIdentifier, out bool foundClient)
    {
        // The null check comes first because Dictionary.ContainsKey throws on a null key.
        if (clientIdentifier != null && clientDecalsByID.ContainsKey(clientIdentifier))
        {
            foundClient = true;
            return clientDecalsByID[clientIdentifier];
        }
                
        // The fallback has no logos, so hasLogo is false, with a white primary and black secondary
        // colour.
        var nullClientInfo = new ClientDisplayInfomation();
        foundClient = false;

        return nullClientInfo;
    }


    [System.Serializable]
    public class ClientDisplayInfomation
    {
        public Sprite companyLogo;
        public Sprite companyLogoPDFReady;

        //As a company logo can be empty it needs a bool in here to work out if it's set.
        public bool hasLogo { get { return companyLogo != null; } }
        public Color companyPrimary = Color.white;
        public Color companyColorSecondary = Color.black;
        
    }
}
