/*
 * Drives one ornament in a scene, either as a preview or as a placed item. Preview only toggles
 * materialization. Place(true) materializes the ornament, starts its idle animation clips, and
 * fires sparkle and confetti particles at the first animation controller. Place(false) resets the
 * idle clips and dematerializes it. validateInstance caches the child renderers that match the
 * ornament's kind, and a context-menu action gathers the controller and animation lists from the
 * children.
 */
using DalteLix.Animotion;
using UnityEngine;
using UnityEngine.U2D;

public class MoodOrnamentItem : TiniesVillageObject
{
    [SerializeField] private SignatureOrnamentEncyclopedia item;

    [SerializeField] private SpriteShapeController[]    item_controller;
    [SerializeField] private ClipAnimotionController[]  item_anim;

    [SerializeField] private ParticleSystem sparkleParticle;
    [SerializeField] private ParticleSystem confettiParticle;

    [SerializeField, ReadOnly] private SpriteRenderer[] spriteRenders;
    [SerializeField, ReadOnly] private SpriteShapeRenderer[] spriteShapeRenders;

    public SignatureOrnamentEncyclopedia Item => item;

    protected override void validateInstance(bool force)
    {
        base.validateInstance(force);
        // The text of IdentitySub before its first "-" picks the renderers to cache, including
        // inactive children. For example, "lamp-02" gives "lamp" and collects SpriteRenderers. Any
        // other prefix leaves both arrays unchanged.
        switch (item.IdentitySub.Split("-")[0])
        {
            case "garland":
                spriteShapeRenders = GetComponentsInChildren<SpriteShapeRenderer>(true);
                break;
            case "lamp":
            case "mobile":
                spriteRenders = GetComponentsInChildren<SpriteRenderer>(true);
                break;
            default:
                break;
        }
    }

    public void PreviewStart()
    {
        if (!isMaterialized())
            materialize();
    }

    public void PreviewStop()
    {
        if (isMaterialized())
            dematerialize();
    }

    public bool IsVisible => isMaterialized();

    public void Show()
    {
        if (!isMaterialized())
            materialize();

        foreach (var anim in item_anim)
        {
            // Only clips that are enabled and idle are started, so a second call to Show does not
            // restart a running clip.
            if (anim != null && anim.enabled && !anim.IsPlaying())
                anim.Play();
        }
    }

    private void Hide()
    {
        foreach (var anim in item_anim)
        {
            // The same idle check applies here, so a clip that is still playing is left running
            // and is not reset.
            if (anim != null && anim.enabled && !anim.IsPlaying())
                anim.Reset();
        }

        if (isMaterialized())
            dematerialize();
    }

    public void Place(bool value)
    {
        if (value)
        {
            Show();
            // PlaceAndPlayVFX reads item_anim[0], so a placed ornament needs at least one
            // animation controller in the list.
            PlaceAndPlayVFX();
        }
        else
        {
            Hide();
        }
    }

    [ContextMenu("SetupOrnementsLists")]
    private void SetupOrnementsLists()
    {
        // Without the includeInactive argument, only controllers and animations on active children
        // are gathered.
        item_controller = GetComponentsInChildren<SpriteShapeController>();
        item_anim =  GetComponentsInChildren<ClipAnimotionController>();
    }

    private void PlaceAndPlayVFX()
    {
        sparkleParticle.gameObject.SetActive(true);
        // The sparkle sits 5 world units below the first animation controller and the confetti
        // sits exactly on it. For example, a controller at (3, 10) gives (3, 5) and (3, 10).
        // Assigning a Vector2 to a position sets z to 0.
        var pos = new Vector2(item_anim[0].transform.position.x, item_anim[0].transform.position.y - 5);
        sparkleParticle.transform.position = pos;
        sparkleParticle.Play();
        confettiParticle.gameObject.SetActive(true);
        var pos2 = new Vector2(item_anim[0].transform.position.x, item_anim[0].transform.position.y);
        confettiParticle.transform.position = pos2;
        confettiParticle.Play();
    }
}
