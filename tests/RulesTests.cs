using ArabicSupport;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// <summary>Rules checked in this process, on objects made here; one class, so they run one at a time.</summary>
public class RulesTests
{
	[Fact]
	public void ArabicFixerJoinsLettersAndOrdersThemRightToLeft ()
	{
		// Beh then teh: an initial and a final form, shown right to left.
		Assert.Equal ("\uFE96\uFE91", ArabicFixer.Fix ("\u0628\u062A"));
		// Alef joins only the letter before it, so the beh after it starts anew.
		Assert.Equal ("\uFE8F\uFE8E\uFE91", ArabicFixer.Fix ("\u0628\u0627\u0628"));
		// Lam and alef make one ligature; Latin letters and digits keep their order.
		Assert.Equal ("\uFEFB Level 2", ArabicFixer.Fix ("2 Level \u0644\u0627"));
	}

	[Fact]
	public void EnemyCountsSessionHitsAndReportsTheirAchievementsOnce ()
	{
		PlayGamesPlatform.Activate ();
		Social.localUser.Authenticate (success => { });
		var enemy = new GameObject ("Enemy", typeof (Rigidbody2D), typeof (BoxCollider2D), typeof (RagdollControll));
		var leg = new GameObject ("leg", typeof (BoxCollider2D));
		var body = new GameObject ("Body", typeof (BoxCollider2D));
		leg.transform.SetParent (enemy.transform);
		body.transform.SetParent (enemy.transform);
		var control = enemy.AddComponent<EnemyControl> ();
		control.health = 100000;
		for (int i = 0; i < 120; i++) {
			control.TakeDamage (Vector2.zero, leg.GetComponent<Collider2D> (), 1);
			control.TakeDamage (Vector2.zero, body.GetComponent<Collider2D> (), 1);
		}
		Assert.Equal (120, GameUIControl.legHitsInSession);
		Assert.Equal (120, GameUIControl.stomachHitsInSession);
		Assert.Equal (100000 - 240, control.health);
		foreach (var achievement in new[] { "LEG_HIT_50", "LEG_HIT_100", "STOMACH_HIT_120" }) {
			Assert.Single (Engine.printed, l => l == "games: ACHIEVEMENT_ID_" + achievement + " progress 100%");
		}
	}
}
