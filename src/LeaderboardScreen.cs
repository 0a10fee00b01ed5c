/*
 * Shows a paged, scrolling leaderboard with four tabs and two sort modes, using row blocks from a
 * LeaderboardPool. Rows load in pages of 20: GetBlocksFromPool activates and positions a page's
 * blocks, stores them in _pooledBlocks and requests that page's data. The answer arrives through
 * OnPageData, which compares a generation counter so answers meant for an earlier tab or sort are
 * dropped. Update watches the scroll view's position, moves _blockLevel up or down, hides the page
 * that has gone out of range and loads the next one. Changing the tab or sort goes through
 * ResetValue, which clears every row and restarts from page zero.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TELVILIO
{
    public class LeaderboardScreen : BaseExtendScreen<LeaderboardScreen>
    {
        public Transform                  LBDataBlocksContainer;
        public LeaderboardBlock           LBDataBlock;
        public GameObject[]               Tabs; 
        public Transform                  ScrollViewLeaderboard;
        public UILabel                    MMRorKillLabel;
        public UILabel                    TopMMRorFansLabel;
        public LeaderboardBlock[]         PrevSeasonBlocks;
        public LeaderboardBlock           SelfRankBlock;
        public LeaderboardPool            BlockPool;

        private List<LeaderboardBlock>    _pooledBlocks;
        /// <summary>
        /// Index of the most recently reached page. Scrolling keeps that page and one neighbour
        /// active.
        /// </summary>
        private int                       _blockLevel                   = 0;
        private int                       _startBlockIndex              = 0;
        private int                       _lastBlockIndex               = 0;
        private int                       _currentSelectedTab           = 0;
        private int                       _offsetForBottomUpdate;
        private int                       _offsetForTopUpdate;
        private bool                      _isMMRorKillShown             = true;
        /// <summary>
        /// Stays true until PrepareScreen has set up the first page; while true, Update does no
        /// paging.
        /// </summary>
        private bool                      _isTransitionChanging               = true;
        private bool                      _isLastBlock                  = false;
        private int                       _dataCount                    = 0;
        /// <summary>
        /// ResetValue bumps this counter. Each request captures the current value so that
        /// OnPageData can ignore answers issued before the latest reset.
        /// </summary>
        private int                       _requestGeneration            = 0;
        /// <summary>
        /// Row height in UI units; the block for index i sits at y = -54 * i.
        /// </summary>
        private const float               _blockHeight                  = 54f;
        private const float               _blockOffset                  = 20f;
        private const int                 _showedTeamPerUpdate          = 20;
        private const float               _scrollViewYAxisDefaultPosition     = - 80f;
        private const int                 _maxPrevSeasonBlocksAllowed   = 3;
        /// <summary>
        /// Update stops paging down past level 9, so scrolling loads at most ranks 1 to 200.
        /// </summary>
        private const int                 _maxBlocksLevel               = 9;
        private const int                 _minBlocksLevel               = 0;


        /// <summary>
        /// Sets up the pool and loads page zero before paging in Update is allowed.
        /// </summary>
        public override void PrepareScreen()
		{
            _pooledBlocks = new List<LeaderboardBlock>();
			base.PrepareScreen();

            BlockPool.SetUpBlocks();
            GetBlocksFromPool(false);

            _isTransitionChanging = false;
		}


		public void BackToHomeScreen()
		{
			UtilScreen.ChangeScreen(EnumScreen.HomeScreen);
		}

        public void ShowGlobal()
        {
            _currentSelectedTab = 0;
            ChangeTab();
        }

        public void ShowLocal()
        {
            _currentSelectedTab = 1;
            ChangeTab();
        }

        public void ShowFriends()
        {
            _currentSelectedTab = 2;
            ChangeTab();
        }

        public void ShowTopPlayers()
        {
            _currentSelectedTab = 3;
            ChangeTab();
        }


        /// <summary>
        /// Every tab change resets the scroll position and switches back to the MMR or kill sort,
        /// which reloads from page zero. Tab 3 hides the own-rank block.
        /// </summary>
        public void ChangeTab()
        {
            for(int i=0;i<Tabs.Length;i++)
            {
                if(i == _currentSelectedTab)
                {
                    Tabs[i].SetActive(true);
                }
                else
                {
                    Tabs[i].SetActive(false);
                }
            }

            if(_currentSelectedTab == 3)
            {
                SelfRankBlock.gameObject.SetActive(false);
            }
            else
            {
                SelfRankBlock.gameObject.SetActive(true);
            }

            ScrollViewLeaderboard.gameObject.transform.localPosition = new Vector3(0f, _scrollViewYAxisDefaultPosition, 0f);
            ChangeSortToMMRorKill();
        }


        /// <summary>
        /// Tab 3 ranks players by kill count; the other tabs rank by MMR.
        /// </summary>
        public void ChangeSortToMMRorKill()
        {
            if(_currentSelectedTab == 3)
            {
                TopMMRorFansLabel.text = "TOP KILL COUNT";
                MMRorKillLabel.text    = "KILL COUNT";

            }
            else
            {
                TopMMRorFansLabel.text = "TOP MMR";
                MMRorKillLabel.text    = "MMR";
            }

            _isMMRorKillShown = true;
            ResetValue();
        }

        /// <summary>
        /// Only the top heading changes here; MMRorKillLabel keeps its previous text.
        /// </summary>
        public void ChangeSortToFans()
        {
            TopMMRorFansLabel.text = "TOP FANS";

            _isMMRorKillShown = false;
            ResetValue();
        }

        public void Update()
        {

            if(!_isTransitionChanging)
            {
                // factor is the scroll distance of one 20-row page (20 × 54 = 1080). At level L,
                // paging down happens once the scroll view's y reaches 480 + 1080 * L. For
                // example, level 0 moves to level 1 at y = 480.
                int factor = 1080;

                _offsetForBottomUpdate = (int) ( ( (factor/2f) + ( _blockOffset )+(_blockLevel * factor) ) * -1f );
                Vector3 scrollViewPos  = ScrollViewLeaderboard.gameObject.transform.localPosition;

                if((int)scrollViewPos.y >= _scrollViewYAxisDefaultPosition - _offsetForBottomUpdate)
                {

                    if(_blockLevel < _maxBlocksLevel)
                    {
                      _blockLevel++;

                      DeactivateBlocksCondition(false);
                      GetBlocksFromPool(false);
                    }
                }

                // The threshold for scrolling up sits one page lower, at 480 + 1080 * (L - 1). For
                // example, at level 1, dropping below y = 480 returns to level 0.
                _offsetForTopUpdate = (int) ( ((factor/2f) + ( _blockOffset )+((_blockLevel-1) * factor ) ) * -1f );


                 if( (int)ScrollViewLeaderboard.gameObject.transform.localPosition.y < (_scrollViewYAxisDefaultPosition - _offsetForTopUpdate))

                 {
                    if(_blockLevel > _minBlocksLevel)
                    {
                        _blockLevel--;
 
                         DeactivateBlocksCondition(true);
                        // At level 0 the page above would be index -1, so nothing is loaded; page
                        // 0 is never hidden by the way back up to level 0 and stays active.
                        if( _blockLevel != 0)
                         {
                             GetBlocksFromPool(true);
                         }
                    }
                 }
            }


        }

        /// <summary>
        /// With topBlocks true, this loads the page before _blockLevel (used after scrolling up)
        /// instead of the page at _blockLevel. Each new block is inserted into _pooledBlocks at its
        /// row index i.
        /// </summary>
        public void GetBlocksFromPool(bool topBlocks)
        {
            int start = _blockLevel * _showedTeamPerUpdate;

            if(topBlocks)
            {
                start = (_blockLevel-1) * _showedTeamPerUpdate;
            }
                
            int finish = start + _showedTeamPerUpdate;

            // The page end is clipped only once the total is known; while _dataCount is still
            // zero, all 20 rows are created. For example, with 45 entries, page 2 is cut from
            // 40–60 to 40–45 and _isLastBlock is set.
            if( (_dataCount != 0) && (finish > _dataCount))
            {
                finish = _dataCount;
                _isLastBlock = true;
            }
            
            for(int i = start ; i < finish; i++)
            {
                	
                LeaderboardBlock obj = BlockPool.GetPooledBlock();

				obj.gameObject.SetActive(true);
				// Rows stack downward by block height; for example, row 3 sits at y = -162.
				obj.transform.localPosition =  (float)i * new Vector3(0f , -_blockHeight , 0f);
				obj.transform.localScale = new Vector3(1f, 1f, 1f);

                ChangeBlockBackgroundColor(obj, i);

                _pooledBlocks.Insert(i , obj);
                
            }

            // GetDataLeaderboard reads _lastBlockIndex as the end of the page it requests.
            _lastBlockIndex     = finish;
            _startBlockIndex    = start; 
            GetDataLeaderboard(start , _showedTeamPerUpdate);
        }

		/// <summary>
		/// Ranks 1 to 3 get their own colours from LeaderboardBlocksColor entries 0 to 2; every
		/// other row uses entry 3.
		/// </summary>
		public void ChangeBlockBackgroundColor( LeaderboardBlock block, int index)
		{
			switch (index) 
			{
			case 0:
			case 1:
			case 2:
				block.gameObject.GetComponent<UISprite>().color = UtilColor.GetInstance().LeaderboardBlocksColor[index];
				break;
			default:
				block.gameObject.GetComponent<UISprite>().color = UtilColor.GetInstance().LeaderboardBlocksColor[3];
				break;
			}
		}

        /// <summary>
        /// With isBot false (scrolling down), this hides the page two levels above the new
        /// _blockLevel; for example, moving to level 2 hides rows 0 to 19. With isBot true
        /// (scrolling up), it hides the page just below the new level. While _isLastBlock is set,
        /// the hidden range is cut to the rows that exist on a short final page.
        /// </summary>
        public void DeactivateBlocksCondition(bool isBot)
        {
            if(isBot == false)
            {
                int start  = (_blockLevel - 2) * _showedTeamPerUpdate;
                int finish = start + _showedTeamPerUpdate;

                if(_lastBlockIndex < finish && _isLastBlock)
                {
                    finish = _lastBlockIndex;
                    _isLastBlock = false; 
                }

                DeactivateSomeBlocks(start , finish);
            }
            else
            {
                int start  = (_blockLevel + 1) * _showedTeamPerUpdate;
                int finish = start + _showedTeamPerUpdate;

                if(_lastBlockIndex < finish && _isLastBlock)
                { 
                    finish = _lastBlockIndex;
                    _isLastBlock = false;
                }

                DeactivateSomeBlocks(start , finish);
            }
        }

        /// <summary>
        /// Finds rows by the rank in their DataIndex label rather than by list position. It walks
        /// the list and hides each active block whose rank minus one equals the next expected
        /// index, so matches are found only in ascending order. It stops once finish is reached.
        /// The method relies on SetData having written a number into every active block's
        /// DataIndex.
        /// </summary>
        public void DeactivateSomeBlocks(int start , int finish)
        {
            int temp = start;
            for(int i = 0 ; i < _pooledBlocks.Count; i++)
            {
                if( _pooledBlocks[i].gameObject.activeInHierarchy)
                {
                    if(int.Parse(_pooledBlocks[i].DataIndex.text) - 1 == temp)
                    {
                        _pooledBlocks[i].gameObject.SetActive(false);
                        temp++;

                        if(temp == finish)
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// _requestGeneration is incremented before page zero is requested again, so any answer
        /// still in flight for the old tab or sort is ignored.
        /// </summary>
        public void ResetValue()
        {   
            for(int i = 0 ; i < _pooledBlocks.Count; i++)
            {
                _pooledBlocks[i].gameObject.SetActive(false);
            }

            _pooledBlocks.Clear();

            _blockLevel         = 0;
            _lastBlockIndex     = 0;
            _dataCount          = 0;
            _isLastBlock        = false;
            _requestGeneration++;

            GetBlocksFromPool(false);
            ScrollViewLeaderboard.gameObject.transform.localPosition = new Vector3(0f, _scrollViewYAxisDefaultPosition, 0f);
        }

        /// <summary>
        /// Hides the three previous-season rows.
        /// </summary>
        public void InactivatePrevSeasonBlocks()
        {
            for(int i = 0; i < _maxPrevSeasonBlocksAllowed; i++)
            {
                PrevSeasonBlocks[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Chooses the request by sort mode and tab. Tabs 0 and 1 fill team rows through
        /// SetCharData, and the local tab filters by the user's own Nationality. Tab 2 sends no
        /// request, so its rows are shown but never filled. Tab 3, and any other value, fills
        /// player rows through SetPlayerData.
        /// </summary>
        public void GetDataLeaderboard(int startIndex , int range)
        {
            // generation, startIndex and finish are captured now because scrolling or a reset can
            // change the fields before the answer arrives.
            int generation = _requestGeneration;
            // The page's rows run from startIndex to the last block that GetBlocksFromPool set up.
            int finish = _lastBlockIndex;
            if(_isMMRorKillShown == false)
            {
                switch (_currentSelectedTab)
                {
                    case 0: LeaderboardRequestHandler.GetInstance().GetGlobalFansLeaderboard(startIndex , range , true , true , data => OnPageData(data , SetCharData , generation , startIndex , finish));
                                break;
                    case 1: LeaderboardRequestHandler.GetInstance().GetLocalFansLeaderboard(startIndex , range , SelfUserData.GetInstance().UserCharData.Nationality , true , true , data => OnPageData(data , SetCharData , generation , startIndex , finish));
                                break;
                    case 2: break;
                    default: LeaderboardRequestHandler.GetInstance().GetPlayerFansLeaderboard(startIndex , range , true ,  data => OnPageData(data , SetPlayerData , generation , startIndex , finish));
                                break;
                }
            }
            else
            {
                switch (_currentSelectedTab)
                {
                    case 0: LeaderboardRequestHandler.GetInstance().GetGlobalMMRLeaderboard(startIndex , range , true , true , data => OnPageData(data , SetCharData , generation , startIndex , finish));
                                break;
                    case 1: LeaderboardRequestHandler.GetInstance().GetLocalMMRLeaderboard(startIndex , range , SelfUserData.GetInstance().UserCharData.Nationality , true , true , data => OnPageData(data , SetCharData , generation , startIndex , finish));
                                break;
                    case 2: break;
                    default: LeaderboardRequestHandler.GetInstance().GetPlayerKillLeaderboard(startIndex , range , true , data => OnPageData(data , SetPlayerData , generation , startIndex , finish));
                                break;
                }
            }
        }

        /// <summary>
        /// An answer to a request of an earlier tab or sort is dropped; otherwise setData fills the
        /// request's own page from startIndex and its rows left unfilled are hidden.
        /// </summary>
        private void OnPageData<T>(T data, System.Action<T> setData, int generation, int startIndex, int finish)
        {
            if(generation != _requestGeneration)
            {
                return;
            }
            // _startBlockIndex is set back to this page's start because a later page request may
            // have moved it. The setData callback then advances it by one for each filled row.
            _startBlockIndex = startIndex;
            setData(data);
            // After setData, _startBlockIndex points just past the last filled row, so only the
            // rows that got no data are hidden. For example, page 40–60 answered with 5 entries
            // hides rows 45 to 59.
            HideUnfilledRows(_startBlockIndex, finish);
        }

        private void HideUnfilledRows(int from, int to)
        {
            // Bounded by the list count, so a finish beyond the created blocks stops at the end of
            // the list.
            for(int i = from; i < to && i < _pooledBlocks.Count; i++)
            {
                _pooledBlocks[i].gameObject.SetActive(false);
            }
        }

        public void SetCharData(LeaderboardRequestHandler.CharLdbdReturnData charData)
        {
            // The total stored here clips later pages in GetBlocksFromPool.
            _dataCount = charData.LeaderboardCount;

            if(charData.Self != null)
            {
                SelfRankBlock.gameObject.SetActive(true);
                // Self.Rank is displayed plus one. The own row shows the local user's team name,
                // logo and nationality rather than data from the answer.
                SetData(SelfRankBlock,charData.Self.Rank + 1 , charData.Self.Score , SelfUserData.GetInstance().UserCharData.Team.Name , SelfUserData.GetInstance().UserCharData.Team.Logo , SelfUserData.GetInstance().UserCharData.Nationality);
            }
            else
            {
                SelfRankBlock.gameObject.SetActive(false);
            }

            if(charData.Previous != null)
            {
                // Whenever Previous is not null, exactly three entries are read from it, so it
                // must hold at least three.
                for(int i = 0 ; i < _maxPrevSeasonBlocksAllowed; i ++)
                {
                    SetData(PrevSeasonBlocks[i],i + 1, charData.Previous[i].Score , charData.Previous[i].Name , charData.Previous[i].Logo , charData.Previous[i].Nationality);
                }
            }
            else
            {
                InactivatePrevSeasonBlocks();
            }

            for(int i = 0 ; i < charData.RankList.Count ; i ++)
            {
                // Rows are written to the list slots starting at this page's start index, one per
                // RankList entry, with each slot's index plus one shown as its rank.
                SetData( _pooledBlocks[_startBlockIndex],_startBlockIndex + 1 , charData.RankList[i].Score , charData.RankList[i].Name , charData.RankList[i].Logo , charData.RankList[i].Nationality);
                _startBlockIndex ++;
            }
        }

        /// <summary>
        /// Same as SetCharData, but it leaves the own-rank block untouched.
        /// </summary>
        public void SetPlayerData(LeaderboardRequestHandler.PlayerLdbdReturnData playerData)
        {
            _dataCount = playerData.LeaderboardCount;

            if(playerData.Previous != null)
            {
                for(int i = 0 ; i < _maxPrevSeasonBlocksAllowed; i ++)
                {
                    SetData(PrevSeasonBlocks[i],i + 1, playerData.Previous[i].Score , playerData.Previous[i].Name , playerData.Previous[i].Logo , playerData.Previous[i].Nationality);
                }
            }
            else
            {
                InactivatePrevSeasonBlocks();
            }

            for(int i = 0 ; i < playerData.RankList.Count ; i ++)
            {
                SetData( _pooledBlocks[_startBlockIndex],_startBlockIndex + 1 , playerData.RankList[i].Score , playerData.RankList[i].Name , playerData.RankList[i].Logo , playerData.RankList[i].Nationality);
                _startBlockIndex ++;
            }
        }

        /// <summary>
        /// The score icon follows the current sort and tab. The nationality string is used directly
        /// as the flag sprite name.
        /// </summary>
        public void SetData(LeaderboardBlock ldbdBlock , int index,int score,string name, string logo,string nationality)
        {
            ChangeScoreIcon(ldbdBlock);

            ldbdBlock.DataIndex.text      = string.Format("{0}" , index);
            ldbdBlock.MMRFans.text        = string.Format("{0}" , score); 
            ldbdBlock.TeamName.text       = name;

            UtilImage.SetLogo(ldbdBlock.TeamIcon, logo);

            ldbdBlock.FlagIcon.spriteName = nationality;
        }

        /// <summary>
        /// Shows a skull for kill count on tab 3, a star for MMR on the other tabs, and the fans
        /// icon for the fans sort on any tab.
        /// </summary>
        public void ChangeScoreIcon(LeaderboardBlock ldbdBlock)
        {
            if(_isMMRorKillShown)
            {
                if(_currentSelectedTab == 3)
                {
                   ldbdBlock.MMRFansIcon.spriteName = "icon_skull";
                }
                else
                {
                  ldbdBlock.MMRFansIcon.spriteName = "icon_star";
                }
            }
            else
            {
                ldbdBlock.MMRFansIcon.spriteName = "icon_fans";
            }
        }

    }

}
