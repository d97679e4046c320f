using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Some references for the Upgrade panel in the MainMenu</summary>
[Serializable]
public class UpgradeUIInfos
{
    /// <summary>
    /// Serializable so these four references can be set together in the inspector.
    /// </summary>
    public TextMeshProUGUI CostText;
    public TextMeshProUGUI LevelText;
    public Button Button;
    public Image RVImg;
}
