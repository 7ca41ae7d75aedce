/*
 * Moves an enemy by angle and speed inside a clamped play area, checks it against the player by
 * circle distance, and subtracts damage from its point total. Start copies the bomb count from
 * allManager and launches Collision. Collision kills the player on contact and then sleeps for as
 * many frames as the two could not close the gap in at their maximum speeds. The speed setters
 * zero collisionWait, so that sleep ends after the current frame and the gap is measured again at
 * the new speed. BossShot plays a 60-frame effect and sets deathFlag so contact no longer kills,
 * then destroys the enemy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy : Basic {
	public PlayerController player;
	public int maxPoint = 3000;
	public int nowPoint = 3000;
	protected int collisionWait;
	public int bombCount;
	public GameObject effect;
	protected bool deathFlag;
	protected bool invincibleFlag;
	public bool spellFlag;
	public bool BombBarrier;
	
	public override void Start(){
		base.Start();

		deathFlag = false;
		bombCount = allManager.bombCount;
		StartCoroutine(Collision());
	}

	protected override IEnumerator Move() {
		while(true){
			yield return null;
			while(allManager.pauseFlag){
				yield return null;
			}

			//degree to arc
			float deltaX = Mathf.Cos(angle * Mathf.Deg2Rad) * speed;
			float deltaY = Mathf.Sin(angle * Mathf.Deg2Rad) * speed;

			//speed
			positionX += deltaX;
			positionY += deltaY;

			// maxPosition holds min Y, max Y, min X and max X in that order; unlike the bullets,
			// the enemy is clamped to the edge rather than deleted.
			if(positionY < maxPosition[0]){
				positionY = maxPosition[0];
			}
			else if(positionY > maxPosition[1]){
				positionY = maxPosition[1];
			}
			if(positionX < maxPosition[2]){
				positionX = maxPosition[2];
			}
			else if(positionX > maxPosition[3]){
				positionX = maxPosition[3];
			}

			//simulate (0,0) to (8,8)
			float[] unityPosition = Actual2Unity(positionX, positionY); //Vector2
			transform.position = new Vector2(unityPosition[0], unityPosition[1]) ;
		}
	}

	protected IEnumerator Collision() {
		while(true){
			float playerPositionX = player.GetPositionX();
			float playerPositionY = player.GetPositionY();
			float difX = playerPositionX - positionX;
			float difY = playerPositionY - positionY;

			float length = Mathf.Sqrt(difX * difX + difY * difY) ;
			// Subtracting both radii turns centre distance into the gap between the circles; zero
			// or below means they overlap.
			length -= size + player.GetSize() ;
			//if hit
			if(length <= 0f && !deathFlag){
				player.StartCoroutine(player.Death()) ;
			}

			//calcurate how many faremes before risk of collosion
			float sumSpeed = player.GetMaxSpeed() + maxSpeed ;
			// Example: a gap of 30 and a combined max speed of 5 give 6 frames, during which
			// neither side can close the gap. A negative gap floors below 1 and is raised to 1, so
			// the check repeats next frame.
			collisionWait = (int)Mathf.Floor(length / sumSpeed) ;
			collisionWait = Mathf.Max(collisionWait, 1) ;

			//wait risky frames
			while(collisionWait > 0){//wait until about to collid
				yield return null;
				while(allManager.pauseFlag){
					yield return null;
				}

				collisionWait-- ;
				
			}
		}
		
	}

	public virtual void Damage(int damage){//for some enemy
		if(invincibleFlag){return ;}

		// Integer division, so 7 becomes 1 and any damage under 5 becomes 0.
		if(spellFlag){ damage /= 5 ;}

		// The barrier only lets damage through while the player's bomb is active.
		if(BombBarrier && !player.bombUseFlag){ damage = 0 ;}

		nowPoint -= damage ;
	}

	public virtual void SetPoint(int newPoint){
		nowPoint = newPoint ;
	}
	public virtual void SetMaxPoint(int newPoint){
		maxPoint = newPoint ;
	}

	public void BossShot() {
		StartCoroutine(ShotEffect()) ;
	}
	
	protected virtual IEnumerator ShotEffect(){//post death life
		deathFlag = true ;
		GameObject shotEffect = Instantiate(effect, transform.position, transform.rotation) ;
		ParticleSystem particle = shotEffect.GetComponent<ParticleSystem>();

		allManager.soundController.PlaySoundEffect(10) ;
		GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
		// Paused frames are spent inside a single iteration with the particles paused, so the
		// effect lasts 60 unpaused frames.
		for(int i = 0 ; i < 60 ; i++){
			yield return null;

			if(allManager.pauseFlag){
				particle.Pause();
				while(allManager.pauseFlag){
					yield return null;
				}
				particle.Play();
			}
		}

		Destroy(shotEffect, 0f);
		GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
		Destroy (gameObject, 0f);
	}

	public void SetInvincible(bool flag){
		invincibleFlag = flag ;
	}

	public bool GetDeathFlag(){
		return deathFlag ;
	}

	public override void SetSpeed(float newSpeed){
		speed = newSpeed;
		maxSpeed = newSpeed;
		minSpeed = newSpeed;

		collisionWait = 0 ;// re caluc when speed changed
	}
	public override void SetSpeed(float newSpeed, float newMinSpeed, float newMaxSpeed){
		speed = newSpeed;
		maxSpeed = newMaxSpeed;
		minSpeed = newMinSpeed;

		collisionWait = 0 ;
	}
	public override void SetMinSpeed(float newMinSpeed){
		minSpeed = newMinSpeed;
		// Raising the minimum lifts the current speed to it if it is below; SetMaxSpeed lowers it
		// the same way.
		speed = Mathf.Max(speed, minSpeed);

		collisionWait = 0 ;
	}
	public override void SetMaxSpeed(float newMaxSpeed){
		maxSpeed = newMaxSpeed;
		speed = Mathf.Min(speed, maxSpeed);

		collisionWait = 0 ;
	}
}
