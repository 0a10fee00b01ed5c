/*
 * Keeps one user's furniture, rooms and expansion level. Furniture is keyed by each piece's
 * instance ID (GID), while FurnitureID names its type. A piece counts as stored when IsPlaced is
 * false, and placing it through SetDataFromView copies position, rotation, colour and attachment
 * from a view model. Points and bonus attributes are summed over placed pieces only, by looking up
 * each type in the furniture collection. The expansion methods read ExpansionData from the static
 * config, where entry i describes the step to level i + 1.
 */
using System.Collections.Generic;

namespace TELVILIO
{
    public class NewUserPellano
    {
        public string UserID;
        public int ExpansionLevel;
        public Dictionary<string, UserFurnitureData> FurnitureList;
        public Dictionary<string, UserPellaNoRoomData> RoomList;
        public string BaseRoomWallID;
        public string BaseRoomFloorID;

        #region FURNITURE STORAGE

        /// <summary>
        /// 특정 가구의 furnitureGID 를 찾는다.
        /// </summary>
        /// <param name="furnitureID"></param>
        /// <returns>찾지 못했을 경우 String.Empty</returns>
        public string GetUnPlacedFurniture(string furnitureID)
        {
            // Returns the first unplaced match in dictionary order. With several stored pieces of
            // one type, which GID comes back is not guaranteed.
            string furnitureGID = string.Empty;
            foreach (var pair in FurnitureList)
            {
                // 아이디가 같다면
                if (pair.Value.FurnitureID == furnitureID)
                {
                    // 배치 안되었다 = 창고에 있다
                    if (!pair.Value.IsPlaced)
                    {
                        furnitureGID = pair.Key;
                        break;
                    }
                }
            }

            return furnitureGID;
        }

        public void SetDataFromView(string furGID, FurnitureModel model)
        {
            // An unknown GID is ignored. Only the x and z of the model position are kept. When the
            // model is attached to nothing, the attachment becomes an empty GID with index -1.
            if (FurnitureList.ContainsKey(furGID))
            {
                FurnitureList[furGID].IsPlaced = true;
                FurnitureList[furGID].Position = new PositionData(model.PositionValue.x, model.PositionValue.z);
                FurnitureList[furGID].RotationIdx = model.RotationValue;
                FurnitureList[furGID].ColorIdx = model.ColorValue;
                FurnitureList[furGID].AttachedTo.FurnitureGID =
                    model.AttachedToModel != null ? model.AttachedToModel.OwnedID : string.Empty;
                FurnitureList[furGID].AttachedTo.PosIdx = model.AttachedToModel != null
                    ? model.AttachedToPosIdx
                    : -1;
            }
        }

        public void SetFurniturePlacedData(string furGID, bool isPlaced)
        {
            // An unknown GID is ignored and no entry is created.
            if (FurnitureList.ContainsKey(furGID))
            {
                FurnitureList[furGID].IsPlaced = isPlaced;
            }
        }

        public int StorageCount(string furnitureID)
        {
            if (FurnitureList == null) return 0;
            int count = 0;
            foreach (var pair in FurnitureList)
            {
                // The static string.Equals compares null IDs without throwing.
                if (string.Equals(pair.Value.FurnitureID, furnitureID) && !pair.Value.IsPlaced)
                    count++;
            }

            return count;
        }

        public void AddNewFurniture(string furnitureGID, string furnitureID)
        {
            // A new piece starts unplaced (false) at position (0, 0) with two zero indices.
            UserFurnitureData userFurnitureData =
                new UserFurnitureData(furnitureID, false, new PositionData(0, 0), 0, 0);

            AddFurniture(furnitureGID, userFurnitureData);
        }

        public void AddFurniture(string furnitureGID, UserFurnitureData userFurnitureData)
        {
            // Dictionary.Add throws ArgumentException when the GID already exists.
            FurnitureList.Add(furnitureGID, userFurnitureData);
        }

        #endregion

        #region POINT RELATED

        public int GetGHPoints()
        {
            int ghPts = 0;
            CollectionFurnitures collection = BaseCollectionSystem<CollectionFurnitures, GameFurnitureData>.GetInstance();
            foreach (var pair in FurnitureList)
            {
                // 가구가 배치 되었을 때만 포인트 합산
                if (pair.Value.IsPlaced)
                {
                    string furnitureID = pair.Value.FurnitureID;
                    // Each placed piece adds its type's PellanoPoint. For example, placed pieces
                    // worth 5 and 3 give 8.
                    int furniturePoint = collection.GetData(furnitureID).PellanoPoint;
                    ghPts += furniturePoint;
                }
            }

            return ghPts;
        }

        public List<string> GetPlacedFurnitureIdList()
        {
            var ret = new List<string>();
            // Reads the current user's list through SelfUserData, not this instance's
            // FurnitureList. A type placed twice appears twice.
            foreach (var pair in SelfUserData.GetInstance().UserPellano.FurnitureList)
            {
                if (!pair.Value.IsPlaced)
                    continue;
                ret.Add(pair.Value.FurnitureID);
            }

            return ret;
        }

        public PlayerAttribute GetTotalFurnitureAttr()
        {
            var goods = BaseCollectionSystem<CollectionFurnitures, GameFurnitureData>.GetInstance();
            PlayerAttribute totalAttr = new PlayerAttribute();
            foreach (var pair in FurnitureList)
            {
                if (!pair.Value.IsPlaced)
                    continue;

                GameFurnitureData data = goods.GetData(pair.Value.FurnitureID);
                // Types with no bonus are skipped. Each + returns a new PlayerAttribute that
                // replaces the running total.
                if (data.BonusAttr != null)
                    totalAttr += data.BonusAttr;
            }

            return totalAttr;
        }
        #endregion //POINT RELATED

        #region EXPANSION RELATED

        public int GetExpansionCost(int levelBefore, int levelAfter)
        {
            int value = 0;
            var cfg = BaseInstanceSystem<SystemStatic>.GetInstance().Pellano;
            var lst = cfg.ExpansionData;
            // Adds the UpgradeCost of entries levelBefore up to levelAfter - 1. For example, 2 to
            // 4 sums entries 2 and 3, and equal levels give 0.
            for (int i = levelBefore; i < levelAfter; i++)
            {
                value += lst[i].UpgradeCost;
            }

            return value;
        }

        public bool ValidateExpansion(int expansionLevel, int ghLevel)
        {
            var cfg = BaseInstanceSystem<SystemStatic>.GetInstance().Pellano;
            var lst = cfg.ExpansionData;
            // expansionLevel is 1-based, so level 3 reads entry 2 and passes when that entry's
            // unlock level is at most ghLevel.
            int lvlReq = lst[expansionLevel - 1].UnlockLevel;
            return lvlReq <= ghLevel;
        }

        public int GetExpansionUnlockLevel(int levelAfter)
        {
            var cfg = BaseInstanceSystem<SystemStatic>.GetInstance().Pellano;
            var lst = cfg.ExpansionData;
            // Uses the same 1-based lookup as ValidateExpansion but returns the required level
            // itself.
            int lvlReq = lst[levelAfter - 1].UnlockLevel;
            return lvlReq;
        }

        /// <summary>
        /// Uses equality, so only a level exactly equal to the entry count reports true.
        /// </summary>
        public bool IsExpansionLevelMax(int expansionLevel)
        {
            var cfg = BaseInstanceSystem<SystemStatic>.GetInstance().Pellano;
            var lst = cfg.ExpansionData;
            // Maximum is the entry count; e.g. 5 entries give max level 5.
            return expansionLevel == lst.Count;
        }

        #endregion //EXPANSION RELATED
    }
}
