/*
 * Tests GUICorrection and GUICorrectionText. Each test loads a level with Play.Level, spawns or
 * finds GUI objects, and runs frames with Play.Do wait commands. It then reads back pixel insets,
 * positions, colors and Engine.Log. The expected numbers assume a screen where one tenth is 128 by
 * 72 pixels, as the first assertions show.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GuiTests
{
	/// <summary>
	/// Adds the GUITexture before the GUICorrection and runs the caller's setter inside the spawn
	/// delegate, so the fields are set before any frame places the texture. The spawned object is
	/// named name plus "(Clone)", which is the name the tap test uses.
	/// </summary>
	static GameObject Texture(System.Action<GUICorrection> set, string name = "thing") =>
		Play.Spawn(t => { t.AddComponent<GUITexture>(); set(t.AddComponent<GUICorrection>()); }, name);

	[Fact]
	public void GuiCorrectionPlacesAndSizesItsTextureByScreenTenths()
	{
		Play.Level("1");
		var plain = Texture(c => { c.xp = 1; c.yp = 2; c.xs = 3; c.ys = 1; });
		var fixedSize = Texture(c => { c.xp = 1; c.yp = 2; c.xs = 3; c.ys = 1; c.fixedsize = true; c.center = true; });
		var kept = Texture(c => { c.xs = 1; c.ys = 1; c.center = true; c.update_pos = false; });
		kept.GetComponent<GUITexture>().pixelInset = new Rect(640, 360, 10, 10);
		// Lets a few frames run so every correction has been applied at least once before the
		// insets are read.
		Play.Do("wait 0.06");
		// Traced: xp 1 gives 1 × 128 = 128, yp 2 gives 2 × 72 = 144, xs 3 gives 3 × 128 = 384 and
		// ys 1 gives 72.
		Assert.Equal(new Rect(128, 144, 384, 72).ToString(), plain.GetComponent<GUITexture>().pixelInset.ToString());
		// With fixedsize the width is taken in height tenths, 3 × 72 = 216. Center then moves the
		// corner back by half the size, 216 / 2 = 108 and 72 / 2 = 36.
		Assert.Equal(new Rect(128 - 108, 144 - 36, 216, 72).ToString(), fixedSize.GetComponent<GUITexture>().pixelInset.ToString());
		// With update_pos off, the size still becomes 128 by 72, but the corner comes from the
		// preset 640,360 shifted by half of its old 10 by 10 size, which gives 635,355.
		Assert.Equal(new Rect(635, 355, 128, 72).ToString(), kept.GetComponent<GUITexture>().pixelInset.ToString());
	}

	[Fact]
	public void AnimSlidesInStartsTheLinkedObjectAtStepTenShowsAnAdAndAnimBackHidesIt()
	{
		Play.Level("1");
		// The linked object slides on the down_up axis, and the button on right_left.
		var linked = Texture(c => c.down_up = true, "linked");
		var window = Play.Spawn(t => { }, "window");
		var button = Texture(c => { c.right_left = true; c.second_obj = linked; c.needAd = true; c.Unityads = true; });
		// The button is parented to the window because AnimBack hides the parent, which the
		// window's activeSelf check shows.
		button.transform.parent = window.transform;
		button.SendMessage("Anim");
		// At 0.18 s the linked object has not moved. By 0.2 s, ten 0.02 s steps, it has moved
		// 0.04, and the ad has not yet been shown.
		Play.Do("wait 0.18");
		Assert.Equal(0, linked.transform.position.y, 3);
		Play.Do("wait 0.02");
		Assert.Equal(0.04f, linked.transform.position.y, 3);
		Assert.DoesNotContain("Ad shown: plain", Engine.Log);
		// After 0.6 s in all, the slide has ended at x -1 and the ad has been logged exactly at
		// that point.
		Play.Do("wait 0.4");
		Assert.Equal(-1, button.transform.position.x, 3);
		Assert.Contains("Ad shown: plain", Engine.Log);
		button.SendMessage("AnimBack");
		Assert.Equal(0, button.transform.position.x, 3);
		Assert.False(window.activeSelf);
		// With back_paretn as spawned, AnimBack on the parentless linked object leaves it active.
		// Once back_paretn is cleared, AnimBack hides the object itself.
		linked.SendMessage("AnimBack", SendMessageOptions.DontRequireReceiver);
		Assert.True(linked.activeSelf);
		linked.GetComponent<GUICorrection>().back_paretn = false;
		linked.SendMessage("AnimBack");
		Assert.False(linked.activeSelf);
	}

	[Fact]
	public void ATapAsksForAnAdWhenAfterClick()
	{
		Play.Level("1");
		// xp 5 and yp 1 put the texture at 640,72 on the tested screen, which is where the tap of
		// thing(Clone) lands.
		Texture(c => { c.xp = 5; c.yp = 1; c.xs = 1; c.ys = 1; c.After_Click = true; c.needAd = true; c.Unityads = true; });
		Play.Do("wait 0.02", "tap thing(Clone)");
		Assert.Single(Engine.Log, l => l == "Ad shown: plain");
	}

	[Fact]
	public void TheTimerTextSizesByScreenTenthsAndGrowsInFromTransparentWhenAskedTo()
	{
		Play.Level("1");
		// ned_resize is set before the timer starts so that the text starts transparent and large.
		Play.Get<GUICorrectionText>("GUI/timer/text").ned_resize = true;
		Play.Do("enter start tag:Player");
		var text = Play.Get<GUIText>("GUI/timer/text");
		Assert.Equal(0, text.color.a);
		// 180 is five times the final size of 36. The offset 576,669.6 is 4.5 tenths of 128 and
		// 9.3 tenths of 72.
		Assert.Equal(180, text.fontSize);
		Assert.Equal(new Vector2(576, 669.6f).ToString(), text.pixelOffset.ToString());
		text.SendMessage("Naezd");
		Play.Do("wait 0.5");
		Assert.Equal(1, text.color.a, 3);
		Assert.Equal(36, text.fontSize);
	}

	[Fact]
	public void ThePauseButtonTakesItsRectFromScreenTenthsScaledByNewSizeWithinItsLimits()
	{
		Play.Level("1");
		var button = Play.Get<GUITexture>("GUI/pause_button");
		var cell = button.pixelInset;
		// Each pair gives the distance sent in NewSize's w and the scale the inset takes. Distance
		// 2 halves it, distance 10 is held at 0.3 and distance 0 is held at 1, while x and y stay
		// put.
		foreach (var (distance, size) in new[] { (2f, 0.5f), (10f, 0.3f), (0f, 1f) })
		{
			button.SendMessage("NewSize", new Vector4(0, 0, 0, distance));
			Play.Do("wait 0.02");
			Assert.Equal(new Rect(cell.x, cell.y, cell.width * size, cell.height * size).ToString(), button.pixelInset.ToString());
		}
	}
}
