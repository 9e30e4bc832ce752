using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// use to indicate the user rank message
/// </summary>
public class RankInfo : MonoBehaviour {

    /// <summary>
    /// Holds the three text fields of one ranking row; it sets no text itself.
    /// </summary>
    public Text scoreText;
    public Text rankText;
    public Text phoneText;

}
