/*
 * Moves a fired bullet each frame in one of four directions, hands it back to FireController when
 * it leaves the screen or hits a wall, and on hitting an enemy, boss or assist passes its damage
 * and colour to that target. ChangeColor sets up a bullet before firing: it stores damage, skill
 * and colour and picks the visual, either the coloured special group or a character sprite, hiding
 * the other objects 10000 units above. Movement runs only while the object is enabled, because
 * OnEnable and OnDisable switch isMove.
 */
using UnityEngine;

public class BulletScript : MonoBehaviour
{
    public enum Direction
    {
        LEFT,
        RIGHT,
        UPRIGHT,
        DOWNRIGHT
    }
    public Direction direction = Direction.RIGHT;

    public SKILLTYPE skillType;
    public int damage;
    public float speed;
    public UISprite bulletSpr;
    private bool isMove;

    public UISprite normalSpr;
    public GameObject specialBulletGroup;
    public ParticleSystem specialParticle;

    public GameObject heartrocker;
    public GameObject heartrockerSkill;
    public GameObject pajoy;
    public GameObject noon;

    /// <summary>
    /// These vectors are not normalised, so diagonal bullets move speed on each axis, about 1.41
    /// times speed overall.
    /// </summary>
    private Vector3 dirUpRightPos = new Vector3(1, 1, 0);
    private Vector3 dirDownRightPos = new Vector3(1, -1, 0);

    public EnemyColor _bulletColor;

    private void OnEnable()
    {
        isMove = true;
    }

    private void OnDisable()
    {
        isMove = false;
    }

    private void Start()
    {
        
    }

    private void LateUpdate()
    {
        if(isMove)
        {
            if(direction == Direction.RIGHT)
            {
                // The step is per frame and not scaled by Time.deltaTime, so the speed depends on
                // frame rate.
                transform.localPosition += Vector3.right * speed;
                // The local x position is compared with the full screen width in pixels.
                if(transform.localPosition.x > Screen.width)
                    ResetFire();
            }
            else if(direction == Direction.LEFT)
            {
                transform.localPosition += Vector3.left * speed;
                if(transform.localPosition.x < Screen.width * -1)
                    ResetFire();
            }
            else if(direction == Direction.UPRIGHT)
            {
                transform.localPosition += dirUpRightPos * speed;
                // Diagonal bullets are removed only when both x and y are past their bounds; one
                // past the right edge but still inside the vertical range keeps moving.
                if (transform.localPosition.x > Screen.width)
                {
                    if (transform.localPosition.y > Screen.height)
                        ResetFire();
                }
            }
            else if(direction == Direction.DOWNRIGHT)
            {
                transform.localPosition += dirDownRightPos * speed;
                if (transform.localPosition.x > Screen.width)
                {
                    if (transform.localPosition.y < Screen.height * -1)
                        ResetFire();
                }
            }
        }
    }

    private void  ResetFire()
    {
        // Movement stops before the bullet is handed back, even if the object stays active.
        isMove = false;
        FireController.Instance.ResetFire(this);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Wall tags end the bullet without damage.
        if(other.tag == "Floor" || other.tag == "Top" || other.tag == "Left" || other.tag == "Right")
        {
            ResetFire();
        }
        else if (other.tag == "Enemy")
        {
            // The bullet is handed back before damage is applied; for burn bullets the burn starts
            // before OnDamage runs.
            FireController.Instance.ResetFire(this);
            EnemyController ec = other.GetComponent<EnemyController>();
            if (skillType == SKILLTYPE.BURN)
            {
                ec.StartBurn();
            }
            ec.OnDamage(damage, _bulletColor);
        }
        else if (other.tag == "Boss")
        {
            FireController.Instance.ResetFire(this);
            other.GetComponent<BossEnemyController>().OnDamageBoss(_bulletColor, damage);
        }
        else if(other.tag == "EnemyAssist")
        {
            Debug.Log("Bullet: " + other.tag);
            FireController.Instance.ResetFire(this);
            other.GetComponent<EnemyAssistScript>().OnDamage(damage);
        }
    }

    public void ChangeColor(EnemyColor _color, SKILLTYPE _currentType, int _damage, PlayerType _playerType = PlayerType.none)
    {
        // With no player given, the visual follows the currently active player.
        if (_playerType == PlayerType.none)
            _playerType = PlayerController.Instance.currentPlayer;
        damage = _damage;
        skillType = _currentType;
        _bulletColor = _color;
        // Any colour other than none picks the special bullet; the sprite takes the colour's name,
        // such as "red".
        if (_color != EnemyColor.none)
        {
            heartrocker.transform.localPosition = Vector3.up * 10000;
            heartrockerSkill.transform.localPosition = Vector3.up * 10000;
            noon.transform.localPosition = Vector3.up * 10000;
            pajoy.transform.localPosition = Vector3.up * 10000;
            specialBulletGroup.transform.localPosition = Vector3.zero;
            bulletSpr.spriteName = _color.ToString();
            // Only these three colours change the particle tint; any other keeps the tint it had.
            if (_color == EnemyColor.yellow)
                specialParticle.startColor = Color.yellow;
			else if(_color == EnemyColor.blue)
                specialParticle.startColor = Color.blue;
			else if(_color == EnemyColor.red)
                specialParticle.startColor = Color.red;
            normalSpr.spriteName = string.Empty;
        }
        else
        {
            specialBulletGroup.transform.localPosition = Vector3.up * 10000;
            if (_playerType == PlayerType.heartrocker)
            {
                // Heartrocker shows its skill sprite while SkillController reports a skill in use.
                if (SkillController.Instance.IsUsingSkill)
                {
                    heartrockerSkill.transform.localPosition = Vector3.zero;
                    heartrocker.transform.localPosition = Vector3.up * 10000;
                }
                else
                {
                    heartrocker.transform.localPosition = Vector3.zero;
                    heartrockerSkill.transform.localPosition = Vector3.up * 10000;
                }
                noon.transform.localPosition = Vector3.up * 10000;
                pajoy.transform.localPosition = Vector3.up * 10000;
                normalSpr.spriteName = string.Empty;
            }
            else if (_playerType == PlayerType.pajoy)
            {
                pajoy.transform.localPosition = Vector3.zero;
                noon.transform.localPosition = Vector3.up * 10000;
                heartrocker.transform.localPosition = Vector3.up * 10000;
                heartrockerSkill.transform.localPosition = Vector3.up * 10000;
                normalSpr.spriteName = string.Empty;
            }
            else if (_playerType == PlayerType.noon)
            {
                noon.transform.localPosition = Vector3.zero;
                heartrocker.transform.localPosition = Vector3.up * 10000;
                heartrockerSkill.transform.localPosition = Vector3.up * 10000;
                pajoy.transform.localPosition = Vector3.up * 10000;
                normalSpr.spriteName = string.Empty;
            }
            else if (_playerType == PlayerType.bear)
            {
                // The bear player uses the pajoy visual.
                pajoy.transform.localPosition = Vector3.zero;
                noon.transform.localPosition = Vector3.up * 10000;
                heartrocker.transform.localPosition = Vector3.up * 10000;
                heartrockerSkill.transform.localPosition = Vector3.up * 10000;
                normalSpr.spriteName = string.Empty;
            }
            else
            {
                heartrocker.transform.localPosition = Vector3.up * 10000;
                heartrockerSkill.transform.localPosition = Vector3.up * 10000;
                noon.transform.localPosition = Vector3.up * 10000;
                pajoy.transform.localPosition = Vector3.up * 10000;
                // Other players show a normal sprite named from player and colour; for nak this is
                // "nak_none".
                normalSpr.spriteName = _playerType + "_" + _color;
            }
        }
    }
}
