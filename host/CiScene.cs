using UnityEngine;
using static Program;

// CiScene as Unity's scene file holds it: the NGUI root (a UIPanel, which takes the server-error popups of SceneCi),
// SceneCi with its inspector fields: the popup parent (UIPanel), the version label, the logo animation (plays once)
// and the policy popup prefab.
public static class CiSceneBuilder
{
    public static void Build()
    {
        GameObject root = new GameObject("UI Root");
        root.SetActive(false);
        root.layer = 5;
        root.AddComponent<UIPanel>();

        SceneCi ci = Child(root, "SceneCi").AddComponent<SceneCi>();

        AF_SPRITE_ANI logo = Child(root, "Ani_CI").AddComponent<AF_SPRITE_ANI>();
        logo.m_mesh_name = "AF/ci";
        logo.m_isLoop = false;

        GameObject popupParent = Child(root, "PopupParent");
        popupParent.AddComponent<UIPanel>().depth = 10;

        ci.m_PopupParent = popupParent;
        ci.m_VerText = Child(root, "Label_Version").AddComponent<UILabel>();
        ci.m_ani_ci = logo;
        ci.m_PopupPolicy = Resources.Load<GameObject>("Prefabs/Ui_Popup/PopupPolicy");

        root.SetActive(true);
    }
}
