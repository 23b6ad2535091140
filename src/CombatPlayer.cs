/*
 * Plays back a card battle from server combat data as a timed step machine, and lets the player
 * enter card plays on their turns. Combat data arrives through messenger events. OnStartCombat
 * resets playback to turn 1, and OnUpdateCombat swaps in newer data and restarts a LocalTimer
 * whose tick calls OnNextStep. OnNextStep skips empty phases and then runs one phase handler,
 * which restarts the timer to wait one interval, calls OnNextStep to go on at once, or leaves the
 * timer stopped to wait. When playback passes the recorded turns and an outcome exists, outcome
 * and level-up popups lead off the screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Debug=UnityEngine.Debug;

using Tyrant.Data;

public class CombatPlayer : MonoBehaviour {

    /// <summary>
    /// Base seconds between playback steps. The live interval is this divided by the player's
    /// combat speed setting, so a speed of 2 gives 0.75 seconds.
    /// </summary>
    public const float COMBAT_TIMER_INTERVAL = 1.5f; 

    /// <summary>
    /// Seconds for one swing of the battlefield rotation tween, and also the wait between refreshes
    /// in the debug coroutine.
    /// </summary>
    private const float turnDisplayTime = 15f;


    public PlayerInfoPanel PlayerPanel;
    public PlayerInfoPanel EnemyPanel;

    public CombatHandPanel HandPanel;
    public CombatSurrenderPopup SurrenderPopup;
    public CombatOutcomePopup OutcomePopup;
    public LevelUpPopup LevelPopup;

    public tk2dButton AutoPilotButton;
    public tk2dSprite SkipButton;
    public tk2dButton SurrenderButton;

    public tk2dTextMesh TurnLabel;

    public CombatController combatController;

    public GameObject fieldSlots;


    protected ServiceCombatData _combatData;
    protected TCombatType       _combatType;
    protected string            _enemyID;

    /// <summary>
    /// One-based index into _combatData.Turns. Its parity also decides whose turn it is.
    /// </summary>
    protected int                   _currentTurn;
    protected int                   _lastTurn;

    protected TCombatPhase          _currentPhase;
    /// <summary>
    /// Position within the current phase's list, shared by the Upkeep and Action phases. It is
    /// reset to 0 when a turn begins and before Actions start.
    /// </summary>
    protected int                   _currentPhaseIndex;

    protected LocalTimer            _combatTimer;

    /// <summary>
    /// Set once a card is being played for the player. While set, the Play phase neither shows the
    /// hand nor auto-plays again until the turn's recorded plays are applied.
    /// </summary>
    protected bool                  _playingCard;

    /// <summary>
    /// True while a camera pan started by centerOn is running; finishPanning clears it.
    /// </summary>
    protected bool                  panning;
    /// <summary>
    /// Flips each time a new rotation tween starts, so successive swings alternate direction.
    /// </summary>
    protected bool                  rotationDirection;

    protected bool                  _isAutoPilotOn;
    /// <summary>
    /// Set when the outcome is shown. The drag handler returns early while it is set.
    /// </summary>
    protected bool                  _gesturesLocked;
    protected bool                  _skipAnimations;
    /// <summary>
    /// Set by confirming surrender. The next combat update then jumps straight to the outcome, and
    /// the back button confirms the outcome instead of asking to surrender.
    /// </summary>
    protected bool                  _wasForfeited;

    /// <summary>
    /// Makes the skill tutorial events go out for the first card whose level stats are found, and
    /// not again.
    /// </summary>
    protected bool                  showedSkillTutorial;

    /// <summary>
    /// Player level captured in Awake, compared at the end of combat to decide whether to show the
    /// level-up popup.
    /// </summary>
    private int initialLevel = -1;


    /// <summary>
    /// The panel of the side whose turn it is, following IsPlayerTurn; OpponentArea is the other
    /// one.
    /// </summary>
    public PlayerInfoPanel CurrentArea { get { return IsPlayerTurn ? PlayerPanel : EnemyPanel; } }
    public PlayerInfoPanel OpponentArea { get { return IsPlayerTurn ? EnemyPanel  : PlayerPanel; } }

    /// <summary>
    /// Turn data for _currentTurn, or a fresh empty turn when no combat data is loaded or the turn
    /// is past the recorded list. For example, turn 3 reads Turns[2], but with only two turns
    /// recorded it yields an empty turn, so every phase check sees no data.
    /// </summary>
    protected ServiceCombatTurnData CurrentTurn {
        get {
            if (_combatData == null) {
                return new ServiceCombatTurnData();
            }

            if (_currentTurn - 1 < _combatData.Turns.Count) {
                return _combatData.Turns[_currentTurn - 1];
            } else {
                return new ServiceCombatTurnData();
            }
        }
    }

    public bool IsPlayerTurn {
        get {
            if (CheatUtil.CombatDebugEnabled) {
                return CheatUtil.IsPlayerTurn;
            }

            // The attacker moves on odd turns and the defender on even ones. With the player
            // attacking, turn 1 is the player's and turn 2 the enemy's; with the player defending
            // it is the reverse.
            return PlayerIsAttacker && (_currentTurn + 2) % 2 != 0 || !PlayerIsAttacker && (_currentTurn + 2) % 2 == 0;
        }
    }

    public bool IsEnemyTurn {
        get { return !IsPlayerTurn; }
    }

    public bool PlayerIsAttacker {
        // True when the player is host and the host attacks, or when the player is not host and
        // the host defends.
        get { return PlayerIsHost == _combatData.HostIsAttacker; }
    }

    public bool PlayerIsHost {
        get { return _combatData.HostID.ToString() == Managers.Authentication.UserID; }
    }

    public bool SkipAnimations {
        get { return _skipAnimations; }
    }

    public bool AtLastAction {
        // True in the Action phase once the index reaches the last action. With three actions,
        // index 2 or more counts; with no actions, any index does.
        get { return _currentPhase == TCombatPhase.Action && _currentPhaseIndex >= CurrentTurn.Actions.Count - 1; }
    }

    private bool WaitingForPlay {
        get { return IsPlayerTurn && !_playingCard; }
    }

    // Use this for initialization
    private void Awake() {
        // Saved before any rewards are applied, so OnOutcomeConfirmed can detect a level gained
        // during this combat.
        initialLevel = Managers.Player.Level;

        // Each listener added here is removed in OnDestroy. The two lists must stay in step so a
        // destroyed screen gets no further messages.
        Messenger<ServiceCombatData>.AddListener(    "COMBAT_STARTED",             OnStartCombat);
        Messenger<ServiceCombatData>.AddListener(    "COMBAT_UPDATED",             OnUpdateCombat);
        Messenger.AddListener(                       "PLAYER_SETTING_UPDATED",     OnPlayerSettingUpdated);
        Messenger<int, int>.AddListener(             "COMBAT_CARD_SELECTED",       OnCardSelected);
        Messenger.AddListener(                       "COMBAT_SURRENDER_REQUESTED", OnSurrenderRequested);
        Messenger.AddListener(                       "COMBAT_SURRENDER_CONFIRMED", OnSurrenderConfirmed);
        Messenger.AddListener(                       "COMBAT_SURRENDER_CANCELED",  OnSurrenderCanceled);
        Messenger.AddListener(                       "COMBAT_OUTCOME_CONFIRMED",   OnOutcomeConfirmed);
        Messenger.AddListener(                       "COMBAT_LEVEL_UP_CONFIRMED",  OnLevelUpConfirmed);
        Messenger.AddListener(                       "COMBAT_SP_GAIN_CONFIRMED",   OnSPConfirmed);
        Messenger<string>.AddListener(               "COMBAT_ERROR",               OnCombatError);
        Messenger.AddListener(                       "SCREEN_NAVIGATING_AWAY",     clearCombat);
        Messenger.AddListener(                       "BACK_BUTTON_PRESSED",        onBackButtonPressed);

        // Creates the step timer before Start, which may already begin combat playback.
        SetupTimers();
        LoadBackground();
    }

    // Use this for initialization
    void Start() {
        _isAutoPilotOn = Managers.Player.AutoPilotSetting;

        RefreshAutoPilotState();

        if ( Managers.Tutorial.InTutorial ) {
            AutoPilotButton.gameObject.SetActive(false);
        }

        EnableSkipAnimations(false);

        // Combat data can arrive before this screen exists. In that case playback starts from the
        // last data held by the combat manager.
        if (Managers.Combat.isCombatActive()) {
            OnStartCombat(Managers.Combat.LastCombatData);
        }

        // Mission combats open with the campaign's speech lines. While that dialog is open,
        // OnNextStep does nothing.
        if (Managers.Combat.CombatType == TCombatType.Mission) {
            ServiceCampaignData campaign = Managers.Mission.getCampaign(Managers.Mission.getCurrentCampaign());
            if ( campaign.Speech.Count > 0 ) {
                Managers.ScreenMgr.DialogPopup.loadLines(campaign.Speech, false, null);
            }
        }

    }

    private void OnDestroy() {
        Messenger<ServiceCombatData>.RemoveListener(    "COMBAT_STARTED",             OnStartCombat);
        Messenger<ServiceCombatData>.RemoveListener(    "COMBAT_UPDATED",             OnUpdateCombat);
        Messenger.RemoveListener(                       "PLAYER_SETTING_UPDATED",     OnPlayerSettingUpdated);
        Messenger<int, int>.RemoveListener(             "COMBAT_CARD_SELECTED",       OnCardSelected);
        Messenger.RemoveListener(                       "COMBAT_SURRENDER_REQUESTED", OnSurrenderRequested);
        Messenger.RemoveListener(                       "COMBAT_SURRENDER_CONFIRMED", OnSurrenderConfirmed);
        Messenger.RemoveListener(                       "COMBAT_SURRENDER_CANCELED",  OnSurrenderCanceled);
        Messenger.RemoveListener(                       "COMBAT_OUTCOME_CONFIRMED",   OnOutcomeConfirmed);
        Messenger.RemoveListener(                       "COMBAT_LEVEL_UP_CONFIRMED",  OnLevelUpConfirmed);
        Messenger.RemoveListener(                       "COMBAT_SP_GAIN_CONFIRMED",   OnSPConfirmed);
        Messenger<string>.RemoveListener(               "COMBAT_ERROR",               OnCombatError);
        Messenger.RemoveListener(                       "SCREEN_NAVIGATING_AWAY",     clearCombat);
        Messenger.RemoveListener(                       "BACK_BUTTON_PRESSED",        onBackButtonPressed);
    }

    protected virtual void OnEnable() {
        // Handlers are added when enabled and removed in OnDisable. Removing with a new delegate
        // works because C# delegate equality compares the target and the method.
        FingerGestures.OnFingerDragBegin +=new FingerGestures.FingerDragBeginEventHandler(FingerGestures_OnFingerDragBegin);
        FingerGestures.OnFingerTap += new FingerGestures.FingerTapEventHandler(FingerGestures_OnFingerTap);
    }

    protected virtual void OnDisable() {
        FingerGestures.OnFingerDragBegin -= new FingerGestures.FingerDragBeginEventHandler(FingerGestures_OnFingerDragBegin);
        FingerGestures.OnFingerTap -= new FingerGestures.FingerTapEventHandler(FingerGestures_OnFingerTap);
    }

    /// <summary>
    /// Resets playback to the Begin phase of turn 1 and fills both info panels and commanders from
    /// the new data. The player's deck count comes from the attack deck and the enemy's from
    /// EnemySize.
    /// </summary>
    private void InitCombat() {
        _currentTurn = 1;
        _currentPhase = TCombatPhase.Begin;
        _currentPhaseIndex = 0;

        RefreshTurnDisplay();

        PlayerPanel.setDeckCount(_combatData.AttackDeck.Count);
        PlayerPanel.setPlayerName(Managers.Player.PlayerName);
        PlayerPanel.setHealth(_combatData.PlayerMaxHealth, _combatData.PlayerMaxHealth);
        createCommander(true, Managers.Player.PlayerName, _combatData.PlayerMaxHealth);

        EnemyPanel.setDeckCount(_combatData.EnemySize);
        EnemyPanel.setPlayerName(_combatData.EnemyName);
        EnemyPanel.setHealth(_combatData.EnemyMaxHealth, _combatData.EnemyMaxHealth);
        createCommander(false, _combatData.EnemyName, _combatData.EnemyMaxHealth);

        Managers.Tutorial.SendEvent("inCombat", "1");
    }

    private void LoadBackground() {
    }

    private void SetupTimers() {
        _combatTimer = gameObject.AddComponent<LocalTimer>();
        // The step interval; see COMBAT_TIMER_INTERVAL.
        _combatTimer.Interval = COMBAT_TIMER_INTERVAL / Managers.Player.CombatSpeedSetting;
        // The timer is given this method name as a string, so OnCombatTimer must keep that name.
        _combatTimer.NotifyMethod = "OnCombatTimer";
    }


    private void RefreshTurnDisplay() {
        // Shows the Turn value from the turn data rather than _currentTurn. Past the recorded
        // turns, it shows the empty turn's default.
        TurnLabel.text = CurrentTurn.Turn.ToString();

        float rotation = 8f;
        if (rotationDirection) {
            rotation *= -1;
        }

        // A new swing starts only when no tween is running on the battle parent, so calls made
        // during a swing change nothing. The first swing goes to +8 degrees about the vertical
        // axis, the next to -8.
        if (iTween.Count(combatController.battleParent.gameObject) <= 0) {
            iTween.RotateTo(combatController.battleParent.gameObject, new Hashtable() { {"time", turnDisplayTime}, {"rotation", new Vector3(0, rotation, 0)}, {"easetype", iTween.EaseType.easeInOutQuad}});
            rotationDirection = !rotationDirection;
        }
    }


    /// <summary>
    /// Builds the skill handler for the action's skill ID and lets it play the action. Both Upkeep
    /// entries and Action entries go through here.
    /// </summary>
    public void DoSkill(ServiceCombatActionData action) {
        Debug.Log("handle card skill: " + action);
        CombatSkill skill = CardSkillFactory.Create(this, action.SkillID);
        skill.DoSkill(action);
    }

    /// <summary>
    /// Ends each listed status effect on the card entity it names, passing along its status value.
    /// </summary>
    private void StopStatusEffects(List<ServiceCombatStatusData> statusEffects) {
        foreach (ServiceCombatStatusData statusEffect in statusEffects) {
            Debug.Log("handle card status effects: " + statusEffect);

            CombatStatusEffect statusEff = CombatStatusEffectFactory.Create(this, statusEffect.StatusFlag);
            statusEff.StopEffect(GetEntity(statusEffect.CardUID), statusEffect.StatusValue);
        }
    }


    /// <summary>
    /// Ends the battle screen if the current data carries an outcome, and reports whether it did;
    /// callers use the result to stop playback. Mission combats get the mission outcome and every
    /// other type gets the hunting one.
    /// </summary>
    private bool HandleOutcome() {
        Debug.Log("Checking HandleOutcome.");

        if (_combatData.HasOutcome) {
            Managers.Combat.setCombatActive(false);

            StopTimers();
            EnableSkipAnimations(false);
            AutoPilotButton.gameObject.SetActive(false);
            PlayerPanel.gameObject.SetActive(false);
            EnemyPanel.gameObject.SetActive(false);
            _gesturesLocked = true;

            Debug.Log("Outcome found, battle ending.");
 
            switch (Managers.Combat.CombatType) {
                case TCombatType.Mission:
                    HandleOutcomeMission();
                    break;

                default:
                    HandleOutcomeHunting();
                    break;
            }

            return true;
        }

        return false;
    }

    private void HandleOutcomeMission() {
        // Uses the first reward entry, or an empty reward when none was sent.
        ServiceRewardData rewards = (_combatData.HasRewards) ? _combatData.Rewards[0] : new ServiceRewardData();

        if (_combatData.IsWinner) {
            OutcomePopup.ShowVictory(rewards);
            Managers.Achievement.recordMissionProgress(_combatData.MissionID);
            Managers.Tutorial.SendEvent("completedMission", Managers.Mission.getCurrentCampaign() + "", "1");

        } else {
            OutcomePopup.ShowDefeat(rewards, _combatData.BattleMessage);
        }
    }

    private void HandleOutcomeHunting() {
        ServiceRewardData rewards = (_combatData.HasRewards) ? _combatData.Rewards[0] : new ServiceRewardData();

        if (_combatData.IsWinner) {
            OutcomePopup.ShowVictory(rewards);
            Managers.Achievement.recordPvpRating(Managers.Player.TrophyRating);

        } else {
            OutcomePopup.ShowDefeat(rewards, _combatData.BattleMessage);

        }
    }

    private void HandleOutcomeArena() {
        ServiceRewardData rewards = (_combatData.HasRewards) ? (_combatData.Rewards[0].UserID == Managers.Authentication.UserID) ? _combatData.Rewards[0] : _combatData.Rewards[1] : new ServiceRewardData();

        if ((_combatData.IsWinner && PlayerIsHost) || (_combatData.IsLoser && !PlayerIsHost)) {
            OutcomePopup.ShowVictory(rewards);

        } else {
            OutcomePopup.ShowDefeat(rewards, _combatData.BattleMessage);

        }
    }

    /// <summary>
    /// Stops playback and shows an error dialog, using a generic message when the given one is null
    /// or empty. Confirming the dialog leaves through the same path as a confirmed outcome.
    /// </summary>
    private void OnCombatError(string message) {
        StopTimers();

        if (string.IsNullOrEmpty(message)) {
            message = "Sorry, that wasn't supposed to happen.";
        }

        Managers.ScreenMgr.Say("Error", message, OnCombatErrorConfirmed);
    }

    private void OnCombatErrorConfirmed() {
        OnOutcomeConfirmed();
    }


    private void OnPlayerSettingUpdated() {
        // Recomputes the interval when settings change. This also replaces the short interval set
        // by SkipAnimationsTapped.
        _combatTimer.Interval = COMBAT_TIMER_INTERVAL / Managers.Player.CombatSpeedSetting;
    }

    /// <summary>
    /// Messenger handler for a card chosen from the hand; it always acts for the local player.
    /// </summary>
    public void OnCardSelected(int cardUID, int fieldOrder) {
        OnCardSelected(cardUID, fieldOrder, true);
    }

    public void OnCardSelected(int cardUID, int fieldOrder, bool isCurrentPlayer) {
        // Set first so the Play phase will not show the hand or auto-play while this card is
        // pending.
        _playingCard = true;

        // A negative slot means none was picked. The random open slot chosen here is used both for
        // the local placement and for the request sent to the server.
        if (fieldOrder < 0) {
            fieldOrder = PlayerPanel.getRandomOpenPosition();
        }

        HideHand();
        // The card is placed on the field at once. When the server's turn data later lists the
        // same play, createEntity finds the existing entity instead of making a second one.
        PlayCard(isCurrentPlayer, cardUID, GetCardData(cardUID), fieldOrder);

        if (!CheatUtil.CombatDebugEnabled) {
            Debug.Log("Playing card=" + cardUID + " skipAnimations=" + _skipAnimations);
            Managers.Combat.PlayCard(cardUID, _skipAnimations, fieldOrder);
        }
    }

    /// <summary>
    /// Opens the surrender popup showing the damage a retreat would cost.
    /// </summary>
    public void OnSurrenderRequested() {
        SurrenderPopup.OpenPopup();
        SurrenderPopup.setDamage( Managers.Deck.getRetreatDamage() );
    }

    /// <summary>
    /// Stops playback and asks the server to forfeit. The flag makes the following COMBAT_UPDATED
    /// go straight to the outcome.
    /// </summary>
    public void OnSurrenderConfirmed() {
        StopTimers();
        Managers.Combat.ForfeitBattle();
        _wasForfeited = true;
        HideHand();
    }

    public void OnSurrenderCanceled() {
    }

    /// <summary>
    /// Runs when navigating away. It removes every entity from the entity manager, commanders
    /// included, and marks combat inactive.
    /// </summary>
    public void clearCombat() {
        List<Entity> entities = Managers.Entity.getEntities<Entity>();
        foreach( Entity e in entities ) {
            Managers.Entity.removeEntity(e);
        }
        Managers.Combat.setCombatActive(false);
    }

    /// <summary>
    /// Shows the level-up popup if the player's level rose since Awake or the data carries card
    /// level-up data. Its confirmation, like the plain case, ends in OnCombatCompleted.
    /// </summary>
    public void OnOutcomeConfirmed() {
        if (initialLevel < Managers.Player.Level) {
            LevelPopup.ShowLevelUp();
            
        } else if (_combatData != null && _combatData.CardLevelUpData != null) {
            LevelPopup.ShowLevelUp();

        } else {
            OnCombatCompleted();
        }
    }

    public void OnLevelUpConfirmed() {
        OnCombatCompleted();
    }

    public void OnSPConfirmed() {
        OnCombatCompleted();
    }

    /// <summary>
    /// Leaves the combat screen for the base screen.
    /// </summary>
    public void OnCombatCompleted() {
        TCombatType combatType = Managers.Combat.CombatType;

        Managers.ScreenMgr.NavigateTo(TScreen.Base, false, string.Empty);
    }

    /// <summary>
    /// Takes new combat data, resets to turn 1 and hides the hand. Outside debug mode it then
    /// begins playback through OnUpdateCombat, which starts the timer.
    /// </summary>
    private void OnStartCombat(ServiceCombatData combatData) {
        Debug.Log("on start combat...");
        _combatData = combatData;
        InitCombat();
        HideHand();

        if (!CheatUtil.CombatDebugEnabled) {
            OnUpdateCombat(_combatData);
        }
    }

    /// <summary>
    /// Replaces the data but keeps the turn, phase and index, so playback resumes where it stopped
    /// and now reads the newer turns.
    /// </summary>
    private void OnUpdateCombat(ServiceCombatData combatData) {
        Debug.Log("on update combat: " + combatData);
        _combatData = combatData;

        bool hideAllCards = (!CurrentTurn.HasPlays && _combatData.HasOutcome);

        // After a forfeit or a skip request, the outcome is shown at once if present, and playback
        // is not restarted.
        if (_wasForfeited || _skipAnimations) {
            Debug.Log("forfeited or skip animations");
            
            if (HandleOutcome()) {
                return;
            }
        }

        if (SurrenderButton) {
            if (_combatData.HasOutcome || Managers.Tutorial.InTutorial) {
                SurrenderButton.gameObject.SetActive(false);
            }
        }

        EnableSkipAnimations(true);
        // Playback goes on from the next tick, including a Play phase that was halted waiting for
        // the player's card.
        StartTimers();
    }

    /// <summary>
    /// One playback step, called by the timer tick and directly by handlers that move on at once.
    /// </summary>
    private void OnNextStep() {
        // Returns before stopping the timer, leaving it as it is. A later tick can then retry the
        // step once the dialog closes or the controller resumes.
        if (Managers.ScreenMgr.DialogPopup.isOpen() || combatController.isPaused) {
            return;
        }

        // The timer is stopped before each step. The handler decides whether to restart it, call
        // back in at once, or leave it stopped.
        StopTimers();

        SkipEmptyPhases();

        Debug.Log("Doing phase=" + _currentPhase + " turn=" + _currentTurn);

        switch (_currentPhase) {
            case TCombatPhase.Begin:
                DoTurnStart();
                // DoTurnStart here covers a Begin phase that has data; SkipEmptyPhases calls it
                // for one without.
                DoPhaseBegin();
                break;

            case TCombatPhase.UpKeep:
                DoPhaseUpKeep();
                break;

            case TCombatPhase.Draw:
                DoPhaseDraw();
                break;

            case TCombatPhase.Play:
                DoPhasePlay();
                break;

            case TCombatPhase.Action:
                DoPhaseAction();
                break;

            case TCombatPhase.End:
                DoPhaseEnd();
                break;
        }

    }

    /// <summary>
    /// Waits one timer interval before the next step.
    /// </summary>
    private void continueStep() {
        StartTimers();
    }

    /// <summary>
    /// Moves past phases with no data for the current turn, recursing until it reaches a phase with
    /// work, Play, or End. For example, a turn with no begin data, upkeep or draws goes Begin,
    /// UpKeep, Draw, Play, calling DoTurnStart once on the way.
    /// </summary>
    private void SkipEmptyPhases() {
        TCombatPhase nextPhase = _currentPhase;

        switch (_currentPhase) {
            case TCombatPhase.Begin:
                if (!CurrentTurn.HasBeginData) {

                    // always do turn start even if begin is empty
                    DoTurnStart();
                    nextPhase = TCombatPhase.UpKeep;
                }
                break;

            case TCombatPhase.UpKeep:
                if (!CurrentTurn.HasUpkeep) {
                    nextPhase = TCombatPhase.Draw;
                }
                break;

            case TCombatPhase.Draw:
                if (!CurrentTurn.HasDraws) {
                    nextPhase = TCombatPhase.Play;
                }
                break;

            // Play is never skipped because it may need to wait for the player.
            case TCombatPhase.Play:
                break;

            case TCombatPhase.Action:
                if (!CurrentTurn.HasActions) {
                    nextPhase = TCombatPhase.End;
                }
                break;

            case TCombatPhase.End:
                break;
        }

        if (_currentPhase != nextPhase) {
            Debug.Log("Skipping phase=" + _currentPhase + " turn=" + _currentTurn);
            _currentPhase = nextPhase;
            SkipEmptyPhases();
        }
    }

    /// <summary>
    /// Refreshes the turn display and ticks the card timers of the side whose turn it is, then lets
    /// every combat entity react to the new turn.
    /// </summary>
    private void DoTurnStart() {
        RefreshTurnDisplay();
        DecrementCardTimer();

        // Tell entities to update themselves
        List<CombatEntity> entities = Managers.Entity.getEntities<CombatEntity>();
        foreach( CombatEntity e in entities ) {
            e.handleNewTurn();
        }

    }

    /// <summary>
    /// Moves to UpKeep with index 0, ends the begin-phase status effects, then waits one interval.
    /// </summary>
    private void DoPhaseBegin() {
        _currentPhase = TCombatPhase.UpKeep;
        _currentPhaseIndex = 0;

        StopStatusEffects(CurrentTurn.BeginData);
        continueStep();
    }

    /// <summary>
    /// Runs one upkeep skill per tick. Once the list is used up it switches to Draw, and still
    /// waits one more interval first.
    /// </summary>
    private void DoPhaseUpKeep() {
        if (_currentPhaseIndex < CurrentTurn.Upkeep.Count) { // still upkeep
            DoSkill(CurrentTurn.Upkeep[_currentPhaseIndex]);
            _currentPhaseIndex++;

        } else { // next phase
            _currentPhase = TCombatPhase.Draw;
        }

        continueStep();
    }

    /// <summary>
    /// Applies all draws in a single step and goes straight on to Play without waiting.
    /// </summary>
    private void DoPhaseDraw() {
        foreach (ServiceCombatDrawData draw in CurrentTurn.Draws) {
            DrawCard(draw.CardUID, GetCardData(draw.CardUID));
        }

        _currentPhase = TCombatPhase.Play;
        OnNextStep();
    }

    private void PlayRandomCard() {
        // The flag check prevents a second random card while one is pending.
        if (!_playingCard) {
            HandPanel.PlayRandomCard();
            _playingCard = true;
        }
    }

    /// <summary>
    /// Places a card for the given side, creating its entity if needed. Own cards leave the hand
    /// and take a random open player slot if none was given; enemy cards take a random open enemy
    /// slot. Tutorial events fire only when animations are not skipped.
    /// </summary>
    private void PlayCard(bool isCurrentPlayer, int cardUID, ServiceCombatCardMapData cardData, int fieldOrder = -1) {
        CombatEntity entity = createEntity(isCurrentPlayer, cardUID, cardData, fieldOrder);
        CurrentArea.onPlayCard();

        if (isCurrentPlayer) { // Play your own card
            if (fieldOrder < 0) {
                fieldOrder = PlayerPanel.getRandomOpenPosition();
            }

            // A card already placed in battle, for example by OnCardSelected, keeps its position.
            if (!entity.isInBattle) {
                entity.setPosition(true, fieldOrder);
            }

            HandPanel.RemoveCardFromHand(cardUID);

        } else { // Opponent played a card
            if (fieldOrder < 0) {
                fieldOrder = EnemyPanel.getRandomOpenPosition();
            }

            entity.setPosition(false, fieldOrder);
        }

        if (!_skipAnimations) {
            Managers.Tutorial.SendEvent("playedCard", "1");
        }

        if (!_skipAnimations && !showedSkillTutorial) {
            Tyrant.Data.Card card = Managers.Card.GetCardByID(cardData.CardID);
            CardLevelStats stats = card.getLevel(cardData.Level);

            if (stats != null) {
                foreach (CardSkill skill in stats.Skills) {
                    Managers.Tutorial.SendEvent("playedSkill", skill.SkillID);
                }

                showedSkillTutorial = true;

            }

        }
    }

    /// <summary>
    /// Returns the existing entity for this card UID if there is one, so repeated plays of the same
    /// card never create a duplicate. A new entity joins the area of the side whose turn it is.
    /// </summary>
    private CombatEntity createEntity(bool isCurrentPlayer, int cardUID, ServiceCombatCardMapData cardData, int fieldOrder) {
        if ( HasEntity(cardUID) ) {
            return GetEntity(cardUID);
        }

        string ownerID = isCurrentPlayer ? Managers.Authentication.UserID : _enemyID;
        CombatEntity entity = new CombatEntity(ownerID, cardUID);

        entity.setInfo( cardData );
        entity.controller = combatController;

        entity.setFieldOrder(fieldOrder);

        CurrentArea.addUnit(entity);
        if (isCurrentPlayer) {
            Messenger<int>.Broadcast("FIELD_SLOT_USED", fieldOrder); // tell hand panel to re-enable its slots
        }

        return entity;
    }

    /// <summary>
    /// Builds a side's commander and attaches it to that side's panel. The second argument is -1
    /// for the attacker's commander and -2 for the defender's: with the player attacking, the
    /// player's commander gets -1 and the enemy's gets -2.
    /// </summary>
    private CommanderEntity createCommander(bool isCurrentPlayer, string name, int maxHealth) {
        string ownerID = isCurrentPlayer ? Managers.Authentication.UserID : _enemyID;
        int opponentID = isCurrentPlayer == PlayerIsAttacker ? -1 : -2;

        CommanderEntity commander = new CommanderEntity(ownerID, opponentID, isCurrentPlayer ? 1001 : 1002, name, maxHealth);
        commander.controller = combatController;
        commander.setPosition(isCurrentPlayer);

        if (isCurrentPlayer) {
            PlayerPanel.setCommander(commander);
        } else {
            EnemyPanel.setCommander(commander);
        }

        return commander;
    }

    public bool HasEntity(int cardUID) {
        // Entities are keyed as "card." plus the UID, the same key GetEntity reads.
        return Managers.Entity.hasEntity("card." + cardUID);
    }

    public CombatEntity GetEntity(int cardUID) {
        return Managers.Entity.getEntity("card." + cardUID) as CombatEntity;
    }

    /// <summary>
    /// Finds what an entity attacks: the opposing unit in the same lane index as the entity's slot,
    /// or the opposing commander when that lane is empty. It works for either side by first
    /// checking which area owns the entity.
    /// </summary>
    public CombatEntity getTarget(CombatEntity entity) {
        CombatEntity target;

        if (CurrentArea.ownsEntity(entity)) {
            int slotIndex = CurrentArea.getEntityIndex(entity);
            target = OpponentArea.getEntityByLane(slotIndex);

            if (target == null) {
                target = OpponentArea.getCommander();
            }

        } else { // Set the commander as the target instead
            int slotIndex = OpponentArea.getEntityIndex(entity);
            target = CurrentArea.getEntityByLane(slotIndex);

            if (target == null) {
                target = CurrentArea.getCommander();
            }
        }

        return target;
    }

    /// <summary>
    /// Highlights the entity every time but pans only when no pan is running, so calls made during
    /// a pan only move the highlight.
    /// </summary>
    public void centerOn(CombatEntity entity) {
        combatController.highlightActiveUnit(entity);

        if (panning) {
            return;
        }

        panning = true;

        Vector3 focusWorldPoint = getCameraFocusWorldPoint();
        Vector3 newPoint = entity.getTransform().position;
        float zoomLevel = 1f;
        
        // Moves the camera on the ground plane only, by the gap between the view center and the
        // entity. For example, a focus at x 10, z 5 and an entity at x 14, z 2 move the camera by
        // 4 and -3.
        Vector3 amount = new Vector3((newPoint.x - focusWorldPoint.x) * zoomLevel, 0f, (newPoint.z - focusWorldPoint.z) * zoomLevel);
        // The oncomplete name must match finishPanning on this object, or panning would stay set
        // and block later pans.
        iTween.MoveBy(combatController.battleCamera.gameObject, new Hashtable(){{"easetype", iTween.EaseType.easeInOutQuad}, {"amount", amount}, {"time", 0.5f}, {"oncomplete", "finishPanning"}, {"oncompletetarget", gameObject} });

        combatController.battleCamera.zoom(200f, 0.5f, false);
    }

    public void finishPanning() {
        panning = false;

    }

    private Vector3 getCameraFocusWorldPoint() {
        float depth = 1000f;
        // Takes the world point under the screen center, at a depth of 1000 from the camera.
        Vector3 screenCenter = new Vector3(combatController.battleCamera.pixelWidth / 2f, combatController.battleCamera.pixelHeight / 2f, depth);
        Vector3 point = combatController.battleCamera.ScreenToWorldPoint(screenCenter);

        return point;
    }

    /// <summary>
    /// Only the player's draws are shown; enemy draws do nothing here.
    /// </summary>
    private void DrawCard(int cardUID, ServiceCombatCardMapData cardData) {
        if (IsPlayerTurn) {
            HandPanel.AddCardToHand(cardUID, cardData);
        }
    }

    private void ShowHand() {
        // During the tutorial the field slots are shown together with the hand.
        if (Managers.Tutorial.InTutorial) {
            fieldSlots.gameObject.SetActive(true);
        }
        
        if ( HandPanel.getNumCards() > 0 ) {
            HandPanel.ShowHand();
        }
    }

    private void HideHand() {
        HandPanel.HideHand();
    }

    /// <summary>
    /// Only entities of the side whose turn it is count down.
    /// </summary>
    private void DecrementCardTimer() {
        List<CombatEntity> entities = Managers.Entity.getEntities<CombatEntity>();

        foreach (CombatEntity entity in entities) {
            if (CurrentArea.ownsEntity(entity)) {
                entity.decrementTime();
            }
        }
    }


    /// <summary>
    /// Halts on the player's turn while the hand has cards, no card is in flight and the turn has
    /// no recorded plays. In that case autopilot plays a random card, or else the hand is shown;
    /// neither path restarts the timer, so playback waits until OnUpdateCombat starts it again.
    /// Otherwise the turn's recorded plays are applied and the phase moves on.
    /// </summary>
    private void DoPhasePlay() {
        if (IsPlayerTurn && (HandPanel.getNumCards() > 0 && !_playingCard) && !CurrentTurn.HasPlays) { // still valid
            if (IsPlayerTurn && _isAutoPilotOn) {
                if (!_playingCard) {
                    PlayRandomCard();
                    return;
                }

            } else {
                ShowHand();
                if (SkipAnimations) {
                    ResetSkipAnimations();
                }

                EnableSkipAnimations(false);
            }

        } else { // next phase
            if (!Managers.Tutorial.HasMessagePending) {
                HideHand();

                // Plays for both sides go through PlayCard, and a card already placed by
                // OnCardSelected is reused rather than duplicated.
                foreach (ServiceCombatPlayData play in CurrentTurn.Plays) {
                    PlayCard(IsPlayerTurn, play.CardUID, GetCardData(play.CardUID), play.FieldOrder);
                }

                // The player's pending card has now been applied, so a later Play phase may wait
                // for input again.
                if (IsPlayerTurn) {
                    _playingCard = false;
                }
            }

            // Wait for the tutorial to present itself.
            if (Managers.Tutorial.HasMessagePending) {
                _currentPhase = TCombatPhase.Play;
                // Update the combat state upon tutorial close. This will handle empty combat turns too.
                StartTimers();

            // Otherwise continue on...
            } else if (!CurrentTurn.HasActions) {
                _currentPhase = TCombatPhase.End;
                OnNextStep();

            } else {
                _currentPhase = TCombatPhase.Action;
                _currentPhaseIndex = 0;
                OnNextStep();
            }

        }
    }

    /// <summary>
    /// Runs one action per tick, and an action flagged Instant is followed by the next one at once
    /// within the same call. If a dialog is open, the index is not advanced and the same action is
    /// retried after the next interval.
    /// </summary>
    private void DoPhaseAction() {
        if (_currentPhaseIndex < CurrentTurn.Actions.Count) { // still actions
            ServiceCombatActionData action = CurrentTurn.Actions[_currentPhaseIndex];

            if (!Managers.ScreenMgr.DialogPopup.isOpen()) {
                DoSkill(action);
                _currentPhaseIndex++;

                if (action.Instant) {
                    DoPhaseAction(); // call this immediately
                    return; // don't call continueStep
                }
            }

            continueStep();

        } else { // next phase
            _currentPhase = TCombatPhase.End;
            OnNextStep();
        }
    }

    /// <summary>
    /// Ends the turn's status effects and lets the entities of the side whose turn it was handle
    /// turn end. It then advances to the Begin phase of the next turn.
    /// </summary>
    private void DoPhaseEnd() {
        Debug.Log("phase end...turn:" + _currentTurn);

        StopStatusEffects(CurrentTurn.EndData);

        // Tell entities to update themselves
        List<CombatEntity> entities = Managers.Entity.getEntities<CombatEntity>();
        foreach( CombatEntity e in entities ) {
            // Ownership is decided by user ID, so entities with any other owner count as the
            // enemy's.
            if (e.ownerID == Managers.Authentication.UserID) {
                if ( IsPlayerTurn ) {
                    e.handleTurnEnd();
                }
            } else {
                if ( IsEnemyTurn ) {
                    e.handleTurnEnd();
                }
            }
        }

        _currentPhase = TCombatPhase.Begin;

        _lastTurn = _currentTurn;
        _currentTurn++;
        _currentPhaseIndex = 0;

        combatController.highlightActiveUnit(null); // clear any additional highlighted things

        // The outcome is checked only once playback runs past the recorded turns. Without an
        // outcome, the next turn plays on empty turn data: for example, after the last of 4 turns,
        // turn 5 has nothing to replay, so on the player's turn the Play phase may halt for their
        // card.
        if (_currentTurn > _combatData.Turns.Count && HandleOutcome()) { // is current turn out of bounds & have outcome
            Debug.Log("Current turn is the last turn=" + _currentTurn + " max is " + _combatData.Turns.Count);
            StopTimers();
        } else {
            OnNextStep();
        }
    }

    /// <summary>
    /// Toggles the saved autopilot setting, mirrors it locally, updates the button sprite and
    /// notifies the player.
    /// </summary>
    public void AutoPilotTapped() {
        Managers.Player.AutoPilotSetting = !Managers.Player.AutoPilotSetting;
        _isAutoPilotOn = Managers.Player.AutoPilotSetting;
        RefreshAutoPilotState();

        Managers.ScreenMgr.Notify("Autoplay " + (Managers.Player.AutoPilotSetting ? "Enabled" : "Disabled"));
    }

    private void RefreshAutoPilotState() {
        string skin = Managers.Player.AutoPilotSetting ? "button_auto_on" : "button_auto";
        tk2dSprite sprite = AutoPilotButton.GetComponent<tk2dSprite>();
        Managers.Sprite.SwapSprite(sprite, TSprite.UI, skin);
    }

    public void SkipAnimationsTapped() {
        Debug.Log("Skip animations tapped.");
        _skipAnimations = true;
        // A near-zero interval makes the remaining steps run almost back to back.
        _combatTimer.Interval = 0.001f;
        EnableSkipAnimations(false);

        // Ends at once if the data already has an outcome; otherwise the next COMBAT_UPDATED
        // checks again.
        HandleOutcome();
    }

    /// <summary>
    /// Restores the normal interval. The Play phase calls this when it stops to wait for the
    /// player's choice.
    /// </summary>
    private void ResetSkipAnimations() {
        Debug.Log("Resetting Skip Animations");
        _skipAnimations = false;
        _combatTimer.Interval = COMBAT_TIMER_INTERVAL / Managers.Player.CombatSpeedSetting;
    }

    private void EnableSkipAnimations(bool enabled) {
        if ( Managers.Tutorial.InTutorial ) {
            enabled = false;
        }

        enabled = false;
        SkipButton.gameObject.SetActive(enabled);
    }

    public void SurrenderTapped() {
        Messenger.Broadcast("COMBAT_SURRENDER_REQUESTED");
    }


    public void StartTimers() {
        Debug.Log("start timers");
        _combatTimer.StartTimer();
    }

    public void StopTimers() {
        Debug.Log("stop timers");
        _combatTimer.StopTimer();        
    }

    private void OnCombatTimer() {
        OnNextStep();
    }

    /// <summary>
    /// Finds a card's data by UID, searching the card map, then the attack deck, then the defend
    /// deck, and returns the first match or null. In debug mode it instead builds data from the
    /// cheat card ID.
    /// </summary>
    public ServiceCombatCardMapData GetCardData(int cardUID) {
        if (CheatUtil.CombatDebugEnabled) {
            return new ServiceCombatCardMapData(cardUID, Managers.Card.GetCardByID(CheatUtil.CardID), 0);
        }

        if ( _combatData == null ) {
            return null;
        }

        foreach (ServiceCombatCardMapData cardData in _combatData.CardMap) {
            if (cardData.CardUID == cardUID) {
                return cardData;
            }
        }

        foreach (ServiceCombatCardMapData cardData in _combatData.AttackDeck) {
            if (cardData.CardUID == cardUID) {
                return cardData;
            }
        }

        foreach (ServiceCombatCardMapData cardData in _combatData.DefendDeck) {
            if (cardData.CardUID == cardUID) {
                return cardData;
            }
        }

        return null;
    }


    /// <summary>
    /// Starts a debug combat from data with only both max healths set. OnStartCombat does not start
    /// the timer in debug mode, and the coroutine keeps the battlefield swinging.
    /// </summary>
    public void SetupCombatDebug() {
        OnStartCombat(new ServiceCombatData() { PlayerMaxHealth = 10000, EnemyMaxHealth = 10000 });
        fieldSlots.SetActive(true);
        StartCoroutine(Coroutine_RefreshTurnDisplay());
    }

    /// <summary>
    /// Calls RefreshTurnDisplay every turnDisplayTime seconds, the length of one rotation swing,
    /// for as long as the coroutine runs.
    /// </summary>
    private IEnumerator Coroutine_RefreshTurnDisplay() {
        while (true) {
            RefreshTurnDisplay();
            yield return new WaitForSeconds(turnDisplayTime);
        }
    }

    /// <summary>
    /// In the tutorial, sets the tutorial setting to -1 and quits. After a forfeit, it confirms the
    /// outcome. Otherwise it asks to surrender, which opens the popup through the messenger.
    /// </summary>
    public void onBackButtonPressed() {
        if ( Managers.Tutorial.InTutorial ) {
            Managers.Player.TutorialSetting = -1;
            Application.Quit();
        }
        else if ( _wasForfeited ) {
            OnOutcomeConfirmed();
            Debug.Log("*** complete outcome popup");
        }
        else {
            SurrenderTapped();
            Debug.Log("*** surrender tapped");
        }
    }


    protected void FingerGestures_OnFingerDragBegin( int fingerIndex, Vector2 fingerPos, Vector2 startPos ) {
        if (_gesturesLocked) {
            return;
        }
    }
  

    protected void FingerGestures_OnFingerTap( int fingerIndex, Vector2 fingerPos ) {
    }

    /// <summary>
    /// Phases run in this order each turn, from Begin to End, and End then moves to Begin of the
    /// next turn.
    /// </summary>
    public enum TCombatPhase {
        Begin,
        UpKeep,
        Draw,
        Play,
        Action,
        End
    }
}
