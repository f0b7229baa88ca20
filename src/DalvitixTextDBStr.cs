/*
 * Shows a text-table string, looked up by integer ID when the object starts, on any text
 * components attached to the same GameObject. It then asks the outline and shadow text helpers, if
 * present, to refresh.
 */
using UnityEngine;

public class DalvitixTextDBStr : MonoBehaviour
{
    [SerializeField]
    public int DBStrID = -1;

    #region implementation
    /// <summary>
    /// The context-menu entry lets Start be run again from the inspector to reload the string.
    /// </summary>
    [ContextMenu("reloadText")]
    void Start()
    {
        // The default of -1, or any negative ID, skips the lookup and leaves the authored text in
        // place.
        if (DBStrID < 0)
        {
            return;
        }

		SetText(GameDataDB.StrID(DBStrID));
    }

    private void SetText(string textContent)
    {
        // Each component type is checked on its own, so an object carrying several of them gets
        // the same string in all of them.
        SmartTextMesh tmesh = GetComponent<SmartTextMesh>();
        if (tmesh != null)
        {
            tmesh.UnwrappedText = textContent;
            tmesh.NeedsLayout = true;
        }

        TextMesh common_textmesh = GetComponent<TextMesh>();
        if (common_textmesh != null)
        {
            common_textmesh.text = textContent;
        }

        TMPro.TextMeshPro textMeshPro = GetComponent<TMPro.TextMeshPro>();
        if (textMeshPro != null)
        {
            textMeshPro.text = textContent;
        }

        // The outline and shadow helpers are refreshed only after the text components have been
        // updated, so they run against the new content.
        DalvitixOutlineText outLineText = GetComponent<DalvitixOutlineText>();
        if (outLineText != null)
        {
            outLineText.UpdateFont();
        }

        DalvitixShadowText shadowText = GetComponent<DalvitixShadowText>();
        if (shadowText != null)
        {
            shadowText.UpdateFont();
        }
    }

    #endregion
}
