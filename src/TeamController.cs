/*
 * Drives one side's AI during a match by splitting its players into GroupController instances and
 * coordinating them around the bomb sites. The call order is SetOpponent, PrepareGame, StartGame,
 * StartLogic, then MatchUpdate once per tick. MatchUpdate folds in groups queued in NewGroupList,
 * ages battle tags, drops dead players and groups, runs any deferred bomb handling and may start a
 * defuse rush before it updates threat, groups and players. Opponents that are spotted become
 * battle tags, which live groups hear about and which can retarget the plant. The merge methods
 * let an arriving group fold into the main group at a site.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using TELVILIO;
using UnityEngine;
using PlayerList = System.Collections.Generic.List<TELVILIO.PlayerController>;
using GroupList = System.Collections.Generic.List<TELVILIO.GroupController>;


namespace TELVILIO
{
    
    public class TeamController
    {
        /// <summary>
        /// StartLogic sends Terrorist groups to rush and CounterTerrorist groups to defend. After a
        /// plant, HandleBomb sends counter-terrorists to defuse and terrorists to defend the bomb.
        /// </summary>
        public enum SideType { Terrorist, CounterTerrorist }

        public TeamController.SideType TeamType;
        public TeamController OppTeam;

        public BaseUserCards RoundCard { get; private set; }
        [field: NonSerialized] public MatchTeamThreat ThreatControl;
        
        /// <summary>
        /// Selects this team's entries in DataMatchStat's CardList and FurnitureList during
        /// StartGame.
        /// </summary>
        [field: NonSerialized] public int TeamIndex;
        [field: NonSerialized] public PlayerList PlayerList;
        [field: NonSerialized] public GroupList GroupList;
        /// <summary>
        /// Groups that SplitSkirmish and SplitMove create during a tick wait here and join
        /// GroupList at the start of the next MatchUpdate.
        /// </summary>
        [field: NonSerialized] public GroupList NewGroupList;
        [field: NonSerialized] public GroupController BombGroup;
        // player, time
        [field: NonSerialized] public List<PlayerController> BattleTagKey;
        /// <summary>
        /// Seconds since each key in BattleTagKey was last tagged. SetBattleTag and MatchUpdate add
        /// and remove entries in both collections together.
        /// </summary>
        [field: NonSerialized] public Dictionary<PlayerController, float> BattleTagTime;
        
        // bomb check point
        [field: NonSerialized] public List<DataBomb> BombCheck;
        
        [field: NonSerialized] public MatchRoute Route;
        [field: NonSerialized] public MatchTacticValue TacticValue;
        [field: NonSerialized] public PlayerAttribute FurnitureAttr;

        /// <summary>
        /// Set by NotifyBombPlanted, so HandleBomb runs inside the next MatchUpdate rather than
        /// inside the planting call.
        /// </summary>
        private bool _bombTrigger;
        /// <summary>
        /// Makes DefuseRush start at most once between StartGame calls.
        /// </summary>
        private bool _defuseRush;
        /// <summary>
        /// Limits CheckBombRetarget to one successful retarget between StartGame calls.
        /// </summary>
        private bool _bombRetarget;

        /// <summary>
        /// PlayerList and Route are not created here. PlayerList must be assigned and PrepareGame
        /// and StartGame called before StartLogic or MatchUpdate use them.
        /// </summary>
        public TeamController(TeamController.SideType side)
        {
            this.TeamType = side;
            this.ThreatControl = new MatchTeamThreat(this);

            this.GroupList = new GroupList();
            this.NewGroupList = new GroupList();
            this.BattleTagKey = new List<PlayerController>();
            this.BattleTagTime = new Dictionary<PlayerController, float>();
        }

        public bool IsDefuseRush
        {
            get { return this._defuseRush; }
        }
        
        public void SetOpponent(TeamController opp)
        {
            this.OppTeam = opp;
        }
        
        public void PrepareGame()
        {
            // The team works on the object returned by cloning the map's Route. It randomizes the
            // distances of that clone and then caches its data.
            Route = MatchController.Instance.Map.Route.Clone();
            Route.RandomizeDistance();
            Route.CacheData();
        }
        
        public void StartGame()
        {
            // Resets the bomb flags and groups, then builds TacticValue from this side's card set,
            // which is TR for Terrorist and CT otherwise.
            _bombTrigger = false;
            _defuseRush = false;
            _bombRetarget = false;
            GroupList = new GroupList();
            NewGroupList = new GroupList();
            var stat = DataMatchStat.GetInstance();
            MatchData.MatchUserCard team = stat.CardList[TeamIndex];
            
            IEnumerable<BaseUserCards> cards = team.CT;
            if (TeamType == SideType.Terrorist) {
                cards = team.TR;
            }
            TacticValue = new MatchTacticValue(cards);
            TacticValue.Init();
            
            var collection = CollectionFurnitures.GetInstance();
            List<string> furList = DataMatchStat.GetInstance().FurnitureList[TeamIndex];
            FurnitureAttr = new PlayerAttribute();
            // Adds the BonusAttr of every furniture in FurnitureList[TeamIndex] into
            // FurnitureAttr. Entries with a null BonusAttr add nothing.
            foreach (string fID in furList) {
                var data = collection.GetData(fID);
                if (data.BonusAttr != null)
                    FurnitureAttr += data.BonusAttr;
            }
        }
        
        // calls from player
        public void InitiateBattle(PlayerController spotter, PlayerController opponent)
        {
            // Unlike SetBattleTag, this does not skip dead groups.
            foreach (var group in this.GroupList) {
                group.InitiateBattle(spotter, opponent);
            }
        }
        
        public void SetBattleTag(PlayerController opponent)
        {
            // Tagging a known opponent again only resets its timer to 0, which extends the tag.
            // Only a new tag notifies the live groups and may trigger a plant retarget.
            bool isNew = !this.BattleTagKey.Contains(opponent);
            this.BattleTagTime[opponent] = 0;

            if (isNew) {
                this.BattleTagKey.Add(opponent);
                foreach (var group in this.GroupList) {
                    if (group.DeadGroup == false) {
                        group.NewBattleTag(opponent);
                    }
                }
                CheckBombRetarget();
            }
        }
        
        /// <summary>
        /// Runs only while the plant is under way, judged from the first group found holding the
        /// bomb: that group must be on its plant route and out of battle. If no group holds the
        /// bomb, nothing happens.
        /// </summary>
        private void CheckBombRetarget()
        {
            if (_bombRetarget) return;
            bool bombPlanting = false;
            foreach (var group in this.GroupList) {
                if (group.HaveBomb) {
                    bombPlanting = group.IsPlantRoute() && !group.IsBattle();
                    break;
                }
            }
            if (!bombPlanting) return;

            int count = 0;
            foreach (var player in this.OppTeam.PlayerList) {
                if (player.Model.IsDead() == false)
                    count++;
            }

            // A retarget needs more tags than half the living opponents. With 5 opponents alive
            // threatRatio is 2.5, so at least 3 tags are required.
            float threatRatio = count * 0.5f;
            if (threatRatio >= this.BattleTagKey.Count) {
                return;
            }

            {
                Dictionary<MatchArea, int> threat = new Dictionary<MatchArea, int>();
                Dictionary<MatchArea, DataBomb> candidate = new Dictionary<MatchArea, DataBomb>();
                
                // Scores each site by the tagged opponents standing in its center area, and tags
                // elsewhere are ignored. Site center areas must be distinct, or Add throws.
                foreach (var data in MatchController.Instance.Map.BombList) {
                    var ARE = data.BombCenter.Area;
                    threat.Add(ARE, 0);
                    candidate.Add(ARE, data);
                }

                foreach (var player in this.BattleTagKey) {
                    var ARE= player.MoveArea;
                    if (threat.ContainsKey(ARE)) {
                        threat[ARE] += 1;
                    }
                }

                {
                    DataBomb bombSite = null;
                    // Sites whose tag count exceeds threatRatio are dropped, and bombSite ends as
                    // the last site kept. With 3 tags at A, 0 at B and threatRatio 2.5, A is
                    // dropped and B is kept.
                    foreach (var kvp in threat) {
                        var ARE = kvp.Value;
                        if (threatRatio < ARE) {
                            candidate.Remove(kvp.Key);
                        } else {
                            bombSite = candidate[kvp.Key];
                        }
                    }
                    
                    // Retargets only when exactly one site remains, so bombSite is that site. If
                    // none or several remain, the flag stays unset and a later new tag can try
                    // again.
                    if (candidate.Count != 1) {
                        return;
                    }

                    // Every plant-route group out of battle that targets another site switches,
                    // not only the group carrying the bomb.
                    foreach (var group in this.GroupList) {
                        if (group.IsPlantRoute() && !group.IsBattle() && !group.IsPlantGroup(bombSite)) {
                            group.ChangePlantTarget(bombSite);
                        }
                    }
                    this._bombRetarget = true;
                    Debug.LogWarning("Bomb Retargetting");
                }
            }
        }
        
        // calls from Bomb planting
        public void NotifyBombPlanted()
        {
            this._bombTrigger = true;
        }
        
        // calls from MatchController
        public void NotifyBombResponsibility()
        {
            // Picks one group at random among the live groups that are not in battle and sends it
            // to the bomb's current position. BombGroup is null when every group is dead or
            // fighting.
            GroupList ftn = new GroupList();
            foreach (var group in this.GroupList) {
                if ( ! group.DeadGroup && ! group.IsBattle()) {
                    ftn.Add(group);
                }
            }
            if (ftn.Count > 0) {
                int i = UtilRandom.Range(0, ftn.Count);
                var group = ftn[i];
                group.SetLogic(
                    new LogicRetrieveController(group, 
                                                MatchController.Instance.Bomb.transform.position));
                this.BombGroup = group;
            } else {
                this.BombGroup = null;
            }
        }
        
        // calls from groups
        public void NotifyBombSite(GroupController notifier, DataBomb bombSite)
        {
            // Relays the site to every other live group and skips the group that reported it.
            foreach (var group in GroupList) {
                if ( !group.DeadGroup && group != notifier) {
                    group.NotifyBombSite(bombSite);
                }
            }
        }

        // calls from Bomb, MatchController
        public void HandleBomb()
        {
            if (this.TeamType == SideType.CounterTerrorist) {
                HandleDefuseMode();
            } else {
                HandleDefendBomb();
            }
        }
        
        public void HandleDefuseMode()
        {
            var plantedSite = MatchController.Instance.Bomb.PlantSite;
            // BombCheck starts as every site except the planted one. Each player removes at most
            // one site whose center area matches the player's MoveArea, and the planted site is
            // appended last. With sites A and B, a plant at A and a player standing in B's area,
            // BombCheck ends as [A].
            this.BombCheck = new List<DataBomb>(MatchController.Instance.Map.BombList);
            this.BombCheck.Remove(plantedSite);
            
            foreach (var player in this.PlayerList) {
                // The reaction delay is a roll between 0.1 and 3 plus the player's TimeBombReact,
                // floored at 0.1. A roll of 0.5 with TimeBombReact at -1 gives 0.1.
                float delay = Mathf.Max(0.1f, UtilRandom.Range(0.1f, 3.0f) + player.Ability.TimeBombReact);
                player.DelayNextTask(delay);
                for (int i = 0; i < this.BombCheck.Count; i++) {
                    if (this.BombCheck[i].BombCenter.Area == player.MoveArea) {
                        this.BombCheck.RemoveAt(i);
                        break;
                    }
                }
            }
            this.BombCheck.Add(plantedSite);

            Debug.Log(string.Format("<{0}>[Counter Terrorist] Starting Defuse Mission", MatchController.Instance.TurnCount));
            
            foreach (var group in this.GroupList) {
                if (group.DeadGroup) continue;
                group.SetPlantReact();
            }
        }

        public void HandleDefendBomb()
        {
            var plantedSite = MatchController.Instance.Bomb.PlantSite;
            
            // Dead groups and the group planting at this site keep their logic, and every other
            // group reacts to the plant.
            foreach (var group in this.GroupList) {
                if (group.DeadGroup || group.IsPlantGroup(plantedSite))
                    continue;
                group.SetPlantReact();
            }
        }

        public void DefuseRush()
        {
            Debug.LogWarning("Defuse Rush");
            var plantedSite = MatchController.Instance.Bomb.PlantSite;
            // Needs BombCheck to be set by HandleDefuseMode, because building a list from null
            // throws. Tries a rusher for every site in BombCheck and for the planted site, which
            // is added if it is missing.
            var defuseCheckList = new List<DataBomb>(this.BombCheck);
            if ( ! defuseCheckList.Contains(plantedSite)) {
                defuseCheckList.Add(plantedSite);
            }
            
            foreach (var area in defuseCheckList) {
                DefuseRushCheck(area);
            }
        }

        public void DefuseRushCheck(DataBomb bombSite)
        {
            // Chooses one player to rush the defuse at bombSite and moves that player into a new
            // group. The main defuse group's defuser is used when that group exists, has a defuser
            // and is out of battle. Otherwise a random roll picks among living players within 15
            // XZ units of the site center.
            GroupController currentMain = null;
            GroupList involedGroup = new GroupList();
            GroupList involedGroup2 = new GroupList();

            foreach (var group in this.GroupList) {
                bool searchNextGroup = false;
                if (group.IsMainDefuseGroup(bombSite) && group.GetDefuser() != null) {
                    currentMain = group;
                    searchNextGroup = true;
                }
                else if (group.IsDefuseGroup(bombSite)) {
                    searchNextGroup = true;
                }
                if (searchNextGroup) {
                    involedGroup2.Add(group);
                    if ( ! group.IsBattle()) {
                        involedGroup.Add(group);
                    }
                }
            }
            
            PlayerController defuser = null;
            if (currentMain != null && !currentMain.IsBattle()) {
                var mainDefuser = currentMain.GetDefuser();
                defuser = mainDefuser;
            } else {
                // Players with 25 health or more are tried first, and each list is ordered by
                // ChanceDefuseRush from highest to lowest. Each candidate passes with that chance,
                // so with chances 0.8 and 0.3 the second player is tried only if the first roll
                // fails. If every roll fails, no rush is made.
                float range = 15.0f;
                int hpThres = 25;

                var pos = bombSite.BombCenter.transform.position;
                List<PlayerController> strongList = new List<PlayerController>();
                List<PlayerController> weakList = new List<PlayerController>();
                
                foreach (var player in this.PlayerList) {
                    if (player.Model.IsDead()) continue;
                    float dist = UtilMatch.GetXZDistance(player.MovePosition, pos);
                    if (dist > range) continue;
                    if (player.Model.GetHealthValue() >= hpThres) {
                        strongList.Add(player);
                    } else {
                        weakList.Add(player);
                    }
                }
                
                var ss = strongList.OrderByDescending(p => p.Ability.ChanceDefuseRush);
                var ws = weakList.OrderByDescending(p => p.Ability.ChanceDefuseRush);
                var q = ss.Concat(ws);
                foreach (var player in q) {
                    if (UtilRandom.Range(0.0f, 1.0f) < player.Ability.ChanceDefuseRush) {
                        defuser = player;
                        break;
                    }
                }
            }
            
            if (defuser != null) {
                // Create Rush Group
                defuser.Group.SplitGroup(defuser);
                GroupController rushGroup = new GroupController(this);
                rushGroup.JoinGroup(defuser);
                rushGroup.DefuseRush(bombSite);
                // Added to GroupList directly instead of through NewGroupList. When called from
                // MatchUpdate's group loop, the new group lands past the current index and is
                // visited in that same loop.
                this.GroupList.Add(rushGroup);
            } else {
                Debug.LogWarning("Defuse Rush Failed");

            }
        }
        
        // calls from user tactic event
        public void SplitSkirmish(PlayerController player)
        {
            // The split player forms a one-player group that skirmishes away from its former
            // group, and it joins GroupList on the next MatchUpdate.
            GroupController fromGroup = player.Group;

            fromGroup.SplitGroup(player);
            
            GroupController newGroup = new GroupController(this);
            newGroup.JoinGroup(player);
            newGroup.StartSkirmish(fromGroup);
            this.NewGroupList.Add(newGroup);
        }
        
        public void SplitMove(GroupController group, List<PlayerController> players)
        {
            // The players move as a block into a new group that skirmishes toward a site picked by
            // the ChanceBombA roll.
            group.SplitGroup(players);

            GroupController newGroup = new GroupController(this);
            newGroup.JoinGroup(players);
            
            var area = GetRandomBombSite();
            newGroup.StartSkirmish(area);
            this.NewGroupList.Add(newGroup);
        }
        
        // calls from group
        public bool DefuseMerging(GroupController newArrivingGroup, DataBomb bombArea)
        {
            // The first live group, other than the arriving one, that is the main defuse group for
            // the site absorbs the arriving group's players. The arriving group is then marked
            // dead and removed by the next MatchUpdate. Returns false and changes nothing when no
            // such group exists.
            bool result = false;
            foreach (var group in GroupList) {
                if (group.DeadGroup) {
                    continue;
                } else if (group != newArrivingGroup && group.IsMainDefuseGroup(bombArea)) {
                    result = true;
                    group.MergeBombGroup(newArrivingGroup.PlayerList);
                    break;
                }
            }

            if (result) {
                newArrivingGroup.DeadGroup = true;
            }

            return result;
        } 
        
        public bool PlantMerging(GroupController newArrivingGroup, DataBomb bombTarget)
        {
            // Uses the same merge rule as DefuseMerging, matched on the main plant group for the
            // target.
            bool result = false;
            foreach (var group in GroupList) {
                if (group.DeadGroup) {
                    continue;
                } else if (group != newArrivingGroup && group.IsMainPlantGroup(bombTarget)) {
                    result = true;
                    group.MergeBombGroup(newArrivingGroup.PlayerList);
                    break;
                }
            }

            if (result) {
                newArrivingGroup.DeadGroup = true;
            }

            return result;
        }
        
        public bool DefendMerging(GroupController newArrivingGroup, DataBomb bombTarget)
        {
            // Uses the same merge rule as DefuseMerging, matched on the main camp group for the
            // target.
            bool result = false;
            foreach (var group in GroupList) {
                if (group.DeadGroup) {
                    continue;
                } else if (group != newArrivingGroup && group.IsMainCampGroup(bombTarget)) {
                    result = true;
                    group.MergeBombGroup(newArrivingGroup.PlayerList);
                    break;
                }
            }

            if (result) {
                newArrivingGroup.DeadGroup = true;
            }

            return result;
        }
        
        private void ClearGroup()
        {
            this.GroupList.Clear();
        }
        
        // game logic
        public void MatchUpdate()
        {
            // Queued groups join before the tick, so they are updated and pruned with the rest.
            if (this.NewGroupList.Count > 0) {
                this.GroupList.AddRange(this.NewGroupList);
                this.NewGroupList.Clear();
            }
            
            // Tags on dead opponents are dropped at once. The others age by
            // ConstMatch.SecondsPerTick and expire once past ValueTagDuration. Removals are
            // collected first because BattleTagKey cannot change during its foreach.
            List<PlayerController> battleClearList = new List<PlayerController>();
            foreach (var player in this.BattleTagKey) {
                if (player.Model.IsDead()) {
                    battleClearList.Add(player);
                    continue;
                }
                
                this.BattleTagTime[player] += ConstMatch.SecondsPerTick;
                if (this.BattleTagTime[player] > this.TacticValue.ValueTagDuration) {
                    Debug.Log(string.Format("<{0}> Battle Tag Expire [{1}]", 
                                            MatchController.Instance.TurnCount, player.Viewer.name));
                    battleClearList.Add(player);
                }
            }
            foreach (var player in battleClearList) {
                this.BattleTagKey.Remove(player);
                this.BattleTagTime.Remove(player);
            }

            // Index loops are used because entries are removed in place, and i-- and k-- revisit
            // the slot that a removal shifted into.
            for (int k = 0; k < this.GroupList.Count; k++) {
                var group = this.GroupList[k];
                if ( !group.DeadGroup) {
                    for (int i = 0; i < group.PlayerList.Count; i++) {
                        var player = group.PlayerList[i];
                        if (player.Model.IsDead()) {
                            group.PlayerList.RemoveAt(i--);
                            player.Viewer.name = "[Dead]" + player.Viewer.name;
                        }
                    }
                    
                    // A group emptied by deaths is marked dead and its battle is ended in this
                    // same tick, then it is removed below.
                    if (group.PlayerList.Count == 0) {
                        group.DeadGroup = true;
                        group.EndBattle(false, null, false);
                    }
                }
                
                if (group.DeadGroup) {
                    // When a defuse-rush group is lost, DefuseRushCheck runs again for its target
                    // so another player may take over the rush.
                    if (group.IsDefuseRush()) {
                        this.DefuseRushCheck(group.GetDefuseRushTarget());
                    }
                    this.GroupList.RemoveAt(k--);
                }
            }
            
            // Deferred from NotifyBombPlanted and cleared after HandleBomb, so HandleBomb runs
            // once per plant.
            if (_bombTrigger) {
                HandleBomb();
                _bombTrigger = false;
            }

            var match = MatchController.Instance;
            
            // 폭탄 해제 설치에 영향을 주는 로직
            if (TeamType == SideType.CounterTerrorist && !_defuseRush && match.Bomb.IsActivated) {
                // Only counter-terrorists start the rush, and only once, when an active bomb has
                // less than 8 seconds left.
                if (match.Bomb.TimeCountdown < 8.0f) {
                    DefuseRush();
                    _defuseRush = true;
                }
            }
            
            // Team threat and then each player's threat are updated before the groups and players
            // act this tick.
            this.ThreatControl.MatchUpdate();
            foreach (var player in this.PlayerList) {
                player.ThreatControl.MatchUpdate();
            }
            
            foreach (var group in this.GroupList) {
                group.MatchUpdate();
            }
            foreach (var player in this.PlayerList) {
                player.MatchUpdate();
            }
        }
        
        public void StartLogic()
        {
            if (MatchController.Instance.Map.BombEnabled) {
                // GetFormation(5) gives group sizes that take consecutive players from a copy of
                // PlayerList, so [2,3] makes groups of players 0-1 and 2-4. A size larger than the
                // players left makes GetRange throw.
                int[] setting = this.TacticValue.GetFormation(5);
                
                var playerList = new PlayerList(this.PlayerList);
                foreach (int s in setting) {
                    var list = playerList.GetRange(0, s);
                    playerList.RemoveRange(0, s);
                    
                    GroupController group = new GroupController(this);
                    group.JoinGroup(list); 
                    
                    GroupList.Add(group);

                    // A group skirmishes when its roll falls below ChanceCampSplit. Otherwise
                    // terrorists rush the site picked for it and counter-terrorists defend it.
                    bool isSkirmish = UtilRandom.Range(0.0f, 1.0f) < this.TacticValue.ChanceCampSplit;
                    var bombSite = GetRandomBombSite();
                  
                    if (isSkirmish) {
                        group.StartSkirmish(bombSite);
                    } else {
                        if (TeamType == SideType.Terrorist) {
                            group.StartRush(bombSite);
                        } else {
                            group.StartDefend(bombSite);
                        }
                    }
                }
            } else {
                TacticSkirmishOnePlayer();
            }
        }
        
        public DataBomb GetRandomBombSite()
        {
            // A roll below ChanceBombA picks BombA and any other roll picks BombB, so with 0.7
            // only rolls under 0.7 give A.
            bool val = UtilRandom.Range(0.0f, 1.0f) < this.TacticValue.ChanceBombA;
            if (val) {
                return MatchController.Instance.Map.BombA;
            } else {
                return MatchController.Instance.Map.BombB;
            }
        }
        
        public void TacticSkirmishOnePlayer()
        {
            // Without bombs, each of the first five players becomes a group of one: the bomb
            // carrier takes a random bomb task and the others skirmish. PlayerList must hold at
            // least five players.
            for (int i = 0; i < 5; i++) {
                GroupController group = new GroupController(this);
                group.JoinGroup(PlayerList[i]);
                if (PlayerList[i].Model.HaveBomb) {
                    group.StartRandomBomb();
                } else {
                    group.StartSkirmish();
                }
                GroupList.Add(group);
            }
        }
    }
}
