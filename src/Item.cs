/*
 * Turns a pickup into a homing bullet that speeds toward the player and, on touching, adds score
 * plus lives or bombs (whole or pieces) before deleting itself. Restart arms a speed range of 0 to
 * 10 with acceleration 0.5 and starts Collision. Update starts Move whenever the item is not
 * deleted and no move coroutine is held.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Item : Bullet {
	public int score;
	public bool bombItem;
	public bool playerItem;
	public bool pieceFlag;

	public override void Restart(){
		base.Restart();
		
		SetSpeed(0f, 0f, 10f);
		StartCoroutine(Collision());
		SetAcceleration(0.5f);
		debugstr = "";
	}

	private void Update(){
		if(!deletedFlag && moveCoroutine == null){
			moveCoroutine = StartCoroutine(Move()) ;
		}
	}

	public override void DeleteBullet() {
		base.DeleteBullet();
	}

	public override void SetAcceleration(float newAcceleration){
		// Returning on an unchanged value keeps a second Accelerate coroutine from starting
		// alongside the running one. The start is also skipped on an inactive object, where Unity
		// refuses coroutines.
		if(acceleration == newAcceleration){
			return ;// accelerate coroutine continue
		}
		acceleration = newAcceleration;

		if(acceleration != 0f){
			if(!gameObject.activeSelf){return ;}
			StartCoroutine(Accelerate()) ;
		}
	}

	protected override IEnumerator Move() {
		while(true){
			yield return null;
			while(allManager.pauseFlag){
				yield return null;
			}

			//set destination when speed 0
			if(speed == 0f){
				SetMaxSpeed(10f);
				SetAcceleration(0.5f) ;
			}

			//search player position
			angle = stage.Atan2(player.GetPositionY() - positionY, player.GetPositionX() - positionX);

			//angle to arc
			float deltaX = Mathf.Cos(angle * Mathf.Deg2Rad) * speed;
			float deltaY = Mathf.Sin(angle * Mathf.Deg2Rad) * speed;

			//speed
			positionX += deltaX;
			positionY += deltaY;

			// Leaving the bounds deletes the item, but this loop keeps running.
			if(positionY < maxPosition[0] || positionY > maxPosition[1] || positionX < maxPosition[2] || positionX > maxPosition[3]){
				DeleteBullet();
			}

			//simulate (0,0) to (8,8)
			float[] unityPosition = Actual2Unity(positionX, positionY); //Vector2
			transform.position = new Vector2(unityPosition[0], unityPosition[1]) ;
		}
	}

	protected IEnumerator Collision() {
		// The first check waits one unpaused frame.
		yield return null;
		while(allManager.pauseFlag){
			yield return null;
		}

		while(true){
			float playerPositionX = player.GetPositionX();
			float playerPositionY = player.GetPositionY();
			float difX = playerPositionX - positionX;
			float difY = playerPositionY - positionY;
            
			float length = Mathf.Sqrt(difX * difX + difY * difY) ;
			// The player's size is scaled by 100 here, giving a far wider pickup radius than the
			// hit radius Enemy uses.
			length -= size + (player.GetSize() * 100) ;
			//if hit
			if(length <= 0f){
				// 5000 marks an item whose score is computed. With gotSpellCard 2 and graze 15:
				// floor(3² × √16) = 36, times 10 gives 360.
				if(score == 5000){//item zero
					score = Mathf.FloorToInt(Mathf.Pow(allManager.gotSpellCard + 1, 2) * Mathf.Sqrt(allManager.graze + 1)) * 10 ;
				}
				allManager.ScoreAdd(score);
				if(playerItem){
					if(pieceFlag){
						player.AddPlayerPiece();
					}
					else{
						player.AddPlayer();
					}
				}
				if(bombItem){
					if(pieceFlag){
						player.AddBombPiece();
					}
					else{
						player.AddBomb();
					}
				}
				DeleteBullet();
				// Ending the coroutine stops any second pickup of the same item.
				yield break ;
			}

			yield return null;
			while(allManager.pauseFlag){
				yield return null;
			}
		}
		
	}
}
