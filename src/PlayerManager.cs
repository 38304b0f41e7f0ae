/*
 * Holds the fixed list of seven characters and, in Awake, gives each one its sprites from the
 * Inspector arrays by matching index. Player holds read-only stats (id, name, price, speed, size,
 * stamina) and five sprite references. PlayerController looks characters up by index and uses
 * speed and size in tenths.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerManager : MonoBehaviour
{
  public static PlayerManager instance;
  public Sprite[] thumbnailSprites;
  public Sprite[] forShopSprites;
  public Sprite[] ingameSprites;

  public Sprite[] passiveSkillSprites;
  public Sprite[] passiveSkillForShopsprites;

  /// <summary>
  /// Arguments are id, name, price, speed, size, stamina; each id equals its position, since
  /// SetPlayer indexes this array by the saved id.
  /// </summary>
  public Player[] players = new Player[]{
    new Player(0,"Dad", 0, 10, 10, 10),
    new Player(1,"Fat man",1600, 13, 10, 14),
    new Player(2,"Gentle man",1500, 14, 10, 13),
    new Player(3,"Beauty",1600, 12, 7, 12),
    new Player(4,"Gym boy",1500, 12, 10, 15),
    new Player(5,"Chicken",2500, 11, 9, 11),
    new Player(6,"Naked",   0, 10, 10, 10)
  };
  
  void Awake() {
    instance = this;
    // Each sprite array needs at least as many entries as players, or Awake throws.
    for(int i=0; i<players.Length; i++)
      players[i].SetSprites(thumbnailSprites[i], forShopSprites[i], ingameSprites[i], passiveSkillSprites[i], passiveSkillForShopsprites[i]);
  }
}

public class Player {
    public int id { get; }
    public string name { get; } 
    public int price { get; }
    public int speed { get; }
    public int size { get; }
    public int stamina { get; }
    
    public Sprite thumbnailSprite;
    public Sprite forShopSprite;
    public Sprite ingameSprite;

    public Sprite passiveSkillSprite;
    public Sprite passiveSkillForShopSprite;
    
    /// <summary>
    /// Leaves every stat at 0 and every sprite null.
    /// </summary>
    public Player() { }
    public Player(int id, string name, int price, int speed, int size, int stamina) {
        this.id = id;
        this.name = name;
        this.price = price;
        this.speed = speed;
        this.size = size;
        this.stamina = stamina;
    }
    public void SetSprites(Sprite thumbnail, Sprite forShop, Sprite ingame, Sprite passive, Sprite passiveForShop) {
        this.thumbnailSprite = thumbnail;
        this.forShopSprite = forShop;
        this.ingameSprite = ingame;
        this.passiveSkillSprite = passive;
        this.passiveSkillForShopSprite = passiveForShop;
    }
}
