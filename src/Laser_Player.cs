/*
 * Runs a player shot laser: it moves along its angle, is destroyed on leaving the play area, and
 * each frame damages every enemy its rectangle or ellipse overlaps, adding score and a hit sound.
 * Restart starts Collision. SetTime starts Time once, which counts time down over unpaused frames
 * and then destroys the laser. Laser_Bomb derives from this class and reuses its fields and Time,
 * while replacing Move, the collision check and the delete rule.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Laser_Player : Bullet {
	/// <summary>
	/// Frames of life used by Time; Laser_Bomb also reads it to block deletion while it is nonzero.
	/// </summary>
	protected int time = 60;
	public int damage;
	protected float length;
	protected float width;
	protected int collisionShape;
	
	protected Coroutine timeCoroutine;
	public override void Restart(){
		base.Restart();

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

			//damage
			damage = Mathf.Max(damage);
			//speed
			positionX += deltaX;
			positionY += deltaY;

			if(positionY < maxPosition[0] || positionY > maxPosition[1] || positionX < maxPosition[2] || positionX > maxPosition[3]){
				DeleteBullet();
				yield break ;
			}

			//simulate (0,0) to (8,8)
			float[] unityPosition = Actual2Unity(positionX, positionY); //Vector2
			transform.position = new Vector2(unityPosition[0], unityPosition[1]) ;
		}
	}

	public override void DeleteBullet(){
		Destroy(gameObject);
	}

	protected virtual IEnumerator Collision() {
		float length1;
		float length2;
		// minCollisionWait is written fresh for each enemy and only feeds collisionWait.
		int minCollisionWait = 1000 ;
		while(true){
			if(stage == null){
				stage = player.stage ;
			}
			minCollisionWait = 1000 ;
			// Starting at 1 and clamping with Min and then Max against 1 leaves collisionWait at
			// exactly 1, so enemies are rescanned every unpaused frame.
			collisionWait = 1 ;
			
					
			Enemy[] enemies = stage.enemies;
			for(int i = 0 ; i < 64 ; ++i){//trace around
				//length between axis and tips of ellipse
				float slope1 = Mathf.Tan(angle * Mathf.Deg2Rad);//slope tan
				float slope2 = Mathf.Tan((angle + 90f) * Mathf.Deg2Rad);//slope tan
				float intercept1 = -slope1 * positionX + positionY;//intercept
				float intercept2 = -slope2 * positionX + positionY;//intercept
				if(enemies[i] != null){
					Enemy enemy = enemies[i];
				
					float posX = enemy.GetPositionX();
					float posY = enemy.GetPositionY();
					// dif1 is the enemy's distance from the laser's axis line, and dif2 its
					// distance from the perpendicular line through the laser's position, each
					// computed as |−m·x + y − b| / √(m² + 1).
					float dif1 = Mathf.Abs(-slope1 * posX + posY - intercept1) / Mathf.Sqrt(slope1 * slope1 + 1f);
					float dif2 = Mathf.Abs(-slope2 * posX + posY - intercept2) / Mathf.Sqrt(slope2 * slope2 + 1f);
					length1 = dif1 - (size * width  + enemy.GetSize()) ;
					length2 = dif2 - (size * length + enemy.GetSize()) ;
					// Shape 0 is an ellipse: each half-axis is scaled by the cosine or sine of the
					// enemy's direction, so a diagonal offset meets a smaller bound than the
					// rectangle's.
					if(collisionShape == 0){
						float normalAngle = stage.Atan2(dif2, dif1) ;
						length1 = dif1 - (stage.Cos(normalAngle) * (size * width ) + enemy.GetSize()) ;
						length2 = dif2 - (stage.Sin(normalAngle) * (size * length) + enemy.GetSize()) ;
					}

					if(length1 <= 0f && length2 <= 0f){//if hit
						// Damage goes through Enemy.Damage, which reduces it for spells, barriers
						// or invincibility.
						enemy.Damage(damage) ;

						// Integer division: damage 250 adds (2 + 1) × 10 = 30.
						allManager.ScoreAdd((damage / 100 + 1) * 10) ;
						
						allManager.soundController.PlaySoundEffect(1) ;
					}

					//calcurate how many faremes before risk of collosion
					float sumSpeed = enemy.GetMaxSpeed() + maxSpeed ;
					minCollisionWait = Mathf.FloorToInt((Mathf.Min(length1, length2) + 12) / sumSpeed) ;
					collisionWait = Mathf.Min(collisionWait, minCollisionWait) ;
					collisionWait = Mathf.Max(collisionWait, 1) ;
				}
				
			}
			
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

	/// <summary>
	/// Stores the shape for the collision test and scales the sprite, x by width and y by length.
	/// </summary>
	public void SetShape(float width, float length, int collisionShape){
		this.width = width;
		this.length = length;
		this.collisionShape = collisionShape;

		transform.localScale = new Vector2(width, length);
	}

	protected IEnumerator Time(){
		float defaultWidth = width ;
		float defaultSize = size ;
		size = 0f ;
		// Both SetShape calls run in the same frame, so the laser keeps its original width and
		// size while time counts down.
		SetShape(0.06f, length, collisionShape);
		size = defaultSize ;
		SetShape(defaultWidth, length, collisionShape);

		while(time > 0){
			yield return null;
			while(allManager.pauseFlag){
				yield return null;
			}

			time-- ;
		}

		size = 0f;
		DeleteBullet();
	}

	public void SetTime(int time){//for laser
		this.time = time;

		// Only the first call starts Time; later calls just reset the remaining frames.
		if(timeCoroutine == null){
			timeCoroutine = StartCoroutine(Time());
		}
	}
}
