/*
 * Runs one stage script as a coroutine. An enemy flies in and then, until its points run out,
 * fires alternating curving rings and spiral bursts, while a second coroutine fires aimed shots on
 * higher difficulties. Every wait counts frames that do not advance while allManager.pauseFlag is
 * set. When the enemy is down, the stage waits 300 more frames and calls allManager.Clear.
 */
using UnityEngine;
using System.Collections;

public class PseudoStage : StageBasic 
{
	/// <summary>
	/// Finds the canvas and the manager by tag before the script starts, because both coroutines
	/// read allManager.
	/// </summary>
	protected override void Start () 
	{
		canvas = GameObject.FindGameObjectWithTag ("Canvas");
		allManager = GameObject.FindGameObjectWithTag ("GameController").GetComponent<AllManager> ();
		StartCoroutine (StageMain ());
	}

	protected IEnumerator StageMain () 
	{
		yield return null;
		yield return null;

		Enemy enemy = CreateEnemy (640, 0, 0, true);
		enemy.MoveToPosition (385, 247, 60);

		// Waits out the 60-frame move; x and y below are read once, so all later shots come from
		// this spot.
		for (int i = 0; i < 60; i++)
		{
			yield return null;

			while (allManager.pauseFlag)
				yield return null;
		}

		float x = enemy.GetPositionX ();
		float y = enemy.GetPositionY ();
		float angle = 0;
		int point = 0;

		// Sets the frames of rest after each full cycle: 15, 10 and 5 for difficulty 1 to 3, and
		// 20 for any other value.
		switch (allManager.difficulty)
		{
			case 1:
				point = 15;
				break;
			case 2:
				point = 10;
				break;
			case 3:
				point = 5;
				break;
			default:
				point = 20;
				break;
		}

		// Sets the bullets per ring to 4*(difficulty+1), at least 8; difficulty 2 gives 12, and
		// difficulty 0 or 1 gives 8.
		int number = 4 * (allManager.difficulty + 1);
		number = Mathf.Max (number, 8);
		int changeColor = 0;

		StartCoroutine (Jikinerai (enemy));

		while (enemy.nowPoint > 0)
		{
			float acceleration = 0.1f;

			// Fires seven rings aimed at the player, each turned 8 degrees further back.
			// Acceleration falls from 0.1 to 0.04, and the gaps are 10/(i+1) frames: 10, 5, 3, 2,
			// 2, 1, 1.
			for (int i = 0; i < 7; i++)
			{
				angle = Atan2 (player.GetPositionY () - y, player.GetPositionX () - x) - i * 8;
				changeColor = 0;

				for (int j = 0; j < number; j++)
				{
					Bullet bullet = CreateBullet (x, y, 1, angle, 33, changeColor);
					bullet.SetSpeed (1, 1, 30);
					bullet.SetAcceleration (acceleration);
					bullet.SetAngularVelocity (acceleration * (allManager.difficulty + 2));
					changeColor += 6;
					angle += 360f / number;
				}

				for (int j = 0; j < 10 / (i + 1); j++)
				{
					yield return null;

					while (allManager.pauseFlag)
						yield return null;
				}

				acceleration -= 0.01f;
			}

			for (int i = 0; i < 5; i++)
			{
				yield return null;

				while (allManager.pauseFlag)
					yield return null;
			}

			float placeAngle = 0;

			// In the burst phase, each of number steps places 7 bullets on a circle of radius 32
			// around the enemy, 5 frames apart. The base angle turns back 30 degrees and the
			// placement offset grows by 27 each step.
			for (int i = 0; i < number; i++)
			{
				angle -= 30;
				angle %= 360;
				changeColor = 0;
				placeAngle += 27;

				for (int j = 0; j < 7; j++)
				{
					Bullet bullet = CreateBullet (x + Cos (angle + placeAngle) * 32, y + Sin (angle + placeAngle) * 32, 0, angle - 192, 1, changeColor);
					bullet.SetSpeed (0, 0, 5);
					bullet.SetAcceleration (0.05f);
					changeColor += 2;
					angle += 360f / 7;
				}

				for (int j = 0; j < 5; j++)
				{
					yield return null;

					while (allManager.pauseFlag)
						yield return null;
				}
			}

			for (int i = 0; i < point; i++)
			{
				yield return null;

				while (allManager.pauseFlag)
					yield return null;
			}
		}

		for (int i = 0; i < 300; i++)
		{
			yield return null;

			while (allManager.pauseFlag)
				yield return null;
		}

		allManager.Clear ();
	}

	IEnumerator Jikinerai (Enemy enemy)
	{
		for (int i = 0; i < 120; i++)
		{
			yield return null;

			while (allManager.pauseFlag)
				yield return null;
		}

		// Difficulty 0 gets no aimed shots; otherwise one fires every 48 - 8*difficulty frames,
		// which is 40 on difficulty 1 and 24 on difficulty 3.
		if (allManager.difficulty < 1)
			yield break;

		float x = enemy.GetPositionX ();
		float y = enemy.GetPositionY ();
		float angle = 0;
		int point = 48 - allManager.difficulty * 8;

		while (enemy.nowPoint > 0)
		{
			angle = Atan2 (player.GetPositionY () - y, player.GetPositionX () - x);
			CreateBullet (x, y, 5, angle, 31, 3);
		
			for (int i = 0; i < point; i++)
			{
				yield return null;

				while (allManager.pauseFlag)
					yield return null;
			}
		}
	}
}
