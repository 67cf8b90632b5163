using System.Linq;
using UnityEngine;
using Xunit;

public class GameplayTests
{
	static void Start() { EngineHost.Reset(); Scene.Build(); EngineHost.Frame(); }

	static void Play()
	{
		EngineHost.Click("Play");
		EngineHost.Frame(2);
		EngineHost.Tap();
		EngineHost.Frame();
	}

	[Fact]
	public void SwimmingFishEatsThePlayerAndEndsTheRound()
	{
		Start();
		Transform fish = GameObject.Find("Fish").transform;
		EngineHost.Frame(300);
		// Out of the player's range it swims between its waypoints (80,0) and (76,0), now on its way back.
		Assert.InRange(fish.position.x, 76.5f, 77.5f);

		Play();
		for (int i = 0; i < 900 && GameController.currentState == GameStates.PLAYING; i++) EngineHost.Frame();
		Assert.Contains("Eaten by swimming fish", EngineHost.Log);
		Assert.Equal(GameStates.EOR, GameController.currentState);
		Assert.InRange(PlayerPrefs.GetInt("HighScore"), 70, 80);
		EngineHost.Frame(60);
		// The fish still at the dead player does not pass the end screen on.
		Assert.Equal(GameStates.EOR, GameController.currentState);
		Assert.NotNull(GameObject.Find("EOR_UI"));
	}

	[Fact]
	public void BackdropTilesAreLaidEndToEndAndTheLeftOneMovesPastTheLast()
	{
		Start();
		Transform backdrop = GameObject.Find("Backdrop").transform;
		float[] Xs() => backdrop.Cast<Transform>().Select(t => (float)System.Math.Round(t.position.x)).OrderBy(x => x).ToArray();
		Assert.Equal(new float[] { 10, 20, 30 }, Xs());
		Play();
		EngineHost.Frame(180);
		Assert.Equal(new float[] { 30, 40, 50 }, Xs());
		Assert.Equal(2, EngineHost.Log.Count(l => l == "Moved Backdrop"));

		// On a wide screen the first tile (right edge at 15) moves only once the camera's left edge is past it.
		EngineHost.Reset();
		Screen.SetResolution(1920, 1080, true);
		Scene.Build();
		EngineHost.Frame();
		Play();
		for (int i = 0; i < 300 && !EngineHost.Log.Contains("Moved Backdrop"); i++) EngineHost.Frame();
		Assert.Contains("Moved Backdrop", EngineHost.Log);
		Assert.True(Camera.main.transform.position.x - 5 * 1920f / 1080 > 15);
	}

	[Fact]
	public void WaterfallEmitsMoreAsThePlayerGoesRight()
	{
		Start();
		var spray = GameObject.Find("Spray").GetComponent<ParticleSystem>();
		Play();
		EngineHost.Frame(70); // past the one-second delay
		float rate = spray.emission.rate.constant;
		EngineHost.Frame(60);
		Assert.Equal(rate + 5, spray.emission.rate.constant, 0.5f);
	}

	[Fact]
	public void DeathParticlesDriftUpOnlyInsideWater()
	{
		Start();
		GameObject pfx = GameObject.Find("DeathPFX");
		var buffer = new ParticleSystem.Particle[1000];
		ParticleSystem.Particle[] Particles() => buffer.Take(pfx.GetComponent<ParticleSystem>().GetParticles(buffer)).ToArray();
		EngineHost.Frame(60);
		Assert.Contains(Particles(), p => p.velocity == new Vector3(0, 1, 0));
		Assert.All(Particles(), p => Assert.InRange(p.velocity.y, 0f, 1f));

		// Inside the snake's collider, which is not water.
		pfx.transform.position = GameObject.Find("Snake").transform.position;
		EngineHost.Frame(60);
		var dry = Particles().Where(p => p.position.x > 20).ToArray();
		Assert.NotEmpty(dry);
		Assert.All(dry, p => Assert.Equal(Vector3.zero, p.velocity));
	}

	[Fact]
	public void PlayerBumpSendsItsDirectionToTheAnimator()
	{
		foreach (bool trigger in new[] { true, false })
		{
			Start();
			GameObject snake = GameObject.Find("Snake");
			snake.GetComponent<BoxCollider2D>().isTrigger = trigger;
			Animator anim = snake.GetComponentInParent<Animator>();
			// A coin is not on the Player layer.
			GameObject.Find("Coin1").transform.position = snake.transform.position;
			EngineHost.Frame();
			Assert.False(anim.GetBool("PlayAnim"));

			Play();
			EngineHost.Frame(200);
			Assert.True(anim.GetBool("PlayAnim"));
			// The player touched it from below left: (x, y) is the unit vector toward the player.
			float x = anim.GetFloat("x"), y = anim.GetFloat("y");
			Assert.True(x < -0.5f && y < -0.5f);
			Assert.Equal(1f, x * x + y * y, 3);
		}
	}

	[Fact]
	public void AverageQueueAveragesTheLastSamples()
	{
		var q = new V3AverageQueue(2);
		Assert.Equal(new Vector3(1, 0, 0), q.Update(new Vector3(1, 0, 0)));
		Assert.Equal(new Vector3(2, 2, 0), q.Update(new Vector3(3, 4, 0)));
		Assert.Equal(new Vector3(4, 4, 0), q.Update(new Vector3(5, 4, 0)));
		// A length of zero keeps the latest sample alone.
		var one = new V3AverageQueue(0);
		one.Update(new Vector3(1, 0, 0));
		Assert.Equal(new Vector3(5, 4, 0), one.Update(new Vector3(5, 4, 0)));
	}
}
