/*
 * Drives an overlay that shows import progress and blocks other panels while a process runs. It
 * starts hidden, StartProcess shows it and blocks interaction, UpdateProgress fills the bar, and
 * CompleteProcess hides it and lifts the block.
 */
using UnityEngine;
using UnityEngine.UI.ProceduralImage;
using TMPro;

public class ClientImportProgress : MonoBehaviour
{
    [SerializeField] private CanvasGroup entire;
    [SerializeField] private TMP_Text progress;
    [SerializeField] private ProceduralImage image;

    void Start()
    {
        Util.EnableCanvasGroup(entire, false);
    }

    public void UpdateProgress(int current, int total)
    {
        Util.EnableCanvasGroup(entire, true);
        // The index is zero-based. For example, current 0 of total 4 shows "Processing 1 of 4" and
        // sets the fill to 0.25.
        progress.text = $"Processing {current+1} of {total}";
        image.fillAmount = (current+1) / (float)total;
    }

    public void StartProcess()
    {
        Util.EnableCanvasGroup(entire, true);
        Util.BlockPanelInteractivity(true);
    }

    public void CompleteProcess()
    {
        Util.EnableCanvasGroup(entire, false);
        Util.BlockPanelInteractivity(false);
    }
}
