/*
 * Moves this object sideways within a band of x from -DISPLACEMENT_LIMIT to DISPLACEMENT_LIMIT,
 * driven by touch drags, device tilt and the arrow keys, and handles what it catches through
 * trigger contacts. Each frame, Update gathers a horizontal offset in movXPos from touches and
 * keys, while tilt writes the position directly, and then it applies the offset with Translate.
 * OnTriggerEnter reports each tagged catch to the shared GameScript, plays one of its sounds,
 * removes the caught object and spawns an effect where it was. The object destroys itself once
 * GameScript reports game over.
 */
using UnityEngine;

public class HandScript : MonoBehaviour {
	/// <summary>
	/// Combined with the negation in Update, this gives a velocity of 6 times acceleration.x, so a
	/// tilt of 0.5 moves the object at 3 units per second.
	/// </summary>
	private const float ACCELERATION_CONSTANT = -6f;
	
	private float SPEED = 2.0f;
	private float DISPLACEMENT_LIMIT = 1.3f;

	public GameScript gameScript;
	public GameObject goodEffect;
	public GameObject badEffect;
	/// <summary>
	/// Set by a touch that began on this object's collider and cleared when any touch ends; drags
	/// move the object only while it is set.
	/// </summary>
	private bool selected=false;
	private GameObject effect;

	// Use this for initialization
	void Start () {
		selected=false;
	
	}
	
	// Update is called once per frame
	void Update () {
		Rigidbody rigidbody =  GetComponent("Rigidbody") as Rigidbody;
		rigidbody.WakeUp();
		// The offset for this frame starts at zero, so the object stays put unless a drag or a key
		// sets it.
		Vector3 movXPos = new Vector3();
		foreach(Touch toque in Input.touches)
		{				
				if(toque.phase == TouchPhase.Began)
				{
					Ray ray = Camera.main.ScreenPointToRay(toque.position);
				    RaycastHit hit;
					// Casts up to 100 units; only a hit on this object's own collider selects it.
					if(Physics.Raycast(ray,out hit,100))
					{
						if(hit.collider.gameObject == gameObject)
						{
							selected=true;
						}
					}
				}
				else
				if(toque.phase == TouchPhase.Moved)
				{
					if(selected)
					{
						// The object's camera-space depth makes the finger's screen point map into
						// the object's plane, and the clamped x minus the current x is the offset
						// that puts the object under the finger. With several moving touches, the
						// last one processed wins.
						Vector3 gameObjectDepth=Camera.main.transform.InverseTransformPoint(transform.position);
						Vector3 vector = Camera.main.ScreenToWorldPoint(new Vector3(toque.position.x,toque.position.y,gameObjectDepth.z));
						movXPos.x = Mathf.Clamp(vector.x,-DISPLACEMENT_LIMIT,DISPLACEMENT_LIMIT)-transform.position.x;
					}
				}
				else				
				if(toque.phase == TouchPhase.Ended)
				{
					selected=false;
				}
		}
		
		// A dead zone of ±0.1 ignores small tilts. For example, a tilt of 0.5 at a deltaTime of
		// 0.02 gives 3 × 0.02 = 0.06 units, which is clamped to the band and written straight to
		// the position instead of going through movXPos.
		if(Input.acceleration.x>0.1f || Input.acceleration.x<-0.1f)
		{
				float targetVelocity = -Input.acceleration.x * ACCELERATION_CONSTANT;
				float targetDisplacement = targetVelocity * Time.deltaTime;
				float newXPos = transform.position.x + targetDisplacement;
				Vector3 myPos = transform.position;				
				if(newXPos < -DISPLACEMENT_LIMIT)
				{
					newXPos = -DISPLACEMENT_LIMIT;					
				}
				if(newXPos > DISPLACEMENT_LIMIT)
				{
					newXPos = DISPLACEMENT_LIMIT;
				}
				myPos.x = newXPos;				
				transform.position = myPos;
				Debug.Log(myPos.x);
		}
		if(Input.GetKey(KeyCode.LeftArrow))
		{
			float displacement = SPEED * Time.deltaTime;
			float nextTranslatePosition = transform.position.x - displacement;				
			// The arrow step is SPEED × deltaTime, for example 2 × 0.02 = 0.04. At x = -1.28 that
			// step would reach -1.32, so the offset shrinks to -0.02 to stop exactly at the limit.
			// The left arrow assigns the offset, replacing any drag offset.
			if(nextTranslatePosition < -DISPLACEMENT_LIMIT)
			{				
				movXPos.x = -DISPLACEMENT_LIMIT - transform.position.x;	
			}
			else
			{
				movXPos.x = -displacement;
			}
		}
		
		if(Input.GetKey(KeyCode.RightArrow))
		{
			float displacement = SPEED * Time.deltaTime;
			float nextTranslatePosition = transform.position.x + displacement;			
			if(nextTranslatePosition > DISPLACEMENT_LIMIT)
			{
				movXPos.x = DISPLACEMENT_LIMIT - transform.position.x;	
			}
			else
			{				
				// The right arrow adds to the offset already set, so with both arrows held the
				// steps cancel: -0.04 + 0.04 = 0.
				movXPos.x += displacement;
			}
		}
		
		transform.Translate(movXPos);		
		// Checked after the move, every frame.
		if(gameScript.bGameOver)
		{
			Destroy(gameObject);	
		}
			
	}

	
	/// <summary>
	/// Tags not listed here are ignored. Each branch reads the other object's position before
	/// destroying it and keeps only the latest spawned effect in the effect field.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("Monster"))
		{		
			MonsterScript monsterScript =  other.GetComponent("MonsterScript") as MonsterScript;
			// IsCollected decides both what is reported and which sound plays.
			gameScript.AddTrappedMonster(monsterScript.IsCollected(),monsterScript.GetIdMonster());
			if(monsterScript.IsCollected())
				gameScript.soundCollectedMonster.Play();
			else
				gameScript.soundItem.Play();
			Vector3 effectPos = other.transform.position;
			Destroy(other.gameObject);
			effect = Instantiate(goodEffect,effectPos, Quaternion.identity) as GameObject;

		}
		else if(other.CompareTag("Poison"))
		{
			gameScript.QuitOpportunity();
			gameScript.soundItem.Play();
			Vector3 effectPos = other.transform.position;
			Destroy(other.gameObject);	
			effect = Instantiate(badEffect,effectPos, Quaternion.identity) as GameObject;
		}
		else if(other.CompareTag("Bonus"))
		{
			gameScript.AddBonus();
			gameScript.soundItem.Play();
			Vector3 effectPos = other.transform.position;
			Destroy(other.gameObject);
			effect = Instantiate(goodEffect,effectPos, Quaternion.identity) as GameObject;
		}
		else if(other.CompareTag("Malus"))
		{
			gameScript.AddMalus();
			gameScript.soundItem.Play();
			Vector3 effectPos = other.transform.position;
			Destroy(other.gameObject);
			effect = Instantiate(badEffect,effectPos, Quaternion.identity) as GameObject;
		}
		else if(other.CompareTag("Opport"))
		{
			gameScript.AddOpport();
			gameScript.soundItem.Play();
			Vector3 effectPos = other.transform.position;
			Destroy(other.gameObject);	
			effect = Instantiate(goodEffect,effectPos, Quaternion.identity) as GameObject;
		}
	}

}
