/*
 * Base for swipe-driven weapons: Start marks the weapon awake when the player's data lists its
 * name among owned awake weapons, caches the level's player, animator and skill handler for
 * subclasses, and shows mainSprite on the SpriteRenderer found on this object or a parent.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
    [Header("Info")]
    public string weaponName = "Broom";
    [Space]
    public int[] prices = new int[] { -1, -1, -1, -1 };

    [Space]
    public bool isCanAwake;
    public bool isAwake;

    [Space]
    public Sprite mainSprite;
    public Sprite[] commendTips;

    protected Player _player;
    protected SkillHandler _skHandler;
    protected SpriteRenderer _spRenderer;
    protected Animator _playerAC;

    public virtual void Start()
    {
        isAwake = GlobalManager.pData.ownAwakeWeapons.Contains(weaponName);

        _player = LevelManager.Instance.player;
        _playerAC = _player.GetComponent<Animator>();
        _skHandler = _player.skillHandler;

        _spRenderer = GetComponentInParent<SpriteRenderer>();

        _spRenderer.sprite = mainSprite;
    }
}
