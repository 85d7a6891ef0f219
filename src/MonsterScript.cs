/*
 * Moves a falling item down by speed times deltaTime each frame and spins it about z. The item is
 * destroyed once it drops below y -3 or once its game's bGameOver is set, so gameScript must be
 * assigned before its first Update. Speed, spin, look and monster id are set from outside; the
 * collected flag is only stored, for others to read.
 */
using UnityEngine;

//Objeto que cae: monstruo, veneno, bonus, malus u oportunidad
public class MonsterScript : MonoBehaviour {
	private const float LIMIT_Y = -3f;

	public GameScript gameScript;
	private float speed;
	private float rotationSpeed;
	private bool collected;
	private int idMonster;

	// Update is called once per frame
	void Update () {
		Vector3 position = transform.position;
		position.y -= speed * Time.deltaTime;
		transform.position = position;
		transform.Rotate(0, 0, rotationSpeed * Time.deltaTime);
		if(position.y < LIMIT_Y || gameScript.bGameOver){
			Destroy(gameObject);
		}
	}

	public void SetSpeed(float speed){
		this.speed = speed;
	}

	public void SetRotationSpeed(float rotationSpeed){
		this.rotationSpeed = rotationSpeed;
	}

	public void SetMaterial(Material material){
		GetComponent<Renderer>().material = material;
	}

	public void SetTexture(Texture texture){
		GetComponent<Renderer>().material.mainTexture = texture;
	}

	public void SetCollected(bool collected){
		this.collected = collected;
	}

	public bool IsCollected(){
		return collected;
	}

	public void SetIdMonster(int idMonster){
		this.idMonster = idMonster;
	}

	public int GetIdMonster(){
		return idMonster;
	}
}
