/*
 * Tests stage gimmicks by building them with Make inside a booted game or a running stage, then
 * checking positions, rotations, velocities and activation after set amounts of time. It covers
 * moving floors, rotators, contact gimmicks that push the droid, triggers that start other
 * gimmicks, and the looping floor. Hit fakes a collision with the droid, and Asset registers
 * objects as "Test/" prefabs for gimmicks that copy them.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>ステージの仕掛け。ステージに置かれるように、遊んでいるステージの中に組み立てる</summary>
public class GimmickTests : GameTest
{
	/// <summary>
	/// Compares floats within a tolerance, because frame steps make the timed positions inexact.
	/// </summary>
	static void Near(float expected, float actual, float tolerance = 0.1f)
	{
		Assert.True(Math.Abs(expected - actual) <= tolerance, "expected " + expected + " got " + actual);
	}

	static GameObject Asset(string name, params Type[] components)
	{
		GameObject go = null;
		// The object is built inside StandIn.Build and registered as prefab "Test/" + name, so a
		// gimmick that is given it can instantiate copies.
		StandIn.Build(() => { go = new GameObject(name, components); StandIn.Prefabs["Test/" + name] = go; });
		return go;
	}

	[Fact]
	public void MovingFloorsFollowTheirPaths()
	{
		Boot();
		var byAmount = Make<GimmickMoveByAmount>("ByAmount", g =>
		{
			Set(g, "speed", 4f);
			// END_TYPE is a non-public nested enum, so its REVERSE value is looked up through
			// reflection.
			Set(g, "endType", Enum.Parse(typeof(GimmickMoveByAmount).GetNestedType("END_TYPE", System.Reflection.BindingFlags.NonPublic), "REVERSE"));
			// At speed 4 the first 2-unit step takes 0.5 s, so x is about 1 at 0.25 s. The floor
			// then rests 0.5 s at (2, 0) before moving down 2.
			Set(g, "moveAmountList", new[] { new MoveParam { amount = new Vector2(2f, 0f), interval = 0.5f }, new MoveParam { amount = new Vector2(0f, -2f) } });
		});
		// The slide offset follows the PingPong value times direction (4, 0); the value rises to 1
		// over 1 s, so x is about 1 after 0.25 s.
		var slide = Make<GimmickFloorUniformSlide>("Slide", g => { Set(g, "direction", new Vector2(4f, 0f)); Set(g.GetComponent<PingPong>(), "maxValue", 1f); Set(g.GetComponent<PingPong>(), "duration", 1f); Set(g.GetComponent<PingPong>(), "interval", 0.5f); }, typeof(PingPong));
		// Waits 0.5 s before moving −2 in x over 1 s, so it has not moved by 0.25 s.
		var interval = Make<GimmickIntervalMove>("Interval", g => { Set(g, "interval", 0.5f); Set(g, "moveTime", 1f); Set(g, "amountX", -2f); });
		var escalator = Make<GimmickEscalator>("Escalator", g => { Scenes.Child(g.gameObject, "Move"); Scenes.Child(g.gameObject, "End"); });
		// y follows sin(speed × t) × 1; with speed π, y reaches 1 at t = 0.5 s.
		var sin = Make<GimmickSinMove>("Sin", g => { Set(g, "speed", Mathf.PI); Set(g, "amount", new Vector2(0f, 1f)); });

		StandIn.Run(0.25f);
		Near(1f, byAmount.transform.localPosition.x);
		Near(1f, slide.transform.localPosition.x, 0.15f);
		Assert.Equal(0f, interval.transform.localPosition.x);   // interval を待つ
		Near(0.5f, escalator.transform.GetChild(2).localPosition.x, 0.1f);   // 段は (2, 1) の向きに
		Near(0.25f, escalator.transform.GetChild(2).localPosition.y, 0.05f);
		// The Move child is hidden once the escalator starts.
		Assert.False(escalator.transform.Find("Move").gameObject.activeSelf);
		StandIn.Run(0.25f);
		Near(1f, sin.transform.localPosition.y, 0.05f);

		StandIn.Run(0.2f);
		Assert.Equal(new Vector3(2f, 0f, 0f), byAmount.transform.localPosition);   // 止まって待つ
		Assert.True(interval.transform.localPosition.x < -0.5f);
		RunUntil(() => byAmount.transform.localPosition == new Vector3(2f, -2f, 0f), 2f);
		RunUntil(() => byAmount.transform.localPosition == new Vector3(2f, 0f, 0f), 2f);   // 逆にたどって戻る

		// 上がりきったら interval 待って下がる
		RunUntil(() => slide.GetComponent<PingPong>().value == 1f, 3f);
		StandIn.Run(0.4f);
		// After reaching 1, the value stays there for at least 0.4 s and is falling by 0.8 s.
		Assert.Equal(1f, slide.GetComponent<PingPong>().value);
		StandIn.Run(0.4f);
		Assert.True(slide.GetComponent<PingPong>().value < 1f);
	}

	[Fact]
	public void RotatingGimmicksTurnAndPause()
	{
		Boot();
		// Turns 3° per FixedUpdate; the 54° gained in 0.3 s is 18 steps.
		var rotate = Make<GimmickRotate>("Rotate", g => g.speed = 3f);
		var circle = Make<GCircleRotate>("Circle", g =>
		{
			Set(g, "isAoutStart", true);
			Set(g, "endType", Enum.Parse(typeof(GCircleRotate).GetNestedType("END_TYPE", System.Reflection.BindingFlags.NonPublic), "STOP"));
			// 90° at 180°/s takes 0.5 s and is followed by a 0.5 s rest; the next 45° takes 0.25
			// s, so the angle is 135° by 1.55 s, and STOP holds it there.
			Set(g, "rotatePrameList", new[] { new RotateParam { angleAmount = 90f, angleSpeed = 180f, interval = 0.5f }, new RotateParam { angleAmount = 45f, angleSpeed = 180f } });
		});
		var tilted = Make<GCircleRotate>("Tilted", g =>   // 回った親の子で、自分も傾いている
		{
			// The parent is turned 30° about z and the gimmick is tilted 20° about x. It turns in
			// local z, so the local z angle reaches 45° at 0.25 s while the local x tilt stays at
			// 20°.
			g.transform.parent = new GameObject("Parent").transform;
			g.transform.parent.rotation = Quaternion.Euler(0f, 0f, 30f);
			g.transform.localRotation = Quaternion.Euler(20f, 0f, 0f);
			Set(g, "isAoutStart", true);
			Set(g, "rotatePrameList", new[] { new RotateParam { angleAmount = 90f, angleSpeed = 180f } });
		});
		var debris = Asset("Debri", typeof(GimmickRotate));
		var ring = Make<GimmickDebriCircle>("Ring", g =>
		{
			// Four copies of the Debri prefab are placed on a circle whose radius grows from 1 to
			// 2 over 0.5 s, rests 0.5 s and then shrinks again.
			Set(g, "debriPrefab", debris); Set(g, "cellNum", 4); Set(g, "radiusMax", 2f); Set(g, "radiusMini", 1f);
			Set(g, "duration", 0.5f); Set(g, "interval", 0.5f); Set(g, "isAoutStart", true);
		}, typeof(SpriteRenderer));

		StandIn.Run(0.25f);
		float z = rotate.transform.eulerAngles.z;
		Near(45f, circle.transform.eulerAngles.z, 3f);
		Near(45f, tilted.transform.localEulerAngles.z, 3f);
		Near(20f, tilted.transform.localEulerAngles.x);
		Assert.Equal(4, ring.transform.childCount);
		Near(1f, ring.transform.GetChild(0).localPosition.magnitude, 0.1f);   // 広がりながら出る
		StandIn.Run(0.3f);
		Near(z + 54f, rotate.transform.eulerAngles.z, 0.01f);   // FixedUpdate ごとに 3 度
		Assert.Equal(90f, circle.transform.eulerAngles.z, 3);
		Near(2f, ring.transform.GetChild(0).localPosition.magnitude, 0.01f);
		StandIn.Run(0.4f);
		Assert.Equal(90f, circle.transform.eulerAngles.z, 3);   // interval の間は止まる
		StandIn.Run(0.6f);
		Assert.Equal(135f, circle.transform.eulerAngles.z, 3);
		Assert.True(ring.transform.GetChild(0).localPosition.magnitude < 1.9f);   // 集まる
		StandIn.Run(1f);
		Assert.Equal(135f, circle.transform.eulerAngles.z, 3);   // STOP: 最後で止まる
		ring.StopMove();
		// StopMove deactivates the whole ring.
		Assert.False(ring.gameObject.activeSelf);
	}

	static void Hit(GameObject target, string message = "OnCollisionEnter2D")
	{
		// Sends a collision message as if the droid touched the target, with one contact point.
		target.SendMessage(message, new Collision2D { gameObject = PlayerObject, contacts = new ContactPoint2D[1] });
	}

	[Fact]
	public void ContactsAndTriggersActOnTheDroid()
	{
		StartStage(1);
		var rb = PlayerObject.GetComponent<Rigidbody2D>();
		PlayerObject.transform.position = new Vector3(0f, 0f, 0f);

		var bounce = Make<GimmickBounceObj>("Bounce", g => Set(g, "direction", new Vector2(3f, 5f)));
		Hit(bounce.gameObject);
		// The bounce sets the velocity to its direction outright, rather than adding to it.
		Assert.Equal(new Vector2(3f, 5f), rb.velocity);

		var accel = Make<GimmickAccelFloorCtrl>("Accel", g => { Set(g, "direction", new Vector3(1f, 0f, 0f)); Set(g, "acceleration", 2f); });
		Hit(accel.gameObject, "OnCollisionStay2D");
		// While contact lasts, the accel floor adds direction × acceleration: x goes from 3 to 5.
		Assert.Equal(new Vector2(5f, 5f), rb.velocity);

		var debriTarget = new GameObject("DebriTarget");
		var debri = Make<GimmickDebri>("Debri", g => Set(g, "targetObj", debriTarget), typeof(Rigidbody2D));
		debri.transform.position = new Vector3(-1f, 0f, 0f);
		// Debri becomes kinematic in Awake.
		Assert.True(debri.GetComponent<Rigidbody2D>().isKinematic);
		rb.velocity = Vector2.zero;
		Hit(debri.gameObject);
		Assert.Equal(new Vector2(5f, 0f), rb.velocity);   // 離れる向きに 300 の力
		var farTarget = new GameObject("FarTarget");
		farTarget.transform.position = new Vector3(-10f, -10f, 0f);
		var moving = Make<GimmickDebri>("MovingDebri", g => { Set(g, "targetObj", farTarget); Set(g, "isAoutMove", true); }, typeof(Rigidbody2D));
		moving.transform.position = new Vector3(-11f, -10f, 0f);
		// The moving debri starts 1 unit left of its target and is pulled toward it, so its x
		// velocity turns positive within two frames.
		StandIn.Run(2f / 60f);
		Assert.True(moving.GetComponent<Rigidbody2D>().velocity.x > 0f);   // 的の方へ引かれる

		var broken = Resources.Load<Sprite>("Sprite/BrokenFloor");
		var floor = Make<GimmickFloorBroken>("Floor", g => Set(g, "brokenFloorSp", broken), typeof(SpriteRenderer), typeof(Rigidbody2D));
		floor.GetComponent<Rigidbody2D>().isKinematic = true;
		Hit(floor.gameObject);
		// The floor stays kinematic for about a second after the hit, then falls and shows the
		// broken sprite.
		StandIn.Run(0.9f);
		Assert.True(floor.GetComponent<Rigidbody2D>().isKinematic);
		StandIn.Run(0.2f);
		Assert.False(floor.GetComponent<Rigidbody2D>().isKinematic);
		Assert.Same(broken, floor.GetComponent<SpriteRenderer>().sprite);

		// トリガーが仕掛けを動かす: ブラックホールは大きくなって引き寄せ、スポーンは出し、四角は分かれる
		var hole = Make<GimmickBlackHole>("BlackHole", g => { });
		var part = Asset("Part", typeof(SpriteRenderer));
		var spawn = Make<GimmickSpawnPointCtrl>("Spawn", g => { Set(g, "spawnPrefab", part); Set(g, "objectNum", 2); Scenes.Child(g.gameObject, "broken").SetActive(false); });
		var square = Make<GimmickSquareSeparate>("Square", g =>
		{
			Scenes.Child(g.gameObject, "A").transform.localPosition = new Vector3(1f, 1f, 0f);
			Set(g, "time", 1f); Set(g, "amount", 1f); Set(g, "interval", 1f);
		});
		StandIn.Run(0.2f);
		// Before the trigger fires, the hole has zero scale and the spawn point has made no parts.
		Assert.Equal(Vector3.zero, hole.transform.localScale);
		Assert.Equal(0, ActiveCount("Part(Clone)"));
		var trigger = Make<GimmickTrigger>("Trigger", g => Set(g, "targetMethodList", new[]
		{
			new TargetMethod { targetGO = hole.gameObject, methodName = "StartMove" },
			new TargetMethod { targetGO = spawn.gameObject, methodName = "StartMove" },
			new TargetMethod { targetGO = square.gameObject, methodName = "StartMove" },
		}), typeof(SpriteRenderer));
		// The trigger hides its own sprite in Awake. Entering it deactivates it at once and calls
		// StartMove on each listed target.
		Assert.False(trigger.GetComponent<SpriteRenderer>().enabled);
		// The droid is placed 3 units above the hole at the origin, so the pull shows as a
		// downward velocity after one frame.
		PlayerObject.transform.position = new Vector3(0f, 3f, 0f);
		rb.velocity = Vector2.zero;
		Player.Trigger(trigger.gameObject, PlayerObject);
		Assert.False(trigger.gameObject.activeSelf);
		StandIn.Frame();
		Assert.True(rb.velocity.y < 0f);   // 穴の方へ
		Assert.True(hole.transform.localScale.x > 0f);
		Assert.True(StandIn.Find("Spawn/broken").activeSelf);
		Assert.Equal(2, ActiveCount("Part(Clone)"));
		StandIn.Run(0.25f);
		Near(1.5f, square.transform.Find("A").localPosition.x, 0.1f);
	}

	static int ActiveCount(string name)
	{
		int n = 0;
		// FindObjectsOfType returns only active objects, so inactive copies with the same name are
		// not counted.
		foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>()) if (t.name == name) n++;
		return n;
	}

	[Fact]
	public void FloorLoopCarriesBlocksUntilTheDroidHitsItsEndFromBelow()
	{
		StartStage(1);
		var block = Asset("Block", typeof(SpriteRenderer));
		var loop = Make<GimmickFloorLoop>("Loop", g =>
		{
			// Three blocks move up at 1 unit/s over a distance of 3, which puts the End child at
			// (0, 3) and the blocks 1 unit apart.
			Set(g, "prefab", block); Set(g, "objectNum", 3); Set(g, "_direction", GimmickFloorLoop.DIRECTION.UP);
			Set(g, "velocity", 1f); Set(g, "moveDistance", 3f);
			// End is made before Awake, so it is child 0 and the blocks start at child 1.
			Scenes.Child(g.gameObject, "End", typeof(EndFloorCtrl));
		});
		Assert.Equal(new Vector3(0f, 3f, 0f), loop.transform.Find("End").localPosition);
		var first = loop.transform.GetChild(1);
		Assert.Equal(new Vector3(0f, 1f, 0f), loop.transform.GetChild(2).localPosition);
		StandIn.Run(0.5f);
		Near(0.5f, first.localPosition.y, 0.02f);
		StandIn.Run(2.6f);
		// After 3.1 s the first block has passed the top and come back to the bottom.
		Assert.True(first.localPosition.y < 1f);   // 上まで行くと下に戻る

		PlayerObject.transform.position = new Vector3(0f, 5f, 0f);
		// A hit from above (droid at y 5, over End at y 3) leaves the loop moving; only a hit from
		// below (y 1) stops it, and the blocks then stay where they are.
		Hit(loop.transform.Find("End").gameObject);
		Assert.True(loop.isMove);   // 上からなら止まらない
		PlayerObject.transform.position = new Vector3(0f, 1f, 0f);
		Hit(loop.transform.Find("End").gameObject);
		Assert.False(loop.isMove);
		var y = first.localPosition.y;
		StandIn.Run(0.5f);
		Assert.Equal(y, first.localPosition.y);
	}
}
