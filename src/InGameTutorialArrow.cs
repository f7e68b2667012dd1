using UnityEngine;

public class InGameTutorialArrow : MonoBehaviour
{
    public enum Type { Follow, Collect, Press }

    public Material rightSideMaterial;
    public Material leftSideMaterial;

    /// <summary>
    /// Shared by every arrow and built by the first one to wake. Materials assigned to later
    /// instances are not used.
    /// </summary>
    static Material[] leftSideMaterials, rightSideMaterials;

    /// <summary>
    /// Splits the source texture into three horizontal bands: band i starts at i/3 and is 1/3 high.
    /// With reverse, a negative x scale mirrors the band horizontally.
    /// </summary>
    private Material[] CreateMaterials(Material src, bool reverse)
    {
        Material[] materials = new Material[3];
        for (int i = 0; i < materials.Length; i++)
        {
            Material material = (Material)GameObject.Instantiate(src);

            material.mainTextureOffset = new Vector2(0, i / (float)materials.Length);
            material.mainTextureScale = new Vector2(1, 1.0f / materials.Length);
            if (reverse)
            {
                material.mainTextureScale = new Vector2(-1, 1.0f / materials.Length);
            }
            material.renderQueue = 3020;

            materials[i] = material;
        }
        return materials;
    }

    public void Awake()
    {
        if (leftSideMaterials == null)
        {
            rightSideMaterials = CreateMaterials(rightSideMaterial, true);
            leftSideMaterials = CreateMaterials(leftSideMaterial, false);
        }
    }

    public void SetType(Type type, bool rightSide)
    {
        transform.localEulerAngles = new Vector3(0, rightSide ? -90 : 90, 10);

        int typeNum = (int)type;
        // The type value selects the band: Follow 0, Collect 1, Press 2. A right-side arrow takes
        // the set built from leftSideMaterial, which is not mirrored.
        Material[] materials = rightSide ? leftSideMaterials : rightSideMaterials;

        {
            Renderer renderer = GetComponentInChildren<Renderer>();
            renderer.material = materials[typeNum];
        }

        {
            Animation animation = GetComponentInChildren<Animation>();
            animation[animation.clip.name].speed = 2;
        }

        // Follow arrows are flipped by negating the z tilt and the y scale, at size 0.3.
        if (type == Type.Follow)
        {
            Vector3 localEulerAngles = transform.localEulerAngles;
            localEulerAngles.z = -localEulerAngles.z;
            transform.localEulerAngles = localEulerAngles;

            float size = 0.3f;
            transform.localScale = new Vector3(size, -size, size);
        }
    }

    /// <summary>
    /// The arrow is parented at the origin of the given transform, so it follows that object.
    /// </summary>
    public static GameObject SpawnArrow(InGameTutorialArrow tutorialArrowPrefab, InGameTutorialArrow.Type type, bool rightSide, Transform parent)
    {
        // note that parent has to have transparent effect to get in front !!!
        InGameTutorialArrow tutorialArrowInstance = (InGameTutorialArrow)MonoBehaviour.Instantiate(tutorialArrowPrefab);

        tutorialArrowInstance.transform.parent = parent;
        tutorialArrowInstance.transform.localPosition = Vector3.zero;

        tutorialArrowInstance.SetType(type, rightSide);

        return tutorialArrowInstance.gameObject;
    }
}
