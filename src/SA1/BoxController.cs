/*
 * Box block that reacts to player hits. Start picks the sprite and visibility from type. A hit
 * from below goes through HitByPlayer to HitFromBottom, which turns Normal, Bricked or Invisibox
 * boxes into Empty and calls ActivatePayload. ActivatePayload either enables a preset object or
 * spawns a prefab from Resources. Deserialize fills position, type, payload and trigger ids from a
 * nested list, and ArmTriggers registers the box with matching TriggerControllers. Explode runs
 * once, reached from HitByPlayer on breakable empty boxes or from Break, and replaces the box with
 * four brick parts. Spawned enemies and items receive the box so they can measure its collider
 * while rising out of it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SA1 {
  public class BoxController : MonoBehaviour, IDeserializable, ICanArmTriggers, IBreakable {
    public BoxType          type;
    public BoxPayload       payloadType;
    /// <summary>
    /// When set, ActivatePayload only enables this object and ignores payloadType.
    /// </summary>
    public GameObject       payload;
    public string           trigger1;
    public string           trigger2;
    public bool             breakable;

    public Sprite normalSprite;
    public Sprite emptySprite;
    public Sprite brickedSprite;

    /// <summary>
    /// Guards Explode, since Destroy only takes effect at the end of the frame and a second call in
    /// the same frame would spawn another set of brick parts.
    /// </summary>
    private bool exploded = false;
    /// <summary>
    /// Found once in Start; the CantTouch case reads its position and collider.
    /// </summary>
    private Player player;

    void Start() {
      SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
      // An Invisibox starts with its renderer off; HitFromBottom turns it back on.
      if (type == BoxType.Invisibox) {
        spriteRenderer.enabled = false;
      }
      if (type == BoxType.Empty) {
        spriteRenderer.sprite = emptySprite;
      } else if (type == BoxType.Bricked) {
        spriteRenderer.sprite = brickedSprite;
      }

      player = Object.FindObjectOfType<Player>();
    }

    public void HitByPlayer(RaycastHit2D hit) {
      // A negative normal y is treated as a hit from below. A positive y means contact on top,
      // which only breaks a box flagged breakable that has already been emptied.
      if (hit.normal.y < 0) {
        this.HitFromBottom();
      } else if (hit.normal.y > 0) {
        if (this.breakable && this.type == BoxType.Empty) {
          this.Explode();
        }
      }
    }

    public void HitFromBottom() {
      // Normal, Bricked and Invisibox become Empty, which has no case here, so their payload fires
      // once. CantTouch never changes type and reacts to every hit.
      switch (type) {
      case BoxType.Normal:
      case BoxType.Bricked:
        type = BoxType.Empty;
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        spriteRenderer.sprite = emptySprite;
        this.ActivatePayload();
        break;
      case BoxType.CantTouch:
        // CantTouch moves the box to the top of the player's collider plus 0.3, keeping its x and
        // z. For example, player y 1 with collider height 1 gives 1 + 0.5 + 0.3 = 1.8.
        Vector3 playerPos = player.transform.position;
        float playerTopY = playerPos.y + player.GetComponent<BoxCollider2D>().size.y / 2 + 0.3f;
        playerPos.y = Mathf.Max(this.transform.position.y, playerTopY);
        this.transform.position = new Vector3(this.transform.position.x, playerTopY, this.transform.position.z);
        break;
      case BoxType.Invisibox:
        SpriteRenderer sprite = GetComponent<SpriteRenderer>();
        sprite.sprite = emptySprite;
        sprite.enabled = true;
        // Deserialize lowers Invisibox alpha to 0.3, so full alpha is restored once revealed.
        Color color = sprite.color;
        color.a = 1f;
        sprite.color = color;
        type = BoxType.Empty;
        this.ActivatePayload();
        break;
      }
    }

    public void ArmTriggers() {
      // An empty trigger1 skips the scene-wide search.
      if (trigger1.Length > 0) {
        // Only trigger1 is matched; every TriggerController whose idString equals it gets this box
        // in its entities list.
        TriggerController[] triggers = (TriggerController[])GameObject.FindObjectsOfType(typeof(TriggerController));
        foreach (TriggerController trigger in triggers) {
          if (trigger.idString == trigger1) {
            trigger.entities.Add(gameObject);
          }
        }
      }
    }

    void ActivatePayload() {
      if (payload != null) {
        payload.SetActive(true);
        return;
      }

      // Spawns appear at the transform position offset by half the collider's width and height,
      // e.g. (+0.5, +0.5) for a 1x1 box. ShellGoomba is placed 0.3 higher, and Grabby is nudged by
      // -0.02 and -0.1.
      switch (payloadType) {
      case BoxPayload.Coin:
        Vector2 size = GetComponent<BoxCollider2D>().size;
        Instantiate(Resources.Load("Prefabs/Coin", typeof(GameObject)), transform.position + new Vector3(size.x / 2, size.y / 2, 0), Quaternion.identity);
        break;
      // One coin appears immediately, plus ten from SpawnCoins, eleven in all.
      case BoxPayload.CoinMany:
        Vector2 size2 = GetComponent<BoxCollider2D>().size;
        Instantiate(Resources.Load("Prefabs/Coin", typeof(GameObject)), transform.position + new Vector3(size2.x / 2, size2.y / 2, 0), Quaternion.identity);
        StartCoroutine("SpawnCoins");
        break;
      case BoxPayload.RoundGoomba:
        Vector2 size3 = GetComponent<BoxCollider2D>().size;
        var enemy = Instantiate(Resources.Load("Prefabs/SA_1/RoundGoomba", typeof(GameObject)), transform.position + new Vector3(size3.x / 2, size3.y / 2, 0), Quaternion.identity) as GameObject;
        // The spawned enemy loses its ActivateAfterDelay component and is handed this box through
        // SpawnOutOfBox, whose collider height sets how far it rises.
        Destroy(enemy.GetComponent<ActivateAfterDelay>());
        enemy.GetComponent<RoundGoombaController>().SpawnOutOfBox(this);
        break;
      case BoxPayload.ShellGoomba:
        Vector2 size4 = GetComponent<BoxCollider2D>().size;
        var enemy2 = Instantiate(Resources.Load("Prefabs/ShellGoomba", typeof(GameObject)), transform.position + new Vector3(size4.x / 2, size4.y / 2 + 0.3f, 0), Quaternion.identity) as GameObject;
        Destroy(enemy2.GetComponent<ActivateAfterDelay>());
        enemy2.GetComponent<ShellGoombaController>().SpawnOutOfBox(this);
        break;
      case BoxPayload.SpikeGoomba:
        Vector2 size5 = GetComponent<BoxCollider2D>().size;
        var enemy3 = Instantiate(Resources.Load("Prefabs/SpikeGoomba", typeof(GameObject)), transform.position + new Vector3(size5.x / 2, size5.y / 2, 0), Quaternion.identity) as GameObject;
        Destroy(enemy3.GetComponent<ActivateAfterDelay>());
        enemy3.GetComponent<SpikeGoombaController>().SpawnOutOfBox(this);
        break;
      // Goombas and PurpleMushroom start coroutines that keep spawning every 0.6 s.
      case BoxPayload.Goombas:
        StartCoroutine("SpawnGoombas");
        break;
      case BoxPayload.RedMushroom:
        Vector2 size6 = GetComponent<BoxCollider2D>().size;
        var enemy4 = Instantiate(Resources.Load("Prefabs/SA_1/RedMushroom", typeof(GameObject)), transform.position + new Vector3(size6.x / 2, size6.y / 2, 0), Quaternion.identity) as GameObject;
        enemy4.GetComponent<RedMushroomController>().SpawnOutOfBox(this);
        break;
      case BoxPayload.Starman:
        Vector2 size7 = GetComponent<BoxCollider2D>().size;
        var enemy5 = Instantiate(Resources.Load("Prefabs/SA_1/Starman", typeof(GameObject)), transform.position + new Vector3(size7.x / 2, size7.y / 2, 0), Quaternion.identity) as GameObject;
        enemy5.GetComponent<StarController>().SpawnOutOfBox(this);
        break;
      case BoxPayload.FireFlower:
        Vector2 size8 = GetComponent<BoxCollider2D>().size;
        var enemy6 = Instantiate(Resources.Load("Prefabs/FireFlower", typeof(GameObject)), transform.position + new Vector3(size8.x / 2, size8.y / 2, 0), Quaternion.identity) as GameObject;
        enemy6.GetComponent<FireFlowerController>().SpawnOutOfBox(this);
        break;
      case BoxPayload.PurpleMushroom:
        StartCoroutine("SpawnPurpleMushrooms");
        break;
      case BoxPayload.OnePurpleMushroom:
        Vector2 size9 = GetComponent<BoxCollider2D>().size;
        var enemy7 = Instantiate(Resources.Load("Prefabs/SA_1/PurpleMushroom", typeof(GameObject)), transform.position + new Vector3(size9.x / 2, size9.y / 2, 0), Quaternion.identity) as GameObject;
        enemy7.GetComponent<PurpleMushroomController>().SpawnOutOfBox(this);
        Destroy(enemy7.GetComponent<ActivateAfterDelay>());
        break;
      case BoxPayload.Grabby:
        Vector2 size10 = GetComponent<BoxCollider2D>().size;
        var enemy8 = Instantiate(Resources.Load("Prefabs/Grabby", typeof(GameObject)), transform.position + new Vector3(size10.x / 2 - 0.02f, size10.y / 2 - 0.1f, 0), Quaternion.identity) as GameObject;
        enemy8.GetComponent<Grabby>().SpawnOutOfBox(this);
        break;
      }
    }

    IEnumerator SpawnCoins() {
      int coins = 10;
      Vector2 size = GetComponent<BoxCollider2D>().size;
      Debug.Log("exec");
      while (coins > 0) {
        coins--;
        var temp = Instantiate(Resources.Load("Prefabs/Coin", typeof(GameObject)), transform.position + new Vector3(size.x / 2, size.y / 2, 0), Quaternion.identity) as GameObject;
        SpriteRenderer sprite = temp.transform.GetChild(0).GetComponent<SpriteRenderer>();
        // After the decrement, coins runs from 9 down to 0, so sortingOrder goes 0, 1 … 9 and each
        // later coin draws above the earlier ones. One coin appears every 0.1 s, about a second in
        // total.
        sprite.sortingOrder = 10 - coins - 1;
        yield return new WaitForSeconds(0.1f);
      }
    }

    IEnumerator SpawnPurpleMushrooms() {
      Vector2 size = GetComponent<BoxCollider2D>().size;
      // Loops without an exit; spawning stops only when the coroutine does, for example when this
      // object is destroyed or deactivated.
      while (true) {
        var enemy = Instantiate(Resources.Load("Prefabs/SA_1/PurpleMushroom", typeof(GameObject)), transform.position + new Vector3(size.x / 2, size.y / 2, 0), Quaternion.identity) as GameObject;
        enemy.GetComponent<PurpleMushroomController>().SpawnOutOfBox(this);
        Destroy(enemy.GetComponent<ActivateAfterDelay>());
        yield return new WaitForSeconds(0.6f);
      }
    }

    IEnumerator SpawnGoombas() {
      Vector2 size = GetComponent<BoxCollider2D>().size;
      while (true) {
        var enemy = Instantiate(Resources.Load("Prefabs/SA_1/RoundGoomba", typeof(GameObject)), transform.position + new Vector3(size.x / 2, size.y / 2, 0), Quaternion.identity) as GameObject;
        enemy.GetComponent<RoundGoombaController>().SpawnOutOfBox(this);
        Destroy(enemy.GetComponent<ActivateAfterDelay>());
        yield return new WaitForSeconds(0.6f);
      }
    }

    /// <summary>
    /// Expects index 2 to be a location list with x and y at positions 1 and 2, and index 3 the
    /// type. Optional indices 4, 5 and 6 hold payload, trigger1 and trigger2, each value at
    /// position 1 of its own list. Shorter data keeps the inspector values.
    /// </summary>
    public void Deserialize(List<object> serializedData) {
      var location = (List<object>)serializedData[2];
      var x = System.Convert.ToInt32(location[1]);
      var y = System.Convert.ToInt32(location[2]);
      // Stored integers are divided by 50, so location (100, 250) places the box at (2, 5, 0).
      this.transform.position = new Vector3((float)x/50, (float)y/50, 0);

      var typeData = (List<object>)serializedData[3];
      this.type = (BoxType)System.Convert.ToInt32(typeData[1]);

      if (serializedData.Count > 4) {
        var payloadData = (List<object>)serializedData[4];
        this.payloadType = (BoxPayload)System.Convert.ToInt32(payloadData[1]);
      }

      if (serializedData.Count > 5) {
        var trigger1Data = (List<object>)serializedData[5];
        this.trigger1 = System.Convert.ToString(trigger1Data[1]);
      }

      if (serializedData.Count > 6) {
        var trigger2Data = (List<object>)serializedData[6];
        this.trigger2 = System.Convert.ToString(trigger2Data[1]);
      }

      if (this.type == BoxType.Invisibox) {
        var sprite = GetComponent<SpriteRenderer>();
        Color color = sprite.color;
        color.a = 0.3f;
        sprite.color = color;
      }
    }

    /// <summary>
    /// Break, from IBreakable, goes straight to Explode without the breakable and Empty checks that
    /// HitByPlayer applies.
    /// </summary>
    public void Break() {
      Explode();
    }

    public void Explode() {
      if (exploded) {
        return;
      }

      exploded = true;

      // Destroy yourself
      Destroy(this.gameObject);

      // Spawn 4 brick parts
      for (int i = 0; i < 4; i++) {
        GameObject brickPart = Instantiate(Resources.Load("Prefabs/BrickPart", typeof(GameObject)), this.transform.position, Quaternion.identity) as GameObject;
        // Each part flies upward at 4.5 to 6.5 units per second and sideways at the same range,
        // left or right at random. Mathf.Sign returns 1 for 0, so flip is always plus or minus 1.
        float velocityX = Random.Range(4.5f, 6.5f);
        float velocityY = Random.Range(4.5f, 6.5f);
        float flip = Mathf.Sign(Random.Range(-1f, 1f));
        BrickPartController brickPartController = brickPart.GetComponent<BrickPartController>();
        brickPartController.velocity = new Vector2(flip * velocityX, velocityY);
        brickPartController.tileset = UIGameSceneController.instance.tileset;
      }
    }

    /// <summary>
    /// Every box reports itself breakable by a super enemy, whatever its breakable field.
    /// </summary>
    public bool CanBreakBySuper() {
      return true;
    }

  }
}
