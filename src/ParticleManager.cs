/*
 * Spawns particle prefabs for scene objects and UI sprites, and runs looping sparkle effects for
 * character portraits. Every spawn goes through GetParticle, which takes a prefab from
 * particlesPrefabs by the integer value of ParticleType. Some spawned objects are added to
 * _usedPaticles, and StopVisualEffects destroys them. CreateVisualEffects picks one effect per
 * character code and always clears the previous effect first. The looping coroutines share the
 * _needEffect flag and keep spawning only while it is true. Portrait offsets are percentages that
 * PercentToDistance turns into local units.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleManager: MonoBehaviour
{
    /// <summary>
    /// Cached singleton reference. It is filled lazily by the instance getter.
    /// </summary>
    private static ParticleManager _instance;

    /// <summary>
    /// On first access, or after the cached object has been destroyed (Unity treats it as null),
    /// the getter searches the scene again. It returns null if no ParticleManager exists.
    /// </summary>
    public static ParticleManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ParticleManager>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Indexed directly by (int)ParticleType, so the order of entries must follow the enum's order.
    /// </summary>
    [SerializeField]
    private List<GameObject> particlesPrefabs;

    /// <summary>
    /// Each point is a percentage pair, with x relative to width and y relative to height.
    /// MiraParticles turns them into a local-space path through PercentToDistance.
    /// </summary>
    [SerializeField]
    private Vector2[] spiritFirePath;

    /// <summary>
    /// Holds the one coroutine started by CreateVisualEffects, so StopVisualEffects can stop it.
    /// </summary>
    private IEnumerator _effectCoroutine;

    /// <summary>
    /// Loop condition for every repeating effect coroutine. Clearing it ends each loop at its next
    /// wake-up, even if StopCoroutine is not called.
    /// </summary>
    private bool _needEffect;
    /// <summary>
    /// The current move marker. It holds a value only until Destroy removes the object, after which
    /// Unity's null check lets a new marker be created.
    /// </summary>
    private GameObject marker;
    /// <summary>
    /// Objects destroyed by StopVisualEffects. Shine objects spawned inside the loops and the
    /// construct particle are not added here.
    /// </summary>
    private readonly List<GameObject> _usedPaticles = new List<GameObject>();

    /// <summary>
    /// The particle becomes a sibling of particleParent because it is parented to
    /// particleParent.parent. It returns null only when IsParticleLoaded fails.
    /// </summary>
    public GameObject GenerateParticle(ParticleType type, Transform particleParent, Vector3 offset = default(Vector3), int sortDifference = 5, Vector3 rotate = default(Vector3))
    {
        if (IsParticleLoaded(type))
        {
            var particle = Instantiate(GetParticle(type));
            particle.transform.localEulerAngles = rotate;
            particle.transform.parent = particleParent.parent;
            particle.transform.localPosition = offset;

            // Every child ParticleSystem is gathered so each renderer in a nested prefab gets
            // sorted.
            var pS = particle.GetComponentsInChildren<ParticleSystem>();

            var particleSprite = particleParent.GetComponent<SpriteRenderer>();
            // With a SpriteRenderer, particles follow the sprite's layer and draw sortDifference
            // orders above it. For example, sprite order 10 with the default 5 gives 15.
            if (particleSprite != null)
            {
                var particleSortingName = particleSprite.sortingLayerName;
                var particleSortingOrder = particleSprite.sortingOrder;

                foreach (var p in pS)
                {
                    var particleRenderer = p.GetComponent<Renderer>();

                    // Renderers tagged "Cloud" keep the layer set in their prefab, but their order
                    // still changes.
                    if (particleRenderer.gameObject.tag != "Cloud")
                    {
                        particleRenderer.sortingLayerName = particleSortingName;
                    }

                    particleRenderer.sortingOrder = particleSortingOrder + sortDifference;
                }

                _usedPaticles.Add(particle);
            }
            else
            {
                // Without a SpriteRenderer, the world position is copied from particleParent,
                // which overrides the offset set earlier. The order becomes a fixed base of 500
                // plus sortDifference, so the default gives 505.
                particle.transform.position = particleParent.position;

                foreach (var p in pS)
                {
                    var particleRenderer = p.GetComponent<Renderer>();

                    particleRenderer.sortingOrder = 500 + sortDifference;
                }

                _usedPaticles.Add(particle);
            }

            return particle;
        }

        return null;
    }

    public void GenerateMoveMarker(Transform parent, Vector3 position)
    {
        // Only one marker can exist at a time. Calls made while it is alive are ignored.
        if (marker != null)
        {
            return;
        }
        marker = Instantiate(PrefabsManager.instance.moveMarker);
        marker.transform.parent = parent;
        marker.transform.localPosition = position;
        marker.transform.localEulerAngles = new Vector3(0, 0, 0);
        // The 0.6 s lifetime is what allows another marker afterward.
        Destroy(marker, 0.6f);
    }

    /// <summary>
    /// Places a single star burst with a fixed pose and a 1.42x scale beside particleParent. It
    /// reads the SpriteRenderer on particleParent without checking it, so that component must be
    /// present. The object is not tracked, so StopVisualEffects leaves it alone.
    /// </summary>
    public void GenerateConstructParticle(Transform particleParent)
    {
        if (IsParticleLoaded(ParticleType.Stars))
        {
            var particle = Instantiate(GetParticle(ParticleType.Stars), Vector3.zero, Quaternion.identity);
            particle.transform.parent = particleParent.parent;
            particle.transform.localPosition = new Vector3(0, -0.78f, 0);
            particle.transform.localEulerAngles = new Vector3(-60, 180, 180);
            particle.transform.localScale *= 1.42f;

            // Only the root ParticleSystem is re-sorted here, at 5 orders above the sprite.
            var pS = particle.GetComponent<ParticleSystem>();

            var particleSortingName = particleParent.GetComponent<SpriteRenderer>().sortingLayerName;
            var particleSortingOrder = particleParent.GetComponent<SpriteRenderer>().sortingOrder;

            var particleRenderer = pS.GetComponent<Renderer>();
            particleRenderer.sortingLayerName = particleSortingName;
            particleRenderer.sortingOrder = particleSortingOrder + 5;
        }
    }

    /// <summary>
    /// Parents the particle directly under the UI sprite and sets only the root renderer's sorting
    /// layer. The object is tracked for later cleanup.
    /// </summary>
    public void GenerateParticleForSprite(ParticleType type, UIBasicSprite parentSprite, Vector3 offset = default(Vector3), string sortingLayerName = "OverUILayer")
    {
        if (IsParticleLoaded(type))
        {
            var particle = Instantiate(GetParticle(type), Vector3.zero, Quaternion.identity);
            // Passing false keeps the prefab's local values instead of preserving its world
            // position, so offset is measured in the sprite's local space.
            particle.transform.SetParent(parentSprite.transform, false);
            particle.transform.localPosition = offset;
            particle.GetComponent<Renderer>().sortingLayerName = sortingLayerName;
            _usedPaticles.Add(particle);
        }
    }

    public void CreateVisualEffects(int character, UI2DSprite parentSprite, bool fullSize = true)
    {
        // Stopping first clears _needEffect. That is why the flag is set back to true only after
        // this call, or the new loop would exit at once.
        StopVisualEffects();
        _needEffect = true;

        // Codes 2 and 7 both place the one-shot smoke. The other listed codes start a repeating
        // coroutine, and any unlisted code only clears the old effect.
        switch (character)
        {
            case 1:
                _effectCoroutine = KeeperParticles(parentSprite, fullSize);
                StartCoroutine(_effectCoroutine);
                break;
            case 2:
                ProfessorParticles(parentSprite);
                break;
            case 3:
                _effectCoroutine = JaneParticles(parentSprite);
                StartCoroutine(_effectCoroutine);
                break;
            case 4:
                _effectCoroutine = MartinParticles(parentSprite, fullSize);
                StartCoroutine(_effectCoroutine);
                break;
            case 5:
                _effectCoroutine = MiraParticles(parentSprite, fullSize);
                StartCoroutine(_effectCoroutine);
                break;
            case 7:
                ProfessorParticles(parentSprite);
                break;
            case 0:
                _effectCoroutine = OtterParticles(parentSprite, fullSize);
                StartCoroutine(_effectCoroutine);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Destroys every tracked object, ends the loops through _needEffect, and stops the stored
    /// coroutine. Shines that the loops already spawned stay under their sprite.
    /// </summary>
    public void StopVisualEffects()
    {
        if (_usedPaticles.Count > 0)
        {
            foreach (var item in _usedPaticles)
            {
                Destroy(item);
            }
            _usedPaticles.Clear();
        }

        _needEffect = false;
        if (_effectCoroutine != null)
        {
            StopCoroutine(_effectCoroutine);
        }
    }

    /// <summary>
    /// Each pass spawns one randomly chosen star at that star's fixed offset, then waits 1.5 to 2.5
    /// s.
    /// </summary>
    private IEnumerator KeeperParticles(UI2DSprite parentSprite, bool fullSize)
    {
        var particles = new List<ParticleType>
        {
            ParticleType.StarYellow,
            ParticleType.StarWhite,
            ParticleType.StarBlue
        };

        // Size is read once, so resizing the sprite later does not move the spawn points.
        var width = parentSprite.width;
        var height = parentSprite.height;

        while (_needEffect)
        {
            // Integer Random.Range excludes its upper bound, so the index is 0, 1 or 2.
            var type = particles[Random.Range(0, particles.Count)];

            var shine = Instantiate(GetParticle(type), Vector3.zero, Quaternion.identity);
            shine.transform.parent = parentSprite.transform;

            switch (type)
            {
                case ParticleType.StarYellow:
                    shine.transform.localPosition = new Vector2(PercentToDistance(width, 16.1f), PercentToDistance(height, 24.1f));
                    break;
                case ParticleType.StarWhite:
                    // Only the white star's spot depends on fullSize.
                    if (fullSize)
                    {
                        shine.transform.localPosition = new Vector2(PercentToDistance(width, 3.9f), PercentToDistance(height, -6.9f));
                    }
                    else
                    {
                        shine.transform.localPosition = new Vector2(PercentToDistance(width, 15.4f), PercentToDistance(height, 47.8f));
                    }
                    break;
                case ParticleType.StarBlue:
                    shine.transform.localPosition = new Vector2(PercentToDistance(width, 6.6f), PercentToDistance(height, 38f));
                    break;
                default:
                    break;
            }

            shine.GetComponent<Renderer>().sortingLayerName = "OverUILayer";

            yield return new WaitForSeconds(Random.Range(1.5f, 2.5f));
        }
    }

    /// <summary>
    /// Spawns one smoke puff at a fixed corner offset. It is tracked, so StopVisualEffects removes
    /// it.
    /// </summary>
    private void ProfessorParticles(UI2DSprite parentSprite)
    {
        var width = parentSprite.width;
        var height = parentSprite.height;

        var type = ParticleType.ProfessorSmoke;

        var particle = Instantiate(GetParticle(type), Vector3.zero, Quaternion.identity);
        particle.transform.SetParent(parentSprite.transform, false);

        particle.transform.localPosition = new Vector2(PercentToDistance(width, -47.8f), PercentToDistance(height, 68.7f));

        particle.GetComponent<Renderer>().sortingLayerName = "OverUILayer";
        _usedPaticles.Add(particle);
    }

    /// <summary>
    /// Uses the same star-cycling pattern as KeeperParticles, with its own fixed offsets and no
    /// fullSize variants.
    /// </summary>
    public IEnumerator JaneParticles(UI2DSprite parentSprite)
    {
        var particles = new List<ParticleType>
        {
            ParticleType.StarYellow,
            ParticleType.StarWhite,
            ParticleType.StarBlue
        };

        var width = parentSprite.width;
        var height = parentSprite.height;

        while (_needEffect)
        {
            var type = particles[Random.Range(0, particles.Count)];

            var shine = Instantiate(GetParticle(type), Vector3.zero, Quaternion.identity);
            shine.transform.parent = parentSprite.transform;

            switch (type)
            {
                case ParticleType.StarYellow:
                    shine.transform.localPosition = new Vector2(PercentToDistance(width, 23.9f), PercentToDistance(height, 29.9f));
                    break;
                case ParticleType.StarWhite:
                    shine.transform.localPosition = new Vector2(PercentToDistance(width, 82.5f), PercentToDistance(height, 69.9f));
                    break;
                case ParticleType.StarBlue:
                    shine.transform.localPosition = new Vector2(PercentToDistance(width, -5.6f), PercentToDistance(height, 93.3f));
                    break;
                default:
                    break;
            }

            shine.GetComponent<Renderer>().sortingLayerName = "OverUILayer";

            yield return new WaitForSeconds(Random.Range(1.5f, 2.5f));
        }
    }

    /// <summary>
    /// Uses the same star-cycling pattern, with fullSize changing the yellow and blue spots.
    /// </summary>
    public IEnumerator MartinParticles(UI2DSprite parentSprite, bool fullSize)
    {
        var particles = new List<ParticleType>
        {
            ParticleType.StarYellow,
            ParticleType.StarWhite,
            ParticleType.StarBlue
        };

        var width = parentSprite.width;
        var height = parentSprite.height;

        while (_needEffect)
        {
            var type = particles[Random.Range(0, particles.Count)];

            var shine = Instantiate(GetParticle(type), Vector3.zero, Quaternion.identity);
            shine.transform.parent = parentSprite.transform;

            switch (type)
            {
                case ParticleType.StarYellow:
                    if (fullSize)
                    {
                        shine.transform.localPosition = new Vector2(PercentToDistance(width, 28.3f), PercentToDistance(height, -14.5f));
                    }
                    else
                    {
                        shine.transform.localPosition = new Vector2(PercentToDistance(width, 0.9f), PercentToDistance(height, 25f));
                    }
                    break;
                case ParticleType.StarWhite:
                    shine.transform.localPosition = new Vector2(PercentToDistance(width, 52.2f), PercentToDistance(height, 72.7f));
                    break;
                case ParticleType.StarBlue:
                    if (fullSize)
                    {
                        shine.transform.localPosition = new Vector2(PercentToDistance(width, -14.2f), PercentToDistance(height, 14.4f));
                    }
                    else
                    {
                        shine.transform.localPosition = new Vector2(PercentToDistance(width, -35.4f), PercentToDistance(height, 49.1f));
                    }
                    break;
                default:
                    break;
            }

            shine.GetComponent<Renderer>().sortingLayerName = "OverUILayer";

            yield return new WaitForSeconds(Random.Range(1.5f, 2.5f));
        }
    }

    /// <summary>
    /// The list holds only StarWhite, so only the white case is ever chosen. This loop also waits
    /// longer, 3 to 4 s.
    /// </summary>
    public IEnumerator OtterParticles(UI2DSprite parentSprite, bool fullSize)
    {
        var particles = new List<ParticleType>
        {
            ParticleType.StarWhite,
        };

        var width = parentSprite.width;
        var height = parentSprite.height;

        while (_needEffect)
        {
            var type = particles[Random.Range(0, particles.Count)];

            var shine = Instantiate(GetParticle(type), Vector3.zero, Quaternion.identity);
            shine.transform.parent = parentSprite.transform;

            switch (type)
            {
                case ParticleType.StarYellow:
                    if (fullSize)
                    {
                        shine.transform.localPosition = new Vector2(PercentToDistance(width, 28.3f), PercentToDistance(height, -14.5f));
                    }
                    else
                    {
                        shine.transform.localPosition = new Vector2(PercentToDistance(width, 0.9f), PercentToDistance(height, 25f));
                    }
                    break;
                case ParticleType.StarWhite:
                    shine.transform.localPosition = new Vector2(PercentToDistance(width, 4.916f), PercentToDistance(height, 75.75f));
                    break;
                case ParticleType.StarBlue:
                    if (fullSize)
                    {
                        shine.transform.localPosition = new Vector2(PercentToDistance(width, -14.2f), PercentToDistance(height, 14.4f));
                    }
                    else
                    {
                        shine.transform.localPosition = new Vector2(PercentToDistance(width, -35.4f), PercentToDistance(height, 49.1f));
                    }
                    break;
                default:
                    break;
            }

            shine.GetComponent<Renderer>().sortingLayerName = "OverUILayer";

            yield return new WaitForSeconds(Random.Range(3.0f, 4.0f));
        }
    }

    /// <summary>
    /// For fullSize portraits it first sets up tracked, persistent objects, then repeats a blue
    /// star at one spot every 1.5 to 4.5 s.
    /// </summary>
    IEnumerator MiraParticles(UI2DSprite parentSprite, bool fullSize)
    {
        var width = (float)parentSprite.width;
        var height = parentSprite.height;

        if (fullSize)
        {
            var path = new List<Vector3>();

            foreach (var position in spiritFirePath)
            {
                // Each Vector2 widens to a Vector3 with z = 0.
                path.Add(new Vector2(PercentToDistance(width, position.x), PercentToDistance(height, position.y)));
            }

            var spiritFire = Instantiate(GetParticle(ParticleType.SpiritFire), Vector3.zero, Quaternion.identity);
            spiritFire.GetComponent<Renderer>().sortingLayerName = "OverUILayer";

            spiritFire.transform.SetParent(parentSprite.transform, false);
            _usedPaticles.Add(spiritFire);

            // The path is in the sprite's local space and loops. "movetopath" false lets the
            // object start on the path instead of first travelling to it.
            iTween.MoveTo(spiritFire, iTween.Hash(
               "islocal", true,
               "looptype", iTween.LoopType.loop,
               "path", path.ToArray(),
               "easetype", iTween.EaseType.linear,
               "movetopath", false,
               "time", 6));

            var spiritFire2 = Instantiate(GetParticle(ParticleType.SpiritFire), Vector3.zero, Quaternion.identity);
            spiritFire2.GetComponent<Renderer>().sortingLayerName = "OverUILayer";

            spiritFire2.transform.SetParent(parentSprite.transform, false);
            _usedPaticles.Add(spiritFire2);

            // The run time of 8 s against 6 s for the first flame means the two flames drift apart
            // along the same path.
            iTween.MoveTo(spiritFire2, iTween.Hash(
            "islocal", true,
            "looptype", iTween.LoopType.loop,
            "path", path.ToArray(),
            "easetype", iTween.EaseType.linear,
            "movetopath", false,
            "time", 8));

            var spiritLight = Instantiate(GetParticle(ParticleType.BlueLights), Vector3.zero, Quaternion.identity);
            spiritLight.transform.SetParent(parentSprite.transform, false);
            spiritLight.transform.localPosition = new Vector2(PercentToDistance(width, 4.7f), PercentToDistance(height, -51.0f));
            _usedPaticles.Add(spiritLight);
            spiritLight.GetComponent<Renderer>().sortingLayerName = "OverUILayer";
        }

        while (_needEffect)
        {
            var shine = Instantiate(GetParticle(ParticleType.StarBlue), Vector3.zero, Quaternion.identity);
            shine.transform.parent = parentSprite.transform;

            shine.transform.localPosition = new Vector2(PercentToDistance(width, -7.6f), PercentToDistance(height, 59f));
            shine.GetComponent<Renderer>().sortingLayerName = "OverUILayer";

            yield return new WaitForSeconds(Random.Range(1.5f, 4.5f));
        }
    }

    /// <summary>
    /// 100 percent equals half of distance. For example, width 400 with 16.1 gives 400 / 2 / 100 *
    /// 16.1 = 32.2, and negative percentages give negative offsets.
    /// </summary>
    float PercentToDistance(float distance, float percent)
    {
        var result = (distance / 2f / 100f) * percent;
        return result;
    }

    /// <summary>
    /// An index outside the list throws, and the catch logs an error and falls back to the first
    /// prefab.
    /// </summary>
    public GameObject GetParticle(ParticleType type)
    {
        try
        {
            var particle = particlesPrefabs[(int)type];
            return particlesPrefabs[(int)type];
        }
        catch
        {
            CustomLogger.DebugLogger.Error(this, "Партикл не был добавен. Функция вернет пустой партикл (без анимации).", CustomLogger.LogColor.violet);
            return particlesPrefabs[0];
        }
    }

    /// <summary>
    /// Because of that fallback, this is false only when the selected entry (or the fallback entry)
    /// is null.
    /// </summary>
    bool IsParticleLoaded(ParticleType type)
    {
        return GetParticle(type) != null;
    }

    [ContextMenu("Update Particles")]
    public void LoadParticles()
    {
    }
}
