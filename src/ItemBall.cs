/*
 * Ball item. When the player touches it while it is idle, it shows the ball pop-up, swaps to the
 * ball sprite and grows to 3x scale. It is then launched away from the player for 2 s, tagged
 * DeadArea and with a tripled collider radius. Afterwards it is restored, dropped from
 * ItemManager's field list and destroyed.
 */
using System.Collections;
using UnityEngine;

public class ItemBall : MonoBehaviour,Items
{
    public SpriteRenderer spriteRenderer;
    public Sprite ballSprite;
    public GameObject outGlow;

    /// <summary>
    /// Saved in Start so BallLifeTime can undo its tripling of the radius.
    /// </summary>
    float originRadius;

    public Rigidbody2D rigidbody2D;
    private bool isMoving;
    private int speed = 10;

    public CircleCollider2D collider;

    void Start()
    {
        originRadius = collider.radius;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // The isMoving check keeps touches during flight from restarting the launch.
        if (other.CompareTag("PlayerWrapper") && !isMoving)
        {
            EffectManager.instance.SetEffectSprites(EffectManager.EffectType.item,ItemManager.ItemType.ball);
            EffectManager.instance.EffectStart();

            if (GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn)
            {
                GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.getBall);
            }

            spriteRenderer.sprite = ballSprite;
            outGlow.SetActive(false);

            // The direction points from the player to the ball and is normalized, so the launch
            // speed equals speed, 10 units per second.
            Vector3 direction = transform.position - PlayerController.instance.transform.position;
            direction = direction.normalized;

            gameObject.transform.localScale = Vector3.one * 3;

            StartCoroutine(BallLifeTime(direction));
        }
    }

    private IEnumerator BallLifeTime(Vector3 direction)
    {
        isMoving = true;

        // The tag stays DeadArea only while the ball flies and is set to Ball before the object is
        // destroyed.
        tag = "DeadArea";

        collider.radius *= 3;

        rigidbody2D.velocity = direction * speed;

        yield return new WaitForSeconds(2f);

        gameObject.transform.localScale = Vector3.one;

        isMoving = false;        
        tag = "Ball";
        collider.radius = originRadius;
        rigidbody2D.velocity = Vector2.zero;
        ItemManager.instance.itemsInField.Remove(gameObject);
        Destroy(gameObject);
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }
}
