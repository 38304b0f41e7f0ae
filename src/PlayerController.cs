/*
 * Controls the player character: it applies the selected Player's stats and sprites, moves it from
 * swipe input while draining stamina, and runs timed item effects. playerWrapper holds the
 * position and collider, while this object holds rotation, scale and sprite. Each item effect sets
 * isImmortal and clears it after a delay; the hide effect also sets isHideItemEnable, which makes
 * Move do nothing. Several checks read filledStaminaBar.fillAmount instead of current_stamina, so
 * every stamina change updates both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour {
  public static PlayerController instance;

  public GameObject playerWrapper;

  public Image filledStaminaBar;
  public GameObject staminaBar;
  public CircleCollider2D shockwaveCollider;
  public GameObject crack;

  public GameObject playerOverlay;
  public ItemGasObject[] gasObjects;

  /// <summary>
  /// Turns the normalized swipe speed into a local-space distance in Move.
  /// </summary>
  private float speedCalibrateFactor = 20f;
  /// <summary>
  /// Distance moved since the last stamina drain; ConsumeStamina drains once this reaches 1.
  /// </summary>
  private float movingDistance = 0F;
  private float posX;
  private float posY;

  public float max_stamina = 10f;
  public float current_stamina  = 0f;
  public Text staminaSubtractText;

  public bool isImmortal;
  public GameObject staminaZoneArrow;

  public GameObject hideItem;
  [HideInInspector]
  public bool isHideItemEnable;

  public GameObject danceEffects;
  public float colliderRadius;
  
  public Animator animator;

  public Image playerThumbnail;
  public Image playerImageAtFinishPopup;
  public Player player;
  
  public Material redMat;

  /// <summary>
  /// instance is set in Start, not Awake, so other scripts must not read it in their own Awake.
  /// </summary>
  void Start() {
    instance = this;
    movingDistance = 0;
    InitPlayerStatus();
  }

  /// <summary>
  /// -1 loads the saved "PlayerId" (0 if unset), which indexes players directly. Size scales the
  /// collider and sprite in tenths: size 14 gives a scale of 0.5 * 1.4 = 0.7.
  /// </summary>
  public void SetPlayer(int playerId = -1) {
    if(playerId == -1) playerId = PlayerPrefs.GetInt("PlayerId");
    player = PlayerManager.instance.players[playerId];
    gameObject.GetComponent<SpriteRenderer>().sprite = player.ingameSprite;
    playerWrapper.gameObject.GetComponent<CircleCollider2D>().radius = colliderRadius * (player.size*0.1f);
    gameObject.transform.localScale = Vector3.one * 0.5f * (player.size*0.1f);
    max_stamina = player.stamina;
    animator.SetInteger("playerId", player.id);
    playerThumbnail.sprite = player.thumbnailSprite;
    playerImageAtFinishPopup.sprite = player.thumbnailSprite;
    playerOverlay.GetComponent<SpriteRenderer>().sprite = player.ingameSprite;
  }

  //캐릭터의 상태를 초기화시킴
  public void InitPlayerStatus(bool isFreeChance = false) {
    if(!isFreeChance) SetPlayer(-1);
    current_stamina = max_stamina;
    filledStaminaBar.fillAmount = current_stamina / max_stamina;
    isImmortal = false;
    isHideItemEnable = false;
    InitPlayerPosition();//player position init
  }

  public void InitPlayerPosition() {
    playerWrapper.transform.localPosition = new Vector2(0, 0.3F);
  }

  public void DanceEffects(bool value) {
    if(value) danceEffects.SetActive(true);
    else      danceEffects.SetActive(false);
  }

  /// <summary>
  /// The player stays immortal for the 1.25 s jump, which scales to 2x and back in two halves; on
  /// landing the shockwave radius grows from 0.85 to 4.5 over 0.5 s, and immortality ends 0.1 s
  /// after landing.
  /// </summary>
  public void SpringItemEffect() {
    EffectManager.instance.SetEffectSprites(EffectManager.EffectType.item, ItemManager.ItemType.spring);
    EffectManager.instance.EffectStart();
    // The base scale is rebuilt from size instead of read from the transform, so the tween returns
    // to it even if the scale has changed.
    Vector3 originalScale = Vector3.one * 0.5f * (player.size*0.1f);

    isImmortal = true;

    float jumpTime = 1.25F;
    if (GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn)
      GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.getSpring);

    animator.SetBool("isJump", true);
    LeanTween.scale(gameObject, originalScale * 2, jumpTime/2).setOnComplete(() => {
      LeanTween.scale(gameObject, originalScale, jumpTime/2).setOnComplete(() => {
        animator.SetBool("isJump", false);
        ShowCrackBySpringEffect();
        if (GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn)
          GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.landing);
        
        shockwaveCollider.gameObject.SetActive(true);
        if (GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn)
          GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.knockBack);
        LeanTween.value(shockwaveCollider.gameObject, 0.85f, 4.5f, 0.5f).setOnUpdate((float val) => {
          shockwaveCollider.radius = val;
        }).setOnComplete(() => { shockwaveCollider.gameObject.SetActive(false); });
        // ResetImmortal is found by name, so renaming it silently breaks this call.
        Invoke("ResetImmortal", 0.1f);
      });
    });
  }

  //ITEM을 먹었을 경우
  public void SteroidItemEffect() {
    EffectManager.instance.SetEffectSprites(EffectManager.EffectType.item, ItemManager.ItemType.steroid);
    EffectManager.instance.EffectStart();
    if (GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn)
      GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.getSteroid);
    StartCoroutine(ISteroidItemEffect());
  }

  public void GasItemEffect() {
    EffectManager.instance.SetEffectSprites(EffectManager.EffectType.item, ItemManager.ItemType.gas);
    EffectManager.instance.EffectStart();
    if (GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn)
      GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.getGas);
    StartCoroutine(IGasItemEffect());
  }

  public void HideItemEffect() {
    EffectManager.instance.SetEffectSprites(EffectManager.EffectType.item, ItemManager.ItemType.hide);
    EffectManager.instance.EffectStart();
    if (GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn)
      GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.getHide);
    StartCoroutine(IHideItemEffect());
  }

  /// <summary>
  /// Refills stamina, doubles the scale and tints the sprite red for 3 s (3 * 1.75 = 5.25 s for
  /// player id 4), then restores them; immortality lasts 0.5 s longer than the visuals.
  /// </summary>
  private IEnumerator ISteroidItemEffect() {
    SetStaminaBarFull();
    Vector3 originalScale = Vector3.one * 0.5f * (player.size*0.1f);
    playerOverlay.SetActive(true);
    gameObject.GetComponent<SpriteRenderer>().material = redMat;
    transform.localScale = originalScale * 2f;
    isImmortal = true;

    float steroidTime = 3F;
    if(player.id == 4) steroidTime *= 1.75F;
    yield return new WaitForSeconds(steroidTime);
    transform.localScale = originalScale;
    playerOverlay.SetActive(false);
    gameObject.GetComponent<SpriteRenderer>().material = new Material(Shader.Find("Sprites/Default"));
    yield return new WaitForSeconds(0.5F);
    isImmortal = false;
  }

  /// <summary>
  /// Activates one pooled gas object at the player every 0.1 s: 40 times, or 70 for player id 2 (40
  /// * 1.75). Indexing by i%40 reuses the first objects after 40, so gasObjects needs at least 40
  /// entries.
  /// </summary>
  private IEnumerator IGasItemEffect() {
    int lifeTime = 40;
    if(player.id == 2) lifeTime = Mathf.RoundToInt(lifeTime * 1.75f);

    for(int i=0; i<lifeTime; i++) {
      Debug.Log("Gas i: "+i + " // i%40 : " + i%40);
      gasObjects[i%40].transform.localPosition = playerWrapper.transform.localPosition;
      gasObjects[i%40].transform.rotation = transform.rotation;
      gasObjects[i%40].gameObject.SetActive(true);
      yield return new WaitForSeconds(0.1f);
    }
  }
  //Hide item is on field
  private IEnumerator IHideItemEffect() {
    // Makes the sprite transparent, hides the stamina bar and sends guards outward at 0.2 speed
    // for 3 s (5.25 s for player id 3). It then removes and destroys hideItem and restores
    // everything; immortality ends 0.5 s later.
    isImmortal = true;
    isHideItemEnable = true;
    SecurityGuardManager.instance.moveToOutsideByHide = true;
    SecurityGuardManager.instance.hideEffectSpeedFactor = 0.2f;
    SpriteRenderer sr = gameObject.GetComponent<SpriteRenderer>();
    Color c = sr.color;
    c.a = 0f;
    sr.color = c;

    staminaBar.SetActive(false);
    float hideTime = 3F;
    if(player.id == 3) hideTime *= 1.75F;
    yield return new WaitForSeconds(hideTime);

    ItemManager.instance.itemsInField.Remove(hideItem.gameObject);
    Destroy(hideItem);
    SecurityGuardManager.instance.hideEffectSpeedFactor = 1f;
    SecurityGuardManager.instance.moveToOutsideByHide = false;
    c = sr.color;
    c.a = 1f;
    sr.color = c;
    staminaBar.SetActive(true);
    isHideItemEnable = false;
    yield return new WaitForSeconds(0.5F);
    isImmortal = false;
  }

  public void ResetImmortal() {
    isImmortal = false;
  }

  //Spring item effect
  private void ShowCrackBySpringEffect() {
    // Puts the crack under the player and fades its alpha from 1 to 0 over 0.5 s before hiding it.
    crack.transform.localPosition = playerWrapper.transform.localPosition;
    crack.SetActive(true);
    LeanTween.value(crack, 1f, 0f, 0.5f).setOnUpdate((float val) => {
      SpriteRenderer sr = crack.GetComponent<SpriteRenderer>();
      Color c = sr.color;
      c.a = val;
      sr.color = c;
    }).setOnComplete(() => {
      crack.SetActive(false);
    });
  }
  //캐릭터를 입력된 방향(direction)과 속도(speed)로 이동 시킴
  public void Move(Vector3 direction, float speed) {
    if(!isHideItemEnable) {
      // Dividing by Screen.height makes pixel deltas independent of resolution; subtracting 90
      // degrees turns the object's local up axis toward the direction of travel.
      direction = new Vector3(direction.x / Screen.height, direction.y / Screen.height, direction.z);
      float angle = Mathf.Atan2(direction.y, direction.x) * 180f / Mathf.PI - 90;
      this.transform.rotation = Quaternion.Lerp(this.transform.rotation, Quaternion.Euler(new Vector3(0, 0, angle)), speed * Time.deltaTime * 2);
      // Speed is scaled by player.speed in tenths, doubled below 50 and capped at 250: input 30
      // with speed 12 gives 36, then 72.
      speed *= player.speed*0.1f;
      if(speed < 50f)
        speed *= 2;
      if(speed > 250)
        speed = 250;
      // An empty bar halves the speed and shows staminaZoneArrow, except during the tutorial.
      if(filledStaminaBar.fillAmount == 0) {
        if(!staminaZoneArrow.activeSelf && !GameManager.instance.isTutorial)
          staminaZoneArrow.SetActive(true);
        speed *= .5f;
      } else {
        if(staminaZoneArrow.activeSelf && !GameManager.instance.isTutorial)
          staminaZoneArrow.SetActive(false);
      }
      // The target is clamped to x -5..5 and y -6.8..7.2 before measuring distance, so pushing
      // against an edge adds no distance.
      posX = Mathf.Clamp((playerWrapper.transform.localPosition + direction * speed * speedCalibrateFactor).x, -5, 5);
      posY = Mathf.Clamp((playerWrapper.transform.localPosition + direction * speed * speedCalibrateFactor).y, -6.8F, 7.2F);
      movingDistance += Vector3.Distance(new Vector3(posX,posY, 0), playerWrapper.transform.localPosition);
      ConsumeStamina();
      playerWrapper.transform.localPosition = new Vector2(posX, posY);
    }
  }

  public void SetStaminaBarFull() {
    current_stamina = max_stamina;
    filledStaminaBar.fillAmount = current_stamina / max_stamina;
  }
  
  /// <summary>
  /// A positive value is a hit: it lowers stamina with a floor of 0 and fades in
  /// staminaSubtractText. The default 0, used by Move, drains 0.16 each time a unit of distance is
  /// covered, then switches between the Game and StaminaZero music to match the bar.
  /// </summary>
  public void ConsumeStamina(float value = 0f) {
    if(value > 0) {
      if (GlobalSFXManager.instance != null && GlobalSFXManager.instance.isSFXOn)
        GlobalSFXManager.instance.PlaySFX(GlobalSFXManager.instance.cornTouched);
      if(current_stamina < value) current_stamina = 0;
      else current_stamina -= value;
      filledStaminaBar.fillAmount = current_stamina / max_stamina;
      staminaSubtractText.gameObject.SetActive(true);
      LeanTween.value(staminaSubtractText.gameObject, 1, 0, 0.5f).setOnUpdate((float val) => {
        Color c = staminaSubtractText.color;
        c.a = val;
        staminaSubtractText.color = c;
      }).setOnComplete(() => { staminaSubtractText.gameObject.SetActive(false); });
    } else {
      if(movingDistance >= 1) {//일정 거리 이상 이동했을 시 소비
        // While the bar is empty, movingDistance is not reset, so it keeps adding up.
        if(filledStaminaBar.fillAmount > 0) {
          current_stamina -= 0.16f;
          filledStaminaBar.fillAmount = current_stamina / max_stamina;
          movingDistance = 0;
        }
      }
      if(filledStaminaBar.fillAmount <= 0 && GlobalBgmManager.instance.isBgmOn && GlobalBgmManager.instance.currentBgm == GlobalBgmManager.Bgm.Game){
        GlobalBgmManager.instance.PlayBgmAudioClip(GlobalBgmManager.Bgm.StaminaZero);
      }
      if(filledStaminaBar.fillAmount > 0 && GlobalBgmManager.instance.isBgmOn && GlobalBgmManager.instance.currentBgm == GlobalBgmManager.Bgm.StaminaZero){
        GlobalBgmManager.instance.PlayBgmAudioClip(GlobalBgmManager.Bgm.Game);
      }
    }
  }

  public void RechargeStamina(float value) {
    // Only the starting value is checked, so the result can go past the maximum: 9.5 of 10 plus 2
    // gives 11.5.
    if(current_stamina <= max_stamina) {
      current_stamina += value;
      filledStaminaBar.fillAmount = current_stamina / max_stamina;
    }
  }

}
