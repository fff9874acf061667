/*
 * Runs a shooting-gallery round loop driven entirely from Update, with boolean flags acting as a
 * state machine. Each round spawns three poles at the left positions and slides them to the
 * middle. It then counts down a reaction time, holds the result on screen for three seconds, and
 * slides the poles to the right before spawning again. The laser raycast stores the aimed object
 * in obj, which CheckInput reads on click to score an Enemy hit or count a Friendly hit as a miss.
 * Ten misses stop the loop and reload the scene after a ten-second countdown.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


[Serializable]
public class TargetManager : MonoBehaviour
{
	public GameObject[] targetsArray = new GameObject[6];
	public GameObject[] targetsArrayFriendly = new GameObject[3];
	public GameObject[] targetsArrayEnemy = new GameObject[3];
	public GameObject[] polesArray = new GameObject[3];
	public GameObject[] leftPositionsArray = new GameObject[3];
	public GameObject[] midPositionsArray = new GameObject[3];
	public GameObject[] rightPositionsArray = new GameObject[3];
	public GameObject[] displaysArray = new GameObject[3];
	/// <summary>
	/// Starts true so the very first Update spawns a round; MoveTargetsOut sets it true again to
	/// start the next one.
	/// </summary>
	public bool allowInstTargets = true;
	/// <summary>
	/// Travel speed in world units per second, shared by the inward and outward slides.
	/// </summary>
	private float speed = 2f;
	public float startTime;
	public float journeyLength;
	public float fracJourney;
	public bool allowMoveTargetsIn;
	public bool allowWaitTime;
	private float waitTime = 2f;
	/// <summary>
	/// Grows by 0.1 per enemy hit and shrinks by 0.1 per miss, so good play shortens later
	/// countdowns.
	/// </summary>
	public float waitTimePenalty;
	public float startWaitTime;
	public float passedTime;
	public GameObject obj;
	public GameObject muzzle;
	public LineRenderer lr;
	public GameObject laserDot;
	public Text counterText;
	public GameObject parObj;
	public GameObject rootObj;
	public bool allowRotateTarget;
	/// <summary>
	/// Degrees turned so far by the current spin; RotateTarget stops the spin once this passes
	/// 1800.
	/// </summary>
	public float cumulRot;
	public Renderer ceilingRend;
	public Material ceilingBlue;
	public Material ceilingRedMat;
	public Renderer wallLightBlueLeft;
	public Renderer wallLightBlueRight;
	public Renderer wallLightBlueLeftLong;
	public Renderer wallLightBlueRightLong;
	public Renderer wallLightBlueBack;
	public Material wallLightBlue;
	public Material wallDarkRed;
	public Renderer wallDarkBlueLeft;
	public Renderer wallDarkBlueRight;
	public Material wallDarkBlue;
	public Material wallLightRed;
	public Renderer UpperBar;
	public Material UpperBarBlue;
	public Material UpperBarRed;
	public Renderer LowerBar;
	public Material LowerBarBlue;
	public Material LowerBarRed;
	public Renderer Background;
	public Material BackgroundBlue;
	public Material BackgroundRed;
	public bool allowWaitShow;
	public float waitShowStart;
	public bool allowMoveTargetsOut;
	public Text round;
	public int roundCount;
	public Text miss;
	public int missCount;
	public Text score;
	public int scoreCount;
	public Camera cam;
	public float waitTurnCullMask;
	public bool allowTrunCullMask;
	public float turnCullMaskTime = 0.05f;
	public Animator anim;
	public float timer;
	public bool allowGameOver;
	public GameObject gameOver;
	public Text gemeOverText;
	public float countGameOver;
	public AudioSource targetShowLoop;
	public AudioSource targetTurn;
	public AudioSource TargetRotate;
	public AudioSource Miss;
	public AudioSource Shot;
	
	public virtual void DrawLaser()
	{
		// Updates obj only when something is hit within 100 units; otherwise obj keeps the last
		// object hit, and the line renderer and dot stay where they were.
		Ray ray = new Ray(muzzle.transform.position, muzzle.transform.forward);
		RaycastHit raycastHit;
		if (Physics.Raycast(ray, out raycastHit, 100f))
		{
			obj = raycastHit.collider.gameObject;
			lr.SetPosition(0, muzzle.transform.position);
			lr.SetPosition(1, raycastHit.point);
			Vector3 direction = raycastHit.point - muzzle.transform.position;
			direction.Normalize();
			// Pulls the dot 0.01 units back toward the muzzle so it sits just in front of the hit
			// surface.
			laserDot.transform.position = raycastHit.point - direction * 0.01f;
		}
	}
	
	public virtual void InstTargets()
	{
		if (allowInstTargets)
		{
			for (int i = 0; i < 3; i++)
			{
				if (polesArray[i] != null)
				{
					// The previous round's poles are removed before their slots are refilled.
					Destroy(polesArray[i]);
				}
				if (i == 2)
				{
					// At i == 2 the first two slots already hold this round's poles, so their tags
					// steer the third pick.
					if (polesArray[0].tag == "Friendly" && polesArray[1].tag == "Friendly")
					{
						// Range(-0.49, 2.49) rounded yields index 0, 1 or 2, with each about
						// equally likely; Range(2.51, 5.49) below yields 3, 4 or 5, and
						// Range(-0.49, 5.49) yields any of the six.
						polesArray[i] = Instantiate(targetsArray[(int) Mathf.Round(UnityEngine.Random.Range(-0.49f, 2.49f))], leftPositionsArray[i].transform.position, leftPositionsArray[i].transform.rotation);
					}
					else if (polesArray[0].tag == "Enemy" && polesArray[1].tag == "Enemy")
					{
						polesArray[i] = Instantiate(targetsArray[(int) Mathf.Round(UnityEngine.Random.Range(2.51f, 5.49f))], leftPositionsArray[i].transform.position, leftPositionsArray[i].transform.rotation);
					}
					else
					{
						polesArray[i] = Instantiate(targetsArray[(int) Mathf.Round(UnityEngine.Random.Range(-0.49f, 5.49f))], leftPositionsArray[i].transform.position, leftPositionsArray[i].transform.rotation);
					}
				}
				else
				{
					polesArray[i] = Instantiate(targetsArray[(int) Mathf.Round(UnityEngine.Random.Range(-0.49f, 5.49f))], leftPositionsArray[i].transform.position, leftPositionsArray[i].transform.rotation);
				}
				// Children 0, 2 and 3 stay hidden while the pole travels and are shown once it
				// arrives.
				polesArray[i].transform.GetChild(0).gameObject.SetActive(false);
				polesArray[i].transform.GetChild(2).gameObject.SetActive(false);
				polesArray[i].transform.GetChild(3).gameObject.SetActive(false);
			}
			// Example: with a penalty of 1.0 the range becomes 0.5–1.5, and any result under 0.8
			// is raised to 0.8.
			waitTime = UnityEngine.Random.Range(1.5f, 2.5f) - waitTimePenalty;
			if (waitTime < 0.8f)
			{
				waitTime = 0.8f;
			}
			// The distance for slot 0 is used for all three poles, so all of them reach their
			// targets at the same moment.
			journeyLength = Vector3.Distance(leftPositionsArray[0].transform.position, midPositionsArray[0].transform.position);
			allowMoveTargetsIn = true;
			startTime = Time.time;
			allowInstTargets = false;
			counterText.text = waitTime.ToString("F1");
			roundCount++;
			round.text = "R=" + roundCount;
			targetShowLoop.Play();
		}
	}
	
	public virtual void MoveTargetsIn()
	{
		if (allowMoveTargetsIn)
		{
			// Example: with journeyLength 4 and speed 2, fracJourney reaches 1 after two seconds;
			// Lerp clamps anything beyond 1.
			float distCovered = (Time.time - startTime) * speed;
			fracJourney = distCovered / journeyLength;
			for (int i = 0; i < 3; i++)
			{
				polesArray[i].transform.position = Vector3.Lerp(leftPositionsArray[i].transform.position, midPositionsArray[i].transform.position, fracJourney);
			}
			if (!(fracJourney < 1))
			{
				allowMoveTargetsIn = false;
				allowWaitTime = true;
				startWaitTime = Time.time;
				for (int j = 0; j < 3; j++)
				{
					// Once the pole has arrived, children 0, 2 and 3 are shown and child 1 is
					// hidden; WaitShow reverses this.
					polesArray[j].transform.GetChild(0).gameObject.SetActive(true);
					polesArray[j].transform.GetChild(2).gameObject.SetActive(true);
					polesArray[j].transform.GetChild(3).gameObject.SetActive(true);
					polesArray[j].transform.GetChild(1).gameObject.SetActive(false);
				}
				targetShowLoop.Stop();
				targetTurn.Play();
			}
		}
	}
	
	public virtual void CheckInput()
	{
		if (Input.GetMouseButtonDown(0))
		{
			// A Friendly hit ends the countdown early and counts as a miss. It also calls
			// CheckEnemy, so every enemy not yet shot is charged as a miss too.
			if (obj.tag == "Friendly" && !allowWaitShow)
			{
				// Finds which of the three poles was hit by comparing its root object, so the
				// matching display slot can be lit.
				rootObj = obj.transform.parent.root.gameObject;
				for (int i = 0; i < 3; i++)
				{
					if (rootObj == polesArray[i])
					{
						displaysArray[i].SetActive(true);
					}
				}
				CheckEnemy();
				missCount++;
				miss.text = "Miss=" + missCount;
				if (missCount >= 10)
				{
					allowGameOver = true;
					countGameOver = Time.time;
				}
				allowWaitShow = true;
				TurnRed();
				Miss.Play();
				allowWaitTime = false;
				waitShowStart = Time.time;
				waitTimePenalty -= 0.1f;
			}
			else if (obj.tag == "Enemy" && !allowWaitShow)
			{
				// If an earlier spin is still running, that pole is snapped to its end rotation
				// before parObj is replaced, so at most one pole spins at a time.
				if (allowRotateTarget)
				{
					Quaternion rotation = parObj.transform.rotation;
					rotation.y = 180;
					parObj.transform.rotation = rotation;
					cumulRot = 0;
				}
				parObj = obj.transform.parent.gameObject;
				allowRotateTarget = true;
				rootObj = obj.transform.parent.root.gameObject;
				// Retagging the root makes CheckEnemy skip this pole when the countdown ends.
				rootObj.tag = "EnemyHit";
				// The score comes from the time left: 1.23 seconds adds 12 points, and "D6" shows
				// a total of 12 as 000012.
				scoreCount += Mathf.RoundToInt(timer * 10);
				score.text = scoreCount.ToString("D6");
				TargetRotate.Play();
				waitTimePenalty += 0.1f;
			}
			// Flips the camera's layer mask for one short flash; TurnCullMask flips it back after
			// turnCullMaskTime.
			cam.cullingMask = ~cam.cullingMask;
			allowTrunCullMask = true;
			waitTurnCullMask = Time.time;
			anim.SetBool("TriggerPressed", true);
			Shot.Play();
		}
	}
	
	public virtual void WaitTime()
	{
		if (allowWaitTime)
		{
			passedTime = Time.time - startWaitTime;
			timer = waitTime - passedTime;
			counterText.text = timer.ToString("F1");
			// When time runs out, every enemy not shot counts as a miss and the three-second
			// result hold begins.
			if (timer < 0)
			{
				CheckEnemy();
				allowWaitTime = false;
				allowWaitShow = true;
				waitShowStart = Time.time;
			}
		}
	}
	
	public virtual void GameOver()
	{
		if (allowGameOver)
		{
			gameOver.SetActive(true);
			// F0 rounds, so 9.6 seconds left shows as "10"; once the value goes below zero, the
			// active scene is reloaded.
			float secondsLeft = 10 - (Time.time - countGameOver);
			if (secondsLeft >= 0)
			{
				gemeOverText.text = "restart in " + secondsLeft.ToString("F0") + " sec";
			}
			else
			{
				SceneManager.LoadScene(SceneManager.GetActiveScene().name);
			}
		}
	}
	
	public virtual void TurnCullMask()
	{
		if (allowTrunCullMask && Time.time - waitTurnCullMask > turnCullMaskTime)
		{
			cam.cullingMask = ~cam.cullingMask;
			allowTrunCullMask = false;
			anim.SetBool("TriggerPressed", false);
		}
	}
	
	public virtual void RotateTarget()
	{
		if (allowRotateTarget)
		{
			// Turns at 1440 degrees per second, so the 1800-degree stop (five full turns) comes
			// after about 1.25 seconds.
			float angle = Time.deltaTime * 1440f;
			cumulRot += angle;
			parObj.transform.Rotate(Vector3.up * angle);
			if (cumulRot > 1800f)
			{
				allowRotateTarget = false;
				Quaternion rotation = parObj.transform.rotation;
				rotation.y = 180;
				parObj.transform.rotation = rotation;
				cumulRot = 0;
				TargetRotate.Stop();
			}
		}
	}
	
	public virtual void CheckEnemy()
	{
		for (int i = 0; i < 3; i++)
		{
			// A pole counts as an enemy when the first child of its first child is tagged Enemy,
			// and it counts as shot when the root is tagged EnemyHit.
			if (polesArray[i].transform.GetChild(0).GetChild(0).gameObject.tag == "Enemy" && polesArray[i].tag != "EnemyHit")
			{
				TurnRed();
				missCount++;
				miss.text = "Miss=" + missCount;
				// A single call can add several misses; each one past the limit restarts the
				// game-over countdown at the current time.
				if (missCount >= 10)
				{
					allowGameOver = true;
					countGameOver = Time.time;
				}
				displaysArray[i].SetActive(true);
				Miss.Play();
				waitTimePenalty -= 0.1f;
			}
		}
	}
	
	public virtual void TurnRed()
	{
		ceilingRend.material = ceilingRedMat;
		wallLightBlueLeft.material = wallDarkRed;
		wallLightBlueRight.material = wallDarkRed;
		wallLightBlueLeftLong.material = wallDarkRed;
		wallLightBlueRightLong.material = wallDarkRed;
		wallLightBlueBack.material = wallDarkRed;
		wallDarkBlueLeft.material = wallLightRed;
		wallDarkBlueRight.material = wallLightRed;
		UpperBar.material = UpperBarRed;
		LowerBar.material = LowerBarRed;
		Background.material = BackgroundRed;
	}
	
	public virtual void WaitShow()
	{
		// Starts once three seconds have passed since waitShowStart, which either a Friendly hit
		// or an expired countdown sets.
		if (allowWaitShow && Time.time - waitShowStart > 3f)
		{
			for (int i = 0; i < 3; i++)
			{
				polesArray[i].transform.GetChild(0).gameObject.SetActive(false);
				polesArray[i].transform.GetChild(2).gameObject.SetActive(false);
				polesArray[i].transform.GetChild(3).gameObject.SetActive(false);
				polesArray[i].transform.GetChild(1).gameObject.SetActive(true);
				displaysArray[i].SetActive(false);
			}
			TurnBlue();
			// The outward journey is measured separately, because mid-to-right can differ from
			// left-to-mid.
			journeyLength = Vector3.Distance(midPositionsArray[0].transform.position, rightPositionsArray[0].transform.position);
			allowMoveTargetsOut = true;
			startTime = Time.time;
			allowWaitShow = false;
			targetShowLoop.Play();
		}
	}
	
	public virtual void TurnBlue()
	{
		ceilingRend.material = ceilingBlue;
		wallLightBlueLeft.material = wallLightBlue;
		wallLightBlueRight.material = wallLightBlue;
		wallLightBlueLeftLong.material = wallLightBlue;
		wallLightBlueRightLong.material = wallLightBlue;
		wallLightBlueBack.material = wallLightBlue;
		wallDarkBlueLeft.material = wallDarkBlue;
		wallDarkBlueRight.material = wallDarkBlue;
		UpperBar.material = UpperBarBlue;
		LowerBar.material = LowerBarBlue;
		Background.material = BackgroundBlue;
	}
	
	public virtual void MoveTargetsOut()
	{
		if (allowMoveTargetsOut)
		{
			float distCovered = (Time.time - startTime) * speed;
			fracJourney = distCovered / journeyLength;
			for (int i = 0; i < 3; i++)
			{
				polesArray[i].transform.position = Vector3.Lerp(midPositionsArray[i].transform.position, rightPositionsArray[i].transform.position, fracJourney);
			}
			if (!(fracJourney < 1))
			{
				allowMoveTargetsOut = false;
				// Finishing the outward slide hands control back to InstTargets, which destroys
				// and respawns the poles on the next frame.
				allowInstTargets = true;
				targetShowLoop.Stop();
			}
		}
	}
	
	public virtual void Start()
	{
	}
	
	public virtual void Update()
	{
		// DrawLaser and GameOver keep running after ten misses, so the aim line and the restart
		// countdown still update while round logic is frozen.
		DrawLaser();
		GameOver();
		if (missCount < 10)
		{
			// CheckInput runs before the phase methods, so a click in a frame acts on obj as it
			// stood before that frame's phase changes.
			CheckInput();
			InstTargets();
			MoveTargetsIn();
			WaitTime();
			RotateTarget();
			WaitShow();
			MoveTargetsOut();
			TurnCullMask();
		}
	}
}
