/*
 * Player ship: it pushes with a force while the up arrow or any touch is held, and its speed is
 * capped. Trigger contacts are passed by tag to the data manager and the touched object is
 * deactivated. Static events from the data manager lower or restore the speed cap for the
 * frozen-star effect and switch the collider and enter/exit animations at game start and end.
 */
using UnityEngine;

public class MGGalaxyPlayer : MonoBehaviour {
    [SerializeField] Rigidbody2D _rigidbody;
    [SerializeField] Vector2 force;
    [SerializeField] ParticleSystem buttFire;
    [SerializeField] float maxSpeed;
    [SerializeField] Animator PlayerAnimator;

    MGGalaxyDataManager dataManager;
    [SerializeField] Vector2 defaultForce = new Vector2(0, 25);
    [SerializeField] float defaultSpeed = 10;
    [SerializeField] float reduceSpeedCoeff = 0.3f;

    void Start() {
        // Going through instance also caches the booster manager that the hit checks read.
        dataManager = MGGalaxyDataManager.instance;
        maxSpeed = defaultSpeed;

        MGGalaxyDataManager.OnEnableEffect += OnEnableEffect;
        MGGalaxyDataManager.OnDisableEffect += OnDisableEffect;

        MGGalaxyDataManager.OnGameStart += OnStartGame;
        MGGalaxyDataManager.OnGameEnd += OnEndGame;
    }

    void FixedUpdate() {
        var main = buttFire.main;

        // Any touch anywhere on screen counts as thrust; the flame particles live longer while
        // thrusting.
        if (Input.GetKey(KeyCode.UpArrow) || Input.touchCount > 0) {
            _rigidbody.AddForce(force);
            main.startLifetime = new ParticleSystem.MinMaxCurve(0.1f, 0.2f);
        } else {
            main.startLifetime = new ParticleSystem.MinMaxCurve(0.05f, 0.05f);
        }

        // The squared magnitude only decides when the clamp is called; ClampMagnitude limits the
        // length to maxSpeed, so maxSpeed is the cap that takes effect.
        if (_rigidbody.velocity.sqrMagnitude > maxSpeed) {
            _rigidbody.velocity = Vector2.ClampMagnitude(_rigidbody.velocity, maxSpeed);
        }

    }

    private void OnDestroy() {
        MGGalaxyDataManager.OnEnableEffect -= OnEnableEffect;
        MGGalaxyDataManager.OnDisableEffect -= OnDisableEffect;
        MGGalaxyDataManager.OnGameStart -= OnStartGame;
        MGGalaxyDataManager.OnGameEnd -= OnEndGame;
        // OnTimeUp is added in OnStartGame and removed here too, for a player destroyed during a
        // game.
        MGGalaxyDataManager.OnTimeUp -= OnEndGame;
    }

    void OnTriggerEnter2D(Collider2D col) {
        switch (col.tag) {
            case "Comet":
                dataManager.CometHit();
                // The old sparkles are detached, stopped and destroyed after 0.45 s so they can
                // fade where they are, and a fresh copy named "sparkles" is left under the comet
                // so a later Find on that comet object still succeeds.
                ParticleSystem collisionParticle = col.transform.Find("sparkles").GetComponent<ParticleSystem>();
                ParticleSystem instantiatedCollisionParticle = Instantiate(collisionParticle, col.transform) as ParticleSystem;
                collisionParticle.Stop();
                collisionParticle.transform.parent = null;
                instantiatedCollisionParticle.name = "sparkles";
                Destroy(collisionParticle.gameObject, 0.45f);
                break;
            case "Asteroid":
                dataManager.AsteroidHit();
                break;
            case "Star":
                dataManager.StarCollected();
                break;
            case "ClockBuster":
                dataManager.ClockBusterCollected();
                break;
            case "FrozenStar":
                dataManager.FrozenStarCollected();
                break;
            case "SunBuster":
                dataManager.SunBusterCollected();
                break;
        }
        // Every trigger contact deactivates the other object, including tags not listed above.
        if (col.gameObject != null) {
            col.gameObject.SetActive(false);
        }
    }

    void OnEnableEffect(MGGalaxyDataManager.Effect effect) {
        if (effect == MGGalaxyDataManager.Effect.EFrozenStar) {
            // Frozen star lowers the cap to defaultSpeed times reduceSpeedCoeff, for example 10 ×
            // 0.3 = 3.
            maxSpeed = defaultSpeed * reduceSpeedCoeff;
        }
    }

    void OnDisableEffect(MGGalaxyDataManager.Effect effect) {
        if (effect == MGGalaxyDataManager.Effect.EFrozenStar) {
            maxSpeed = defaultSpeed;
        }
    }

    void OnStartGame() {
        gameObject.GetComponent<BoxCollider2D>().enabled = true;
        PlayerAnimator.SetTrigger("PlayerEnter");
        // Added once per game and removed in OnEndGame, so repeated games do not stack handlers.
        MGGalaxyDataManager.OnTimeUp += OnEndGame;
    }

    public void DisableAnimator() {
        PlayerAnimator.enabled = false;
    }

    void OnEndGame() {
        // With the collider off there are no collisions between games; the animator is turned back
        // on because DisableAnimator may have switched it off, and the PlayerOut trigger needs it.
        gameObject.GetComponent<BoxCollider2D>().enabled = false;
        PlayerAnimator.enabled = true;
        MGGalaxyDataManager.OnTimeUp -= OnEndGame;
        PlayerAnimator.SetTrigger("PlayerOut");
    }
}
