/*
 * Checks the framework rules the jobs rely on: JSON reads that accept numbers written as text and
 * fall back to defaults, messages that reach only listeners of the same name and argument type,
 * screen parameters that are cleared only after the next screen loads, and a confirm popup that
 * closes before its callback runs.
 */
using DorvaDex.Data;
using Xunit;

namespace Game.Tests
{
	/// <summary>The rules of the game's own framework that every job rests on: replies, messages, screens and popups.</summary>
	public class FrameworkTests
	{
		[Fact]
		public void RepliesReadNumbersGivenAsTextAndDefaultWhatIsMissing()
		{
			JSONObject json = new JSONObject("{\"a\":\"5\",\"b\":7,\"on\":\"1\",\"n\":null,\"ids\":[1,\"2\"]}");
			Assert.Equal(5, json.ToJSONInt("a"));
			// The default of 3 is ignored when the field is present.
			Assert.Equal(7, JSONUtils.ToJSONInt(json, "b", 3));
			Assert.Equal(3, json.ToJSONInt("missing", 3));
			Assert.Equal("", json.ToJSONString("missing"));
			// The text "1" reads as true.
			Assert.True(json.ToJSONBool("on"));
			// A list that mixes numbers and numeric text gives plain ints.
			Assert.Equal(new[] { 1, 2 }, json.ToJSONIntList("ids"));
			// A field that is JSON null exists but tests false, while a missing field gives null.
			Assert.False(json.GetField("n"));
			Assert.Null(json.GetField("missing"));
		}

		[Fact]
		public void MessagesReachOnlyListenersOfTheirOwnForm()
		{
			World.Boot();
			int got = 0;
			_MessengerCallbacks.Callback<int> listener = n => got = n;
			Messenger<int>.AddListener("TEST", listener);
			// A broadcast with the same name but a string argument does not reach the int
			// listener.
			Messenger<string>.Broadcast("TEST", "x");
			// Broadcasting with no listeners does not throw.
			Messenger.Broadcast("NOBODY");
			Messenger<int>.Broadcast("TEST", 4);
			Messenger<int>.RemoveListener("TEST", listener);
			// Removing a listener a second time does not throw.
			Messenger<int>.RemoveListener("TEST", listener);
			Messenger<int>.Broadcast("TEST", 5);
			// 4 stays because the broadcast of 5 came after the listener was removed.
			Assert.Equal(4, got);
		}

		[Fact]
		public void ScreenParamsLastUntilTheNextScreenHasLoaded()
		{
			World.BootInto("Base", "5000001", "veteran");
			bool loaded = false;
			// The listener checks that the parameter is still there when the new screen announces
			// it has loaded.
			Messenger.AddListener("SCREEN_LOADED", () => loaded = Managers.ScreenMgr.ScreenParams.ContainsKey("squadbay"));
			Managers.ScreenMgr.ScreenParams.Add("squadbay", "1");
			Managers.ScreenMgr.NavigateTo(TScreen.Base);
			World.RunUntil(() => loaded);
			Assert.Empty(Managers.ScreenMgr.ScreenParams);
		}

		[Fact]
		public void ConfirmPopupClosesThenRunsItsCallback()
		{
			World.BootVeteranBase();
			bool confirmed = false;
			// The callback records whether the popup was already closed at the moment it ran.
			Managers.ScreenMgr.ConfirmPopup.setConfirmCallback(() => confirmed = !Managers.ScreenMgr.IsPopupOpen);
			Managers.ScreenMgr.ConfirmPopup.openConfirm("Title", "Sure?");
			Assert.True(Managers.ScreenMgr.IsPopupOpen);
			Assert.Contains("Sure?", Host.Program.Show());
			Host.Program.Send("ConfirmPopup", "OKTapped", null);
			Assert.True(confirmed);
		}
	}
}
