using UnityEngine;
using VelveNo.Curious.Service;
using TALVEFEN;

/// <summary>
/// Uses AppManagerBase as it is; Start is left empty.
/// </summary>
public class DemoAppManager2 : AppManagerBase {

    // Use this for initialization
    void Start ()
    {
    }
}
