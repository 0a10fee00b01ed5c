/*
 * Lazily creates a custom-figure container and a match-costume container as children of this
 * object. Each public Init method shows one container and hides the other before filling it.
 */
using UnityEngine;

namespace TELVILIO {
    public class ModelSkinContainer : MonoBehaviour {

        private GHFigureContainer _figureContainer;
        public GHFigureContainer FigureContainer { get { return _figureContainer; } }

        private MatchSkinContainer _matchContainer;
        public MatchSkinContainer MatchContainer { get { return _matchContainer; } }

        private bool _alreadyInit;

        /// <summary>
        /// Both containers are created once, on the first call of any Init method; later calls
        /// reuse them.
        /// </summary>
        private void Init() {
            if (!_alreadyInit) {
                _figureContainer = UtilGeneral.InstantiateObject<GHFigureContainer>("Prefab 3D/Figure Container", transform);
                _matchContainer = UtilGeneral.InstantiateObject<MatchSkinContainer>("Prefab 3D/Match Skin Container", transform);
                _alreadyInit = true;
            }
        }

        public void InitPellanoModel(string playerID) {
            Init();
            FigureContainer.gameObject.SetActive(true);
            MatchContainer.gameObject.SetActive(false);

            // The figure is built from the stored data of the given player.
            SelfUserPlayerData dataPlayer = SelfUserData.GetInstance().GetPlayer(playerID);
            FigureContainer.InitCustomFigure(dataPlayer);
        }

        public void InitMatchModel(string costumeID, bool isHideWeapon = true) {
            Init();
            FigureContainer.gameObject.SetActive(false);
            MatchContainer.gameObject.SetActive(true);

            MatchContainer.ChangeCostume(costumeID, isHideWeapon);
        }

        public void SetPositionPellanoModel(Vector3 position, bool isMale) {
            var figure = FigureContainer.GetFigure(isMale);
            figure.transform.position = position;
        }

        /// <summary>
        /// Shows a default figure of the chosen gender with a single costume part swapped in.
        /// </summary>
        public void InitWholeDefaultOneCustom(string costumeID, bool isMale) {
            Init();
            FigureContainer.gameObject.SetActive(true);
            MatchContainer.gameObject.SetActive(false);

            GamePellanoCostumeData dataGHCostume = CollectionPellanoCostumes.GetInstance().GetData(costumeID);
            EnumCostume costumeEnum = UtilCostume.TypePellanoToEnum(dataGHCostume.Type);

            // The extra index passed on is 1 only for costumes of type Joint and 0 for every other
            // type.
            int extraIndex = (costumeEnum != EnumCostume.Joint ? 0 : 1);

            FigureContainer.InitDefaultFigure(isMale);
            FigureContainer.ChangeOneCostumePart(costumeID, costumeEnum, UtilCostume.GenderString(isMale), extraIndex);
        }
    }
}
