/*
 * Creates a fixed number of leaderboard blocks up front and hands out inactive ones; SetUpBlocks
 * must run before GetPooledBlock.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    public class LeaderboardPool : MonoBehaviour
    {
        public LeaderboardBlock PooledBlock;
        public Transform PooledBlockParent;
        public int PooledAmount;

        internal List<LeaderboardBlock> _pooledBlockList;

        public void SetUpBlocks()
        {
            _pooledBlockList = new List<LeaderboardBlock>();
            for (int i = 0; i < PooledAmount; i++)
            {
                LeaderboardBlock block = GameObject.Instantiate(PooledBlock) as LeaderboardBlock;
                // Without a parent, the copies stay at the scene root.
                if (PooledBlockParent != null)
                    block.transform.SetParent(PooledBlockParent);
                block.gameObject.SetActive(false);

                _pooledBlockList.Add(block);
            }
        }

        /// <summary>
        /// Returns the first inactive block, or null when all PooledAmount blocks are active.
        /// Callers must activate the block they get, or the same one is handed out again.
        /// </summary>
        public LeaderboardBlock GetPooledBlock()
        {
            for (int i = 0; i < PooledAmount; i++)
            {
                if (!_pooledBlockList[i].gameObject.activeSelf)
                    return _pooledBlockList[i];
            }
            return null;
        }
    }
}
