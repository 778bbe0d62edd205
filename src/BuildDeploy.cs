/*
 * Declares BuildDeploy, a MonoBehaviour with no fields or methods.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Realms;
using MongoDB.Bson;


public class BuildDeploy : MonoBehaviour
{

}
