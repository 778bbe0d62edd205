/*
 * A panel type that adds no members or behaviour to UIPanel.
 */
using UnityEngine;

public class CreateFilesPanel : UIPanel
{

}
