/*
 * Base for objects that move at a constant speed. The object keeps its own x and y and writes them
 * back to the transform on each Move. Position must be set through setPosition so that the stored
 * coordinates and the transform stay in step.
 */
using UnityEngine;

public abstract class MGGalaxyMovingObject : MonoBehaviour {
    [SerializeField] Sprite[] sprites;
    [SerializeField] protected Vector2 speed;
    private float newX;
    private float newY;

    public virtual void Move() {
        // The speed is subtracted, so positive values move the object left and down: a speed of
        // (3, 0) over 0.5 seconds moves it 1.5 units left.
        newX -= speed.x * Time.deltaTime;
        newY -= speed.y * Time.deltaTime;
        transform.position = new Vector2(newX, newY);
    }

    public void Deactivate() {
        // Objects are deactivated only after they have moved past x = -15.
        if (transform.position.x < -15f) {
            gameObject.SetActive(false);
        }
    }

    public virtual void Initialize(Vector3 newPosition, Vector2 newSpeed) {
        setPosition(newPosition);
        setSpeed(newSpeed);
    }
    protected void setSprite(Sprite newSprite) {
        GetComponent<SpriteRenderer>().sprite = newSprite;
    }
    public void setSprite() {
        // The integer Random.Range excludes sprites.Length, so every index it returns is valid.
        setSprite(sprites[UnityEngine.Random.Range(0, sprites.Length)]);
    }
    public void setPosition(Vector3 newPosition) {
        this.transform.position = newPosition;
        // Move continues from these stored values, so a transform moved directly would jump back
        // on the next Move.
        newX = newPosition.x;
        newY = newPosition.y;
    }
    public void setSpeed(Vector2 newSpeed) {
        speed = newSpeed;
    }
    public void setScale(float scale) {
        this.transform.localScale = new Vector3(scale, scale, scale);
    }

    public void setFlip(int flip) {
        // Only a negative value flips the sprite; zero or positive shows it unflipped.
        GetComponent<SpriteRenderer>().flipX = flip < 0;
    }
}
