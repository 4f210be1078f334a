using System.Linq;
using UnityEngine;
using Xunit;

public class GuiTests
{
	static GameObject Texture(System.Action<GUICorrection> set, string name = "thing") =>
		Play.Spawn(t => { t.AddComponent<GUITexture>(); set(t.AddComponent<GUICorrection>()); }, name);

	[Fact]
	public void GuiCorrectionPlacesAndSizesItsTextureByScreenTenths()
	{
		Play.Level("1");
		var plain = Texture(c => { c.xp = 1; c.yp = 2; c.xs = 3; c.ys = 1; });
		var fixedSize = Texture(c => { c.xp = 1; c.yp = 2; c.xs = 3; c.ys = 1; c.fixedsize = true; c.center = true; });
		Play.Do("wait 0.02");
		Assert.Equal(new Rect(128, 144, 384, 72).ToString(), plain.GetComponent<GUITexture>().pixelInset.ToString());
		Assert.Equal(new Rect(128 - 108, 144 - 36, 216, 72).ToString(), fixedSize.GetComponent<GUITexture>().pixelInset.ToString());
	}

	[Fact]
	public void AnimSlidesInStartsTheLinkedObjectAtStepTenShowsAnAdAndAnimBackHidesIt()
	{
		Play.Level("1");
		var linked = Texture(c => c.down_up = true, "linked");
		var window = Play.Spawn(t => { }, "window");
		var button = Texture(c => { c.right_left = true; c.second_obj = linked; c.needAd = true; c.Unityads = true; });
		button.transform.parent = window.transform;
		button.SendMessage("Anim");
		Play.Do("wait 0.18");
		Assert.Equal(0, linked.transform.position.y, 3);
		Play.Do("wait 0.02");
		Assert.Equal(0.04f, linked.transform.position.y, 3);
		Assert.DoesNotContain("Ad shown: plain", Engine.Log);
		Play.Do("wait 0.4");
		Assert.Equal(-1, button.transform.position.x, 3);
		Assert.Contains("Ad shown: plain", Engine.Log);
		button.SendMessage("AnimBack");
		Assert.Equal(0, button.transform.position.x, 3);
		Assert.False(window.activeSelf);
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
		Texture(c => { c.xp = 5; c.yp = 1; c.xs = 1; c.ys = 1; c.After_Click = true; c.needAd = true; c.Unityads = true; });
		Play.Do("wait 0.02", "tap thing(Clone)");
		Assert.Single(Engine.Log, l => l == "Ad shown: plain");
	}

	[Fact]
	public void GuiCorrectionTextSizesByScreenTenthsAndGrowsInFromTransparent()
	{
		Play.Level("1");
		var text = Play.Spawn(t => { t.AddComponent<GUIText>(); var c = t.AddComponent<GUICorrectionText>(); c.xp = 1; c.yp = 2; c.sizet = 0.5f; c.ned_resize = true; }).GetComponent<GUIText>();
		Play.Do("wait 0.02");
		Assert.Equal(0, text.color.a);
		Assert.Equal(180, text.fontSize);
		Assert.Equal(new Vector2(128, 144).ToString(), text.pixelOffset.ToString());
		text.SendMessage("Naezd");
		Play.Do("wait 0.5");
		Assert.Equal(1, text.color.a, 3);
		Assert.Equal(36, text.fontSize);
	}

	[Fact]
	public void GuiCorrectionSizedScalesFollowsAWorldPointAndDestroysItselfOnTime()
	{
		Play.Level("1");
		var sized = Play.Spawn(t =>
		{
			t.AddComponent<GUITexture>();
			var c = t.AddComponent<GUICorrection_sized>();
			c.xs = 1; c.ys = 1; c.WorldPosition = true; c.scaling = true; c.timer_need = true; c.time_des = 1;
		});
		var c = sized.GetComponent<GUICorrection_sized>();
		var cam = Play.Get<Camera>("camera");
		sized.SendMessage("NewSize", new Vector4(-10, 2, 0, 2));
		Assert.Equal(0.5f, c.size);
		Assert.Equal(new Vector3(-10, 2, 0), c.WorldPos);
		Play.Do("wait 0.04");
		var inset = sized.GetComponent<GUITexture>().pixelInset;
		Assert.Equal(36, inset.width);
		Assert.Equal(cam.WorldToScreenPoint(c.WorldPos).x - 640 - 18, inset.x, 2);
		sized.SendMessage("NewSize", new Vector4(0, 0, 0, 10));
		Assert.Equal(0.3f, c.size);
		sized.SendMessage("NewSize", new Vector4(0, 0, 0, 0));
		Assert.Equal(1, c.size);
		Play.Do("wait 0.66");
		Assert.Equal(1.3f, sized.transform.localScale.x, 3);
		Play.Do("wait 0.3");
		Assert.False(sized);
	}
}
