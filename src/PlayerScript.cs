/*
 * Drives the player character in a Unity runner. Each physics step it checks for ground, plays a
 * landing sound, pushes the body forward at a fixed speed and raises a timed call overlay every 60
 * points. Update turns a Jump press that isn't over UI into a jump, and the first accepted press
 * also starts the game. Enemy contact runs Die, Death and GameOver through timed Invokes, while
 * bonuses and score lines add to the score. Best score, chosen character and achievement flags
 * live in the shared SaveLoad.Numbers store, which GameOver saves.
 */
using System.Xml.Serialization;
using System.Security.Policy;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.EventSystems;

public class PlayerScript : MonoBehaviour
{
    private float speed;
    private float force;
    private float gravity;

    /// <summary>
    /// Time of the last landing sound; starting at 1 with the 0.5 s gap means no landing sound can
    /// play before 1.5 s of game time.
    /// </summary>
    private float LastLandTime = 1f;
    private float JumpVolGap = 0.25f; //Jump gap intencity (maximum - JumpVolGap)
    private float LandVolGap = 0.4f; //Land gap intencity (maximum - LandVolGap)
    private float LandTimeGap = 0.5f; //Delay between land

    private Animator anim;

    private bool grounded;
    public Transform groundCheck;
    private float groundRadius = 0.5f;
    public LayerMask whatIsGround;

    public bool active;
    public bool dead;

    private int score;
    private int distance;
    private float hitForce = 2000f;
    private int ScoreLinePoints = 1;
    private int ScoreBonusPoints = 1;
    private float defaultSpeed = 20f;
    private float defaultForce = 1650f;
    private float defaultGravity = 2f;

    public GameObject Spawn;
    public GameObject StartScreen;
    public GameObject PlayScreen;
    public GameObject PauseScreen;
    public GameObject GameOverScreen;
    public GameObject CustomizationScreen;
    public GameObject SettingsScreen;
    public GameObject AboutScreen;
    public GameObject PlayScore;
    public GameObject FinalScore;
    public GameObject BestScore;
    public GameObject CharacterScore;

    private Rigidbody2D rigidbody2d;
    private PlayScreenScript playScreenScript;
    private SpawnScript spawnScript;
    private Text PlayScoreText;
    private Text FinalScoreText;
    private Text BestScoreText;
    private Text CharacterScoreText;

    public AudioClip JumpSound;
    public AudioClip LandSound;
    public AudioClip HitSound;
    public AudioClip EatSound;
    public AudioClip BossTalk;

    private float VolMin = 0.5f;
    private float VolMax = 1f;

    private AudioSource SoundSource;
    private float LastJumpTime;
    /// <summary>
    /// Minimum seconds between jumps; it stays zero until PlayGame sets 0.25, so the press that
    /// starts the game is never held back.
    /// </summary>
    private float JumpTimeGap;

    public GameObject BossCall;
    public GameObject BonusBubble;
    public GameObject BonusText;
    private TextMesh BonusTextMesh;

    private int SelectedCharacter;
    /// <summary>
    /// Indexed by the saved character number; LoadCharacter applies the matching override
    /// controller to the animator.
    /// </summary>
    public List<AnimatorOverrideController> Animators = new List<AnimatorOverrideController>();

    /// <summary>
    /// Runs after Awake has cached every reference; it resets state, hides overlays and either
    /// starts play at once when ApplicationModel.autoplay is set or shows the start screen.
    /// </summary>
    void Start()
    {
        speed = defaultSpeed;
        force = defaultForce;
        gravity = defaultGravity;

        active = false;
        dead = false;

        BonusBubble.SetActive(false);
        BossCall.SetActive(false);

        PauseScreen.SetActive(false);
        GameOverScreen.SetActive(false);

        CustomizationScreen.SetActive(false);
        SettingsScreen.SetActive(false);
        AboutScreen.SetActive(false);

        if (ApplicationModel.autoplay)
        {
            PlayGame();
        }
        else
        {
            StartScreen.SetActive(true);
            PlayScreen.SetActive(false);
        }
    }

    /// <summary>
    /// anim must be assigned before LoadCharacter, which writes its runtimeAnimatorController.
    /// Reading SaveLoad.Numbers runs SaveLoad's static constructor if nothing has yet, so saved
    /// values are present here.
    /// </summary>
    void Awake()
    {
        anim = GetComponent<Animator>();
        LoadCharacter();

        playScreenScript = PlayScreen.GetComponent<PlayScreenScript>();
        spawnScript = Spawn.GetComponent<SpawnScript>();

        rigidbody2d = GetComponent<Rigidbody2D>();

        PlayScoreText = PlayScore.GetComponent<Text>();
        FinalScoreText = FinalScore.GetComponent<Text>();
        BestScoreText = BestScore.GetComponent<Text>();
        CharacterScoreText = CharacterScore.GetComponent<Text>();

        BonusTextMesh = BonusText.GetComponent<TextMesh>();

        // The best-score labels are filled only when the key exists; otherwise they keep their
        // scene text.
        if (SaveLoad.Numbers.ContainsKey("best"))
        {
            BestScoreText.text = SaveLoad.Numbers["best"].ToString("n0");
            CharacterScoreText.text = SaveLoad.Numbers["best"].ToString("n0");
        }

        SoundSource = GetComponent<AudioSource>();
    }

    void FixedUpdate()
    {
        if (!dead)
        {
            // Keeping the previous state lets the landing sound play only on the step where ground
            // contact begins, not on every grounded step.
            bool wasGrounded = grounded;

            grounded = Physics2D.OverlapCircle(groundCheck.position, groundRadius, whatIsGround);
            if (!wasGrounded && grounded)
            {
                // Only a downward landing counts, and only after more than LandTimeGap (0.5 s)
                // since the last one, so brief ground flicker can't repeat the sound.
                if (rigidbody2d.velocity.y < 0 && Time.time - LastLandTime > LandTimeGap)
                {
                    LastLandTime = Time.time;
                    // Volume is a random value from 0.5 to 1 minus 0.4, so it falls between 0.1
                    // and 0.6.
                    SoundSource.PlayOneShot(LandSound, UnityEngine.Random.Range(VolMin, VolMax) - LandVolGap);
                }
            }

            anim.SetBool("Ground", grounded);
            anim.SetFloat("vSpeed", rigidbody2d.velocity.y);

            // Gravity and horizontal speed are re-applied every physics step, so horizontal
            // velocity stays at speed (20 by default) whatever collisions do; only vertical
            // velocity is left to physics.
            rigidbody2d.gravityScale = gravity;

            rigidbody2d.velocity = new Vector2(speed, rigidbody2d.velocity.y);

            // On any positive multiple of 60 points the overlay shows for 2 s with two talk
            // sounds; the activeSelf check stops it restarting on each step while it is already
            // showing.
            if (active && score > 0 && score % 60 == 0 && !BossCall.activeSelf)
            {
                BossCall.SetActive(true);

                Invoke("PlayBossTalkSound", 0.5f);
                Invoke("PlayBossTalkSound", 1.5f);
                Invoke("HideBossCall", 2f);
            }
        }
        else
        {
            // While dead the overlay stays hidden and horizontal motion is zeroed, but vertical
            // velocity is kept so the body can still fall.
            HideBossCall();
            rigidbody2d.velocity = new Vector2(0, rigidbody2d.velocity.y);
        }
    }

    private void Update()
    {
        // A jump needs the character alive and grounded, a fresh Jump press, and more than
        // JumpTimeGap seconds since the last jump.
        if (!dead && grounded && Input.GetButtonDown("Jump") && Time.time-LastJumpTime>JumpTimeGap)
        {
            //handle none touch,defaultMouse,standaloneInput
            bool isPointerOverUI = false;
            // With touch input, each touch that has not ended or been cancelled is tested by its
            // finger id; other input modules test the default pointer.
            if (EventSystem.current.currentInputModule is TouchInputModule) {
                for (int i = 0; i < Input.touchCount; ++i) {
                    TouchPhase phase = Input.touches[i].phase;
                    if (phase != TouchPhase.Ended &&
                        phase != TouchPhase.Canceled &&
                        EventSystem.current.IsPointerOverGameObject(Input.touches[i].fingerId))
                    {
                        isPointerOverUI = true;
                        break;
                    }
                }
            } else {
                isPointerOverUI = EventSystem.current.IsPointerOverGameObject();
            }

            // Presses over UI or during the splash screen are ignored; the first accepted press
            // also starts the game before jumping.
            if (!isPointerOverUI && !Application.isShowingSplashScreen)
            {
                if (!active)
                {
                    PlayGame();
                }

                Jump();
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Clearing grounded at once blocks a second jump until FixedUpdate re-checks the ground.
    /// Zeroing velocity first makes every jump start from rest, so each reaches the same height;
    /// the next FixedUpdate restores horizontal speed. Jump volume lies between 0.25 and 0.75.
    /// </summary>
    private void Jump()
    {
        LastJumpTime = Time.time;

        grounded = false;
        anim.SetBool("Ground", false);
        anim.SetFloat("vSpeed", 0);

        rigidbody2d.velocity = new Vector2(0, 0);
        rigidbody2d.AddForce(new Vector2(0, force));
        SoundSource.PlayOneShot(JumpSound, UnityEngine.Random.Range(VolMin, VolMax) - JumpVolGap);
    }

    /// <summary>
    /// Without a saved index SelectedCharacter keeps its current value (0 at first); an index at or
    /// above Animators.Count leaves the current controller in place.
    /// </summary>
    public void LoadCharacter()
    {
        if (SaveLoad.Numbers.ContainsKey("character"))
        {
            SelectedCharacter = SaveLoad.Numbers["character"];
        }

        if (SelectedCharacter < Animators.Count)
        {
            anim.runtimeAnimatorController = Animators[SelectedCharacter];
        }
    }

    /// <summary>
    /// Called from Start under autoplay and from Update on the first accepted jump; it switches
    /// screens, shows the overlay for 2 s with talk sounds at 0.5 s and 1.5 s, then starts
    /// SpawnScript.
    /// </summary>
    public void PlayGame()
    {
        active = true;
        JumpTimeGap = 0.25f;

        StartScreen.SetActive(false);
        PlayScreen.SetActive(true);

        BossCall.SetActive(true);
        Invoke("PlayBossTalkSound", 0.5f);
        Invoke("PlayBossTalkSound", 1.5f);
        Invoke("HideBossCall", 2f);

        spawnScript.PlayGame();
    }

    public void PlayBossTalkSound()
    {
        SoundSource.PlayOneShot(BossTalk, VolMin);
    }

    public void HideBossCall()
    {
        BossCall.SetActive(false);
    }

    /// <summary>
    /// Shows the amount as +amount in the bubble for 0.5 s, then adds it to the score.
    /// </summary>
    public void Eat(int amount)
    {
        SoundSource.PlayOneShot(EatSound, VolMin);
        BonusTextMesh.text = "+" + amount;
        BonusBubble.SetActive(true);
        Invoke("HideBonus", 0.5f);
        AddToScore(amount);
    }

    public void HideBonus()
    {
        BonusBubble.SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == 14 && !dead)//Enemy
        {
            Die();
        }

        if (other.gameObject.layer == 15)//Bonus
        {
            // The bonus grows by one for every 50 score lines passed, capped at 10; for example
            // distance 120 is below 150 and gives 3, while 450 or more gives 10.
            if (distance < 50)
            {
                ScoreBonusPoints = 1;
            }
            else
            if (distance < 100)
            {
                ScoreBonusPoints = 2;
            }
            else
            if (distance < 150)
            {
                ScoreBonusPoints = 3;
            }
            else
            if (distance < 200)
            {
                ScoreBonusPoints = 4;
            }
            else
            if (distance < 250)
            {
                ScoreBonusPoints = 5;
            }
            else
            if (distance < 300)
            {
                ScoreBonusPoints = 6;
            }
            else
            if (distance < 350)
            {
                ScoreBonusPoints = 7;
            }
            else
            if (distance < 400)
            {
                ScoreBonusPoints = 8;
            }
            else
            if (distance < 450)
            {
                ScoreBonusPoints = 9;
            }
            else
            {
                ScoreBonusPoints = 10;
            }

            Eat(ScoreBonusPoints);
        }

        if (other.gameObject.layer == 16)
        {
            PassScoreLine(ScoreLinePoints);
        }
    }

    /// <summary>
    /// CancelInvoke drops every pending Invoke on this script, such as talk sounds and the bonus
    /// hide. It must come before Death is scheduled, or that call would be cancelled too. Death
    /// follows 0.25 s later and GameOver 0.5 s after that, 0.75 s after the hit.
    /// </summary>
    public void Die()
    {
        dead = true;
        anim.SetBool("Damage", true);
        rigidbody2d.AddForce(new Vector2(-hitForce, 0f));
        SoundSource.PlayOneShot(HitSound, VolMax);
        HideBossCall();
        CancelInvoke();

        Invoke("Death", 0.25f);
    }

    public void Death()
    {
        anim.SetBool("Death", true);

        Invoke("GameOver", 0.5f);
    }

    public void GameOver()
    {
        // best is raised only when the key exists, which SaveLoad's loading adds, and when the new
        // score beats it.
        if (SaveLoad.Numbers.ContainsKey("best") && score>SaveLoad.Numbers["best"])
        {
            SaveLoad.Numbers["best"] = score;
        }

        if (SaveLoad.Numbers.ContainsKey("total")) SaveLoad.Numbers["total"] += score;
        if (SaveLoad.Numbers.ContainsKey("games")) SaveLoad.Numbers["games"] += 1;

        // Saving before the leaderboard report puts the counters on disk even if the report never
        // returns; achievement flags set in the callbacks below stay in memory until the next
        // Save.
        SaveLoad.Save();

        playScreenScript.EndGame();

        // The labels are written only if GameOverScreen is already active once EndGame has run.
        if (GameOverScreen.activeSelf)
        {
            FinalScoreText.text = score.ToString("n0");

            if (SaveLoad.Numbers.ContainsKey("best"))
            {
                BestScoreText.text = SaveLoad.Numbers["best"].ToString("n0");
                CharacterScoreText.text = SaveLoad.Numbers["best"].ToString("n0");
            } else
            {
                BestScoreText.text = FinalScoreText.text;
            }
        }

        // Achievements are checked only after the score report succeeds. The three arrays line up
        // by index as local flag, score threshold and service id. A score of 600, for example,
        // qualifies for 50, 100 and 500, and each is reported only while its local flag is still
        // 0.
        if (Social.localUser.authenticated) {
            string leaderboardId = "YOUR_LEADERBOARD_ID";

            Social.ReportScore(score, leaderboardId, (bool result) => {
                if (result) {
                    string[] localIds = new string[] { "achievement_koneko", "achievement_hipster", "achievement_dekora", "achievement_hosuto", "achievement_gyaru", "achievement_tuxedo", "achievement_calico" };
                    int[] points = new int[] { 50, 100, 500, 1000, 2000, 30000, 40000 };
                    string[] ids = new string[] { "YOUR_ACHIEVEMENT_ID_1", "YOUR_ACHIEVEMENT_ID_2", "YOUR_ACHIEVEMENT_ID_3", "YOUR_ACHIEVEMENT_ID_4", "YOUR_ACHIEVEMENT_ID_5", "YOUR_ACHIEVEMENT_ID_6", "YOUR_ACHIEVEMENT_ID_7" };

                    for (int i = 0; i < points.Length; i++)
                    {
                        // The copy gives each callback its own index, because every closure shares
                        // the single loop variable i and would read its later value. The cast
                        // below needs the active social platform to be PlayGamesPlatform and
                        // throws otherwise.
                        int index = i;
                        if (score >= points[index] && SaveLoad.Numbers[localIds[index]] == 0)
                        {
                            ((GooglePlayGames.PlayGamesPlatform)Social.Active).ReportProgress(ids[index], 100.0f, (bool reported) => {
                                if (reported)
                                {
                                    Debug.Log(ids[index] + " achievement unlocked");
                                    SaveLoad.Numbers[localIds[index]] = 1;
                                }
                            });
                        }
                    }
                }
            });
        }
    }

    /// <summary>
    /// Each score line counts one unit of distance, which scales bonus values, and adds its points.
    /// </summary>
    public void PassScoreLine(int points)
    {
        distance++;
        AddToScore(points);
    }

    public void AddToScore(int points)
    {
        score += points;

        // The label is refreshed only while the play screen is active; the score itself always
        // accumulates.
        if (PlayScreen.activeSelf)
        {
            PlayScoreText.text = score.ToString("n0");
        }
    }

    public int getScore()
    {
        return score;
    }

    /// <summary>
    /// Reports zero once dead, so callers see the character as stopped.
    /// </summary>
    public float getSpeed()
    {
        if (!dead)
        {
            return speed;
        }
        else
        {
            return 0;
        }
    }
}
