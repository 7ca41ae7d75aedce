/*
 * Runs an enemy laser through four phases: a warning, a widening, a live phase and a shrinking
 * fade. It kills or grazes the player by the same rectangle-or-ellipse test the player lasers use.
 * SetTime starts the Time coroutine once. Time counts down wait, which also holds Move still, and
 * time, which bounds the laser's life. During the warning size is 0, so Collision cannot hit, and
 * the sprite is a thin 0.06-wide line. notDeleteFlag makes DeleteBullet ignore calls unless time
 * is exactly 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Laser_Enemy : Bullet {
	/// <summary>
	/// Frames of life; SetTime replaces it, and Time counts it down during the widening as well as
	/// the live phase.
	/// </summary>
	private int time = 60 ;
	public int feedoutTime = 30 ;
	
	public int rangeOfDelete;
	/// <summary>
	/// Cooldown in counted frames between graze awards.
	/// </summary>
	private int grazeTime;
	private float length;
	private float width;
	private int collisionShape;
	public bool notDeleteFlag;
	
	private Coroutine timeCoroutine;

	public override void Restart() {
		base.Restart();
		grazeTime = 0 ;

		StartCoroutine(Collision());
	}

	public override void DeleteBullet() {
		if(notDeleteFlag && time != 0){return ;}

		Destroy(gameObject);
	}
	
	protected override IEnumerator Move() {
		while(true){
			yield return null;
			while(allManager.pauseFlag){
				yield return null;
			}

			// Move does not count wait down itself; Time decrements it, so the laser stays in
			// place until the warning ends.
			while(wait > 0){//wait until fire
				yield return null;
				while(allManager.pauseFlag){
					yield return null;
				}
			}

			//degree to arc
			float deltaX = Mathf.Cos(angle * Mathf.Deg2Rad) * speed;
			float deltaY = Mathf.Sin(angle * Mathf.Deg2Rad) * speed;

			//speed
			positionX += deltaX;
			positionY += deltaY;

			if(positionY < maxPosition[0] || positionY > maxPosition[1] || positionX < maxPosition[2] || positionX > maxPosition[3]){
				DeleteBullet();
			}

			//simulate (0,0) to (8,8)
			float[] unityPosition = Actual2Unity(positionX, positionY); //Vector2
			transform.position = new Vector2(unityPosition[0], unityPosition[1]) ;
		}
	}

	protected IEnumerator Collision() {
		while(true){
			// Destroy only takes effect at the end of the frame, so the check ends here itself.
			if(stage == null){//prevent from comparison
				Destroy(gameObject);
				yield break;
			}
					
			float playerPositionX = player.GetPositionX();
			float playerPositionY = player.GetPositionY();
			
			//length between axis and tips of ellipse
			float slope1 = Mathf.Tan(angle * Mathf.Deg2Rad);//slope tan
			float slope2 = Mathf.Tan((angle + 90f) * Mathf.Deg2Rad);//slope tan
			float intercept1 = -slope1 * positionX + positionY;//intercept
			float intercept2 = -slope2 * positionX + positionY;//intercept
			float dif1 = Mathf.Abs(-slope1 * playerPositionX + playerPositionY - intercept1) / Mathf.Sqrt(slope1 * slope1 + 1f);
			float dif2 = Mathf.Abs(-slope2 * playerPositionX + playerPositionY - intercept2) / Mathf.Sqrt(slope2 * slope2 + 1f);
			float length1 = dif1 - (size * width  + player.GetSize()) ;
			float length2 = dif2 - (size * length + player.GetSize()) ;
			if(collisionShape == 0){
				float normalAngle = stage.Atan2(dif2, dif1) ;
				length1 = dif1 - (stage.Cos(normalAngle) * (size * width ) + player.GetSize());
				length2 = dif2 - (stage.Sin(normalAngle) * (size * length) + player.GetSize());
			}

			if(length1 <= 0f && length2 <= 0f){//if hit
				player.StartCoroutine(player.Death()) ;
			}
			else if(length1 <= 16 && length2 <= 16 && grazeTime <= 0){
				stage.AddGraze();
				grazeTime = 7 ;
			}

			//calcurate how many faremes before risk of collosion
			float sumSpeed = player.GetMaxSpeed() + maxSpeed ;
			// The 16-unit graze margin is taken off first, so the check wakes before the player
			// enters graze range. A gap of 56 and a combined speed of 8 give floor(40 / 8) = 5
			// frames.
			collisionWait = Mathf.FloorToInt((Mathf.Min(length1, length2) - 16) / sumSpeed) ;
			collisionWait = Mathf.Max(collisionWait, 1) ;
			
			//wait risky frames
			while(collisionWait > 0){//wait until about to collid
				yield return null;
				// grazeTime only counts down while the check sleeps, once per loop pass.
				grazeTime-- ;
				while(allManager.pauseFlag){
					yield return null;
				}
				

				collisionWait-- ;
				
			}
		}
		
	}

	public void SetShape(float width, float length, int collisionShape){
		this.width = width;
		this.length = length;
		this.collisionShape = collisionShape;

		transform.localScale = new Vector2(width, length);
	}

	protected IEnumerator Time(){
		float defaultWidth = width ;
		float defaultSize = size ;
		int defaultFeedoutTime = feedoutTime ;
		// Size 0 makes the collision radii vanish during the warning.
		size = 0f ;
		SetShape(0.06f, length, collisionShape);

		while(wait > 0){
			yield return null;
			while(allManager.pauseFlag){
				yield return null;
			}
			wait--;
		}

		size = defaultSize ;
		feedoutTime = defaultFeedoutTime ;
		while(feedoutTime > 0){
			// Width grows from 0 toward full: with 30 fade frames, 15 frames left gives half
			// width.
			SetShape(defaultWidth * (1f - 1f * feedoutTime / defaultFeedoutTime), this.length, collisionShape) ;
			time-- ;
			// time also runs during the widening, so a short time or the stage's laser-clear flag
			// can delete the laser here.
			if(stage.laserDeleteFlag || time <= 0){
				DeleteBullet();
			}
			
			yield return null;//feedout perform
			while(allManager.pauseFlag){
				yield return null;
			}
				
			feedoutTime-- ;
		}

		SetShape(defaultWidth, length, collisionShape);
		while(time > 0){
			if(stage.laserDeleteFlag){
				DeleteBullet();
			}
			// A wait raised during the live phase is counted down here, costing an extra frame per
			// pass.
			if(wait > 0){//wait until fire
				wait-- ;
				yield return null;
				while(allManager.pauseFlag){
					yield return null;
				}
			}
			
			yield return null;//wait delete time
			while(allManager.pauseFlag){
				yield return null;
			}

			time-- ;
		}
		
		// Size 0 ends hits for the fade-out, and defaultWidth is re-read so the shrink starts from
		// the current width.
		size = 0f;
		defaultWidth = width ;
		feedoutTime = defaultFeedoutTime ;
		while(feedoutTime > 0){
			// Width shrinks linearly: 15 of 30 frames left gives half the width.
			SetShape(defaultWidth * (1f * feedoutTime / defaultFeedoutTime), this.length, collisionShape) ;
			yield return null;
			while(allManager.pauseFlag){
				yield return null;
			}
			feedoutTime-- ;
		}

		DeleteBullet();
	}

	public void SetTime(int time){//for laser
		this.time = time;

		// Later calls only change time; the Time coroutine already running picks up the new value.
		if(timeCoroutine == null){
			timeCoroutine = StartCoroutine(Time());
		}
	}
}
