/*
 * Unity component whose Start and Update hooks are empty, so it does nothing.
 */
using UnityEngine;

public class BuildPostProduction : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
