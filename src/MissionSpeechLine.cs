	/*
	 * Holds one line of mission dialogue: speaker, text, and the camera, animation, music, wait,
	 * navigation and skill cues that go with it. Achievement and campaign data build lists of
	 * these from the "line" arrays in their speech blocks.
	 */
	using DorvaDex.Data;
	using Tyrant.Data;
	
	public class MissionSpeechLine : ServiceData
	{
		public MissionSpeechLine() {
		}

		public string CommanderID { get; set; }
		public string Speech { get; set; }
		public int CameraPosition { get; set; }
		public int PlayAnimation { get; set; }
        public int PlayMusic { get; set; }
        public int Wait { get; set; }
        public int Navigate { get; set; }
        public string Skill { get; set; }

		public string Icon { get; set; }
		public string IconName { get; set; }
		public bool isEnemy { get; set; }

		public override string ToString()
		{
			return string.Format ("[MissionSpeechLine: CommanderID={0}, Speech={1}]", CommanderID, Speech);
		}

		/// <summary>
		/// Map reads only the keys below and does not call base.Map; Icon and IconName are not set
		/// here.
		/// </summary>
		public override void Map(JSONObject json)
		{
			CommanderID = JSONUtils.ToJSONString(json, "commander");
			Speech = JSONUtils.ToJSONString(json, "text");
			// Camera and animation default to -1 when absent, so an explicit 0 stays distinct from
			// "not given".
			CameraPosition = JSONUtils.ToJSONInt(json, "move_camera", -1);
            PlayMusic = JSONUtils.ToJSONInt(json, "play_music");
			PlayAnimation = JSONUtils.ToJSONInt(json, "play_animation", -1); 
            Wait = JSONUtils.ToJSONInt(json, "wait");
            Navigate = JSONUtils.ToJSONInt(json, "navigate");
            Skill = JSONUtils.ToJSONString(json, "skill");
			// Any positive "enemy" value marks the speaker as an enemy, so 2 gives true and 0
			// gives false.
			isEnemy = (JSONUtils.ToJSONInt(json, "enemy") > 0);
		}
	}
