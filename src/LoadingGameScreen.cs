/*
 * Fills the loading screen with a randomly chosen character and a random localized tip each time
 * it is initialized. Tip ids are found again on every init by probing TIP_1, TIP_2 and so on in
 * the localization table until a lookup returns null. One of those ids is then picked at random
 * and passed as a localization proxy.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoadingGameScreen : GUI3DScreen
{
    public const string GUI_NAME = "LoadingGame";

    [System.Serializable]
    public struct LoadingCharacterInfo
    {
        public GameObject chibiImage;
        public GameObject modelImage;
        public string avatarId;
    }

    public LoadingCharacterInfo[] characters;
    public GUI3DText bubbleText;
    public GUI3DText tipText;

    private List<string> tipIds = new List<string>();

    protected override void OnGui3DInit()
    {
        ReadDialogIds();

        // All character images are hidden first so that only the chosen character stays visible.
        for (int i = 0; i < characters.Length; i++)
        {
            characters[i].chibiImage.SetActive(false);
            characters[i].modelImage.SetActive(false);
        }

        // The integer overload of Random.Range excludes the upper bound, so any index from 0 to
        // Length-1 can be chosen.
        int randomChar = UnityEngine.Random.Range(0, characters.Length);
        LoadingCharacterInfo charInfo = characters[randomChar];
        charInfo.chibiImage.SetActive(true);
        charInfo.modelImage.SetActive(true);

        string avatarId = charInfo.avatarId;
        AvatarEntry entry = MasterList<AvatarMasterList, AvatarEntry>.Instance.GetEntryById(charInfo.avatarId);
        if (entry == null)
        {
            Debug.LogError("Avatar not found: " + avatarId);
        }
        bubbleText.SetTags(entry.NameLocalizable);
        tipText.SetTags(GetRandomDialog());
    }

    private void ReadDialogIds()
    {
        tipIds.Clear();
        int count = 1;
        // Stops at the first gap: if TIP_1 and TIP_3 exist but TIP_2 does not, only TIP_1 is
        // collected.
        while(true)
        {
            string id = "TIP_" + count;
            string dialgText = GUI3DLocalization.Instance.GetText(GUI_NAME, id, null);        
            if (dialgText != null)
            {
                if (!tipIds.Contains(id))
                {
                    tipIds.Add(id);
                }
                count++;
            }
            else
            {
                break;
            }
        }
        if (tipIds.Count == 0)
        {
            Debug.LogError("Missing loading tips");
        }
    }

    private System.Object GetRandomDialog()
    {
        if (tipIds.Count > 0)
        {            
            return new GUI3DLocalizationTextProxy(GUI_NAME, tipIds[UnityEngine.Random.Range(0, tipIds.Count)], null);
        }
        // With no tips found, an empty string is passed, so the tip text shows nothing.
        return string.Empty;
    }
}
