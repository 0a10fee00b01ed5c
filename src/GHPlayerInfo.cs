/*
 * Drives the floating info widget attached to one home-scene player: lineup number, reward popups,
 * experience and stamina bars, a countdown clock and the level-up check. Init must run first,
 * because it sets Player and caches the HomeScreen instance that CheckPlayerLevelup reads. A
 * LineupIndex of -1 means no lineup slot. SetLineupLabel and ResetDisableLineupIndex keep that
 * index in step with the label, and DisplayProgressClock uses it to place the clock. The clock
 * flag turns true when the clock tween starts and false in OnFinishedClock.
 */
using UnityEngine;

namespace TELVILIO
{
    public class GHPlayerInfo : MonoBehaviour
    {
        /// <summary>
        /// These clock offsets apply when a lineup label is shown; without a label the clock moves
        /// to x = 0 at the same height.
        /// </summary>
        private const float _clockFillX = 33f;
        private const float _clockFillY = 4.2f;

        public Transform ScaleContainer;
        public UIPanel Panel;
        public UILabel LineupLabel;
        public GHPlayerReward[] PlayerRewards;
        public TweenFill ClockFill;
        public UIPlayTween ClockPlayTween;

        [SerializeField]
        private GeneralBarProgress _progressExp;
        [SerializeField]
        private GeneralBarProgress _progressStamina;

        [System.NonSerialized]
        public GHPlayerController Player;
        public CustomUIViewPort ViewPort;
        public int LineupIndex { get; private set; }
        public bool IsProgressClock { get { return _isProgressClock; } }


        private HomeScreen _home;
        private bool _isProgressClock = false;

        # region INIT

        public void Init(GHPlayerController player, int index, BillboardPort port)
        {

            Player = player;
            // Each widget gets its own panel depth, 11 for index 0 and 12 for index 1. Each is
            // also placed 1000 units apart on x, and LineupIndex starts at -1.
            Panel.depth = 11 + index;
            LineupIndex = -1;

            ViewPort.SetTopLeftBottomRight(port);
            port.gameObject.SetActive(true);
            port.Widget.SetAnchor(player.Viewer.UIAnchor);
            transform.localPosition = new Vector3(index * 1000, 0, 0);
            _home = BaseExtendScreen<HomeScreen>.GetInstance();
        }
        #endregion

        public void SetLineupLabel(int index)
        {
            LineupIndex = index;
            LineupLabel.text = string.Format("{0}", index + 1);
            LineupLabel.gameObject.SetActive(true);
        }
        public void ActiveLineupLabel()
        {
            if (LineupIndex != -1)
                LineupLabel.gameObject.SetActive(true);
        }

        public void ResetPositionClock(bool hasLabel)
        {
            if (hasLabel)
            {
                ClockFill.transform.localPosition = new Vector3(_clockFillX, _clockFillY);
            }
            else
            {
                ClockFill.transform.localPosition = new Vector3(0f, _clockFillY);
            }
        }

        public void DisableLineupLabel()
        {
            LineupLabel.gameObject.SetActive(false);
        }

        public void ResetDisableLineupIndex()
        {
            LineupIndex = -1;
            DisableLineupLabel();
        }

        public bool IsLineupLabelActive()
        {
            return LineupLabel.isActiveAndEnabled;
        }

        public void DisplayNotifier(int needType, int value)
        {
            // needType indexes PlayerRewards directly. Types 2 and 0 also animate a bar after 0.7
            // s, from the value before the gain to the current one. Exp 450 with value 50 runs
            // 0.40 to 0.45 on a 1000 scale; stamina 80 with value -10 runs 0.90 to 0.80 on a 100
            // scale.
            PlayerRewards[needType].Active(value);
            if (needType == 2)
            {
                int currExp = Player.GHController.Simulation.Player[Player.Model.PlayerID].Exp;
                int prevExp = currExp - value;
                float delay = 0.7f;
                UtilGeneral.RunWithSecondDelay(delay, () =>
                {
                    _progressExp.ShowProgress(prevExp / 1000f, currExp / 1000f);
                });
            }
            else if (needType == 0)
            {
                int currStamina = Player.GHController.Simulation.Player[Player.Model.PlayerID].Stamina;
                int prevStamina = currStamina - value;
                float delay = 0.7f;
                UtilGeneral.RunWithSecondDelay(delay, () =>
                {
                    _progressStamina.ShowProgress(prevStamina / 100f, currStamina / 100f);
                });
            }
        }

        public void DisplayProgressClock(float duration)
        {
            // The clock is offset to clear the lineup label only when a lineup index is set.
            ResetPositionClock(LineupIndex != -1);
            _isProgressClock = true;
            ClockFill.duration = duration;
            ClockPlayTween.Play(true);
        }

        public void OnFinishedClock()
        {
            _isProgressClock = false;
        }

        public void CheckPlayerLevelup()
        {
            string dataID = Player.Model.DataID;

            int addedExp = _home.Controller.DeltaSimulation.Player[dataID].Exp;
            int totalExp = Player.Model.Exp + Player.Model.PendingExp + addedExp;

            // A level-up happens only when Exp + PendingExp + the delta from the home controller's
            // simulation reaches BaseExp and CP is still below PA. For example, 300 + 100 + 150 =
            // 550 with BaseExp 500 qualifies, unless CP >= PA.
            bool stopByMax = Player.Model.Potential.CP >= Player.Model.Potential.PA;
            bool criteria = totalExp >= SystemStatic.GetInstance().General.BaseExp;
            Debug.Log(string.Format("Check if {0} Levelup, TOTAL EXP: {1} IsBlocking: {2}", Player.Model.Name, totalExp, _home.BlockingManager.IsBlocking));
            if (criteria && !stopByMax)
            {
                Debug.Log(string.Format("{0} Levelup to: {1} IsBlocking: {2}", Player.Model.Name, Player.Model.Level + 1, _home.BlockingManager.IsBlocking));
                _home.Controller.PlayerLevelUp();
            }
        }

    }
}
