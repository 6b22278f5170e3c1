/*
 * Exposes one Text field for a partition item, assigned in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPartitionItem : MonoBehaviour
{
    public Text m_PartitionText;
}
