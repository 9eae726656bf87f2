using A01_01_ten;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Ten = A01_01_ten.A01_01_ten;

namespace Example
{
    /// <summary>
    /// A01_01 (ten): silhouettes swim, bounce off the walls and reveal whales; the launcher at the
    /// bottom shoots them; the tally slots on the right fill one per hit.
    /// </summary>
    public static class A01_01Prefab
    {
        [Prefab("Activities/A01_01")]
        static GameObject A01_01()
        {
            var activity = Build.Activity<Ten>("A01_01", 10, out Transform canvas);
            var root = activity.gameObject;

            // Whales, lock-on marker and launcher share one space in pixels, as the whale layout is.
            var sea = Build.Object("Sea", root.transform, 0, -0.3f);
            // At 0.01 scale the children's pixel coordinates become world units: -300 pixels is 3
            // units down from Sea.
            sea.transform.localScale = Vector3.one * 0.01f;
            var whalesParent = Build.Object("Whales", sea.transform);
            var lockOnParent = Build.Object("LockOnWhales", sea.transform);
            var whales = new Transform[10];
            var silhouettes = new Transform[10];
            for (int i = 0; i < 10; i++)
            {
                var whale = Skeleton("Whale" + (i + 1), whalesParent.transform);
                // 150 x 100 in Sea's pixels is 1.5 x 1 in world units, the same size as a
                // silhouette's box.
                whale.Add<BoxCollider2D>().size = new Vector2(150, 100);
                whale.Add<Whale>();
                // Whales start hidden; a silhouette reveals one.
                whale.SetActive(false);
                whales[i] = whale.transform;

                // Silhouettes hang from the root, not from Sea, so their sizes are in world units.
                var silhouette = Build.Object("Silhouette" + (i + 1), root.transform);
                silhouette.Add<MeshRenderer>();
                Sound(silhouette, null);
                var box = silhouette.Add<BoxCollider2D>();
                box.size = new Vector2(1.5f, 1f);
                // A trigger reports overlaps instead of colliding.
                box.isTrigger = true;
                silhouettes[i] = silhouette.Add<WhaleSilhouette>().Set("_speed", 5f).Set("_whaleSpawnSound", Build.Clip("whale_spawn")).transform;
            }
            // Walls just outside the screen's edges (world units).
            foreach (var (name, x, y, w, h) in new[] { ("WallTop", 0f, 4.1f, 15f, 1f), ("WallBottom", 0f, -4.1f, 15f, 1f), ("WallLeft", -6.9f, 0f, 1f, 9f), ("WallRight", 6.9f, 0f, 1f, 9f) })
            {
                var wall = Build.Object(name, root.transform, x, y);
                wall.tag = "Wall";
                wall.Add<BoxCollider2D>().size = new Vector2(w, h);
            }

            var hitEffects = new SkeletonAnimation[2];
            for (int i = 0; i < hitEffects.Length; i++)
            {
                hitEffects[i] = Skeleton("HitEffect" + (i + 1), root.transform).GetComponent<SkeletonAnimation>();
                hitEffects[i].AnimationName = "attack_effect";
            }
            // The bullet lives on the canvas, invisible at alpha 0, and never catches taps.
            Image bulletImage = Build.Image("Bullet", canvas, 0, -330, 20, 40, "bullet");
            bulletImage.raycastTarget = false;
            bulletImage.color = new Color(1, 1, 1, 0);
            var bullet = bulletImage.gameObject.Add<Bullet>()
                .Set("_bulletImage", bulletImage)
                .Set("_hitEffects", hitEffects)
                .Set("_speed", 15f)
                .Set("_audio", Sound(bulletImage.gameObject, null))
                .Set("_hitSound", Build.Clip("whale_hit"));

            var lockOn = Build.Object("LockOn", sea.transform);
            // The lock-on marker and the aiming line start hidden.
            lockOn.SetActive(false);
            // The line and the launcher start at the same point, 300 pixels below Sea's centre.
            var lineObject = Build.Object("Line", sea.transform, 0, -300);
            var line = lineObject.Add<Line>().Set("_line", lineObject.Add<LineRenderer>());
            lineObject.SetActive(false);
            var weapon = Skeleton("Weapon", sea.transform, 0, -300);
            var weaponComponent = weapon.Add<Weapon>()
                .Set("_animation", weapon.GetComponent<SkeletonAnimation>())
                .Set("_lockOnObject", lockOn)
                .Set("_line", line)
                .Set("_bullet", bullet)
                .Set("_whalesParent", whalesParent.transform)
                .Set("_lockOnWhaleParent", lockOnParent.transform)
                .Set("_audio", Sound(weapon, "weapon_turn"))
                .Set("_sfxShoot", Build.Clip("weapon_shoot"))
                .Set("_sfxLoad", Sound(Build.Object("SfxLoad", weapon.transform), "weapon_load"));
            var hunting = Build.Object("Hunting", root.transform).Add<Hunting>().Set("_weapon", weaponComponent);

            // The tally: ten slots down the right edge, a pool of falling count images, glows.
            var ui = Build.UI("UIEffect", canvas, 0, 0, Screen.width, Screen.height);
            var targets = new Image[10];
            var countImages = new Image[10];
            for (int i = 0; i < 10; i++)
            {
                // Slots are 55 apart going down from 250, so Slot10 sits at -245. All count images
                // start hidden at the same point.
                targets[i] = Build.Image("Slot" + (i + 1), ui.transform, 590, 250 - i * 55, 50, 50, "slot");
                countImages[i] = Build.Image("Count" + (i + 1), ui.transform, 590, 0, 50, 50, "count");
                countImages[i].gameObject.SetActive(false);
            }
            var glows = new GameObject[2];
            for (int i = 0; i < glows.Length; i++)
            {
                glows[i] = Build.Object("Glow" + (i + 1), ui.transform);
                glows[i].Add<Animation>().clip = new AnimationClip { name = "light" };
                var particle = glows[i].Add<ParticleSystem>();
                // Each glow's particles play once, for one second.
                particle.loop = false;
                particle.duration = 1;
            }
            var effect = ui.Add<UIEffect>()
                .Set("_countAniSpeed", 10f)
                .Set("_targets", targets)
                .Set("_countAniImgs", countImages)
                .Set("_lightEffects", System.Array.ConvertAll(glows, g => g.GetComponent<Animation>()))
                .Set("_particles", System.Array.ConvertAll(glows, g => g.GetComponent<ParticleSystem>()))
                .Set("_audio", Sound(ui, null))
                .Set("_getSound", Build.Clip("count_get"))
                .Set("_numberEffect", Number("NumberEffect", canvas).GetComponent<SkeletonAnimation>());

            var sprites = new Sprite[10];
            // Index i holds the sprite of number i + 1, so number_10 is at index 9.
            for (int i = 0; i < 10; i++) sprites[i] = Build.Sprite("number_" + (i + 1));
            activity.Set("_hunting", hunting)
                .Set("_silhouettes", silhouettes)
                .Set("_whales", whales)
                .Set("_UIEffect", effect)
                .Set("_numberImg", Build.Image("NumberImage", canvas, 500, -300, 100, 100))
                .Set("_numberSprites", sprites)
                .Set("m_objNumber", Number("BigNumber", canvas));
            return root;
        }

        static GameObject Skeleton(string name, Transform parent, float x = 0, float y = 0)
        {
            var go = Build.Object(name, parent, x, y);
            go.Add<SkeletonAnimation>();
            return go;
        }

        /// <summary>A number drawn as a skeleton with a "Text" child, hidden until shown.</summary>
        static GameObject Number(string name, Transform canvas)
        {
            var go = Skeleton(name, canvas);
            Build.Text("Text", go.transform, "", 0, 0, 100, 100);
            go.SetActive(false);
            return go;
        }

        static AudioSource Sound(GameObject go, string clip)
        {
            var source = go.Add<AudioSource>();
            source.playOnAwake = false;
            if (clip != null) source.clip = Build.Clip(clip);
            return source;
        }
    }
}
