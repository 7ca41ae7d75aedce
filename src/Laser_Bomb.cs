/*
 * Runs the player's bomb laser: it moves along its angle, hits every enemy it overlaps, and turns
 * overlapping enemy bullets marked deleteToBomb into items. The hit test measures a target's
 * distance from the laser's axis line against size × width, and its distance from the
 * perpendicular line through the laser's position against size × length. DeleteBullet does nothing
 * until the inherited time counter reaches 0. Leaving the play area therefore ends movement, but
 * the laser stays until Time from Laser_Player deletes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Laser_Bomb : Laser_Player {
	public override void Restart() {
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

			damage = Mathf.Max(damage);
			//speed
			positionX += deltaX;
			positionY += deltaY;

			// yield break ends movement; because DeleteBullet is blocked while time is nonzero,
			// the object remains where it stopped.
			if(positionY < maxPosition[0] || positionY > maxPosition[1] || positionX < maxPosition[2] || positionX > maxPosition[3]){
				DeleteBullet();
				yield break;
			}

			//simulate (0,0) to (8,8)
			float[] unityPosition = Actual2Unity(positionX, positionY); //Vector2
			transform.position = new Vector2(unityPosition[0], unityPosition[1]) ;
		}
	}

	public override void DeleteBullet(){
		if(time != 0){return ;}

		Destroy(gameObject);
	}

	protected override IEnumerator Collision() {
		while(true){
			// stage may still be unset when this starts, so it is taken from the player.
			if(stage == null){
				stage = player.stage ;
			}
			collisionWait = 1 ;
			Enemy[] enemies = stage.enemies;
			// All 64 enemy slots are scanned; empty slots are skipped.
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
					// Point-to-line distance |−m·x + y − b| / √(m² + 1): dif1 is measured from the
					// laser's axis, dif2 from the perpendicular line through its position.
					float dif1 = Mathf.Abs(-slope1 * posX + posY - intercept1) / Mathf.Sqrt(slope1 * slope1 + 1f);
					float dif2 = Mathf.Abs(-slope2 * posX + posY - intercept2) / Mathf.Sqrt(slope2 * slope2 + 1f);
					float length1 = dif1 - (size * width  + enemy.GetSize()) ;
					float length2 = dif2 - (size * length + enemy.GetSize()) ;
					// Shape 0 treats the laser as an ellipse, scaling each half-axis by the cosine
					// or sine of the target's direction from the centre; other shapes keep the
					// rectangle test above.
					if(collisionShape == 0){
						float normalAngle = stage.Atan2(dif2, dif1) ;
						length1 = dif1 - (stage.Cos(normalAngle) * (size * width ) + enemy.GetSize()) ;
						length2 = dif2 - (stage.Sin(normalAngle) * (size * length) + enemy.GetSize()) ;
					}

					if(length1 <= 0f && length2 <= 0f){//if hit
						// A barrier enemy takes no bomb damage, but the score and sound below are
						// still granted for the hit.
						if(!enemy.BombBarrier){
							int bombDamage ;
							if(enemy.spellFlag){
								// Example: damage 100 gives 150 against a spell and 200 otherwise.
								// Enemy.Damage then divides the spell case by 5, leaving 30.
								bombDamage = Mathf.FloorToInt(damage * 1.5f) ;
							}
							else{
								bombDamage = Mathf.FloorToInt(damage * 2f);
							}
							enemy.Damage(bombDamage) ;
						}

						// Integer division: damage 2500 scores (2 + 1) × 10 = 30.
						allManager.ScoreAdd((damage / 1000 + 1) * 10) ;

						allManager.soundController.PlaySoundEffect(1) ;
						
					}

					//calcurate how many faremes before risk of collosion
					float sumSpeed = enemy.GetMaxSpeed() + maxSpeed ;
					int minCollisionWait = Mathf.FloorToInt((Mathf.Min(length1, length2) + 12) / sumSpeed) ;
					collisionWait = Mathf.Min(collisionWait, minCollisionWait) ;
					// collisionWait starts at 1, and taking Min and then Max with 1 holds it at
					// exactly 1, so both scans repeat every unpaused frame.
					collisionWait = Mathf.Max(collisionWait, 1) ;
				}
				
			}

			Bullet[] bullets = stage.bullets;
			for(int j = 0 ; j < 2048 ; ++j){
				Bullet bullet = bullets[j];
				// Only live bullets flagged deleteToBomb can be cleared by the bomb.
				if(bullet == null || bullet.deletedFlag || !bullet.deleteToBomb){continue ;}

				float slope1 = Mathf.Tan(angle * Mathf.Deg2Rad);//slope tan
				float slope2 = Mathf.Tan((angle + 90f) * Mathf.Deg2Rad);//slope tan
				float intercept1 = -slope1 * positionX + positionY;//intercept
				float intercept2 = -slope2 * positionX + positionY;//intercept

				float posX = bullet.GetPositionX();
				float posY = bullet.GetPositionY();
				float dif1 = Mathf.Abs(-slope1 * posX + posY - intercept1) / Mathf.Sqrt(slope1 * slope1 + 1f);
				float dif2 = Mathf.Abs(-slope2 * posX + posY - intercept2) / Mathf.Sqrt(slope2 * slope2 + 1f);
				float length1 = dif1 - (size * width  + bullet.GetSize()) ;
				float length2 = dif2 - (size * length + bullet.GetSize()) ;
				if(collisionShape == 0){
					float normalAngle = stage.Atan2(dif2, dif1) ;
					length1 = dif1 - (stage.Cos(normalAngle) * (size * width) + bullet.GetSize());
					length2 = dif2 - (stage.Sin(normalAngle) * (size * length) + bullet.GetSize());
				}

				if(length1 <= 0f && length2 <= 0f){//if hit
					bullet.DeleteBullet();

					// An item is spawned only if the bullet's own DeleteBullet actually marked it
					// deleted.
					if(bullet.deletedFlag){
						Bullet newItem = stage.CreateItem(posX, posY, 57, 5) ;
						newItem.SetAlpha(191);
						newItem.SetLayer(48) ;
					}
				}
				else{
					//calcurate how many faremes before risk of collosion
					float sumSpeed = bullet.GetMaxSpeed() + maxSpeed ;
					int minCollisionWait = Mathf.FloorToInt((Mathf.Min(length1, length2) + 12) / sumSpeed) ;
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
}
