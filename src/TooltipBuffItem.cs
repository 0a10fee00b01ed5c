/*
 * One panel of the buff tooltip: a title and a pool of rows cloned from a hidden template. Show
 * fills one row per trait, creating rows when the pool is too small, and places them below the
 * title. It then resizes the background to fit and hides the rows left over from earlier, longer
 * lists. Awake must run before Show, because it creates the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    public class TooltipBuffItem : MonoBehaviour
    {
        public UILabel Title;
        public GameObject RowTemplate;
        public Transform BuffContainer;

        [Header("Background Calculation")]
        public UIWidget Background;
        public int TitleValue;
        public int RowValue;
        public int Offset;

        private List<TooltipBuffRow> _rowList;

        private void Awake()
        {
            _rowList = new List<TooltipBuffRow>();
            RowTemplate.SetActive(false);
        }

        private void Reset()
        {
            DefaultValue();
        }

        [ContextMenu("Default Value")]
        public void DefaultValue()
        {
            TitleValue = 35;
            RowValue = 35;
            Offset = 35;
        }

        public void Show(List<PlayerTraitController> traits, bool isBuff, MatchPlayerBuff buff)
        {
            Title.text = isBuff ? "Buff" : "Debuff";

            int i = 0;
            for (; i < traits.Count; i++)
            {
                TooltipBuffRow row = GetRow(i);
                row.Show(traits[i], buff);
                SetRowLocation(i, row.transform);
            }

            int bgHeight = Background.height;
            // With the defaults and 3 rows, the height is 3*35 + 35 + 35 = 175.
            int calcHeight = (i * RowValue) + TitleValue + Offset;
            Vector3 vec = Background.transform.localPosition;
            // Shifts the background by half the change in height. For example, going from 105 to
            // 175 moves it down 35.
            int yPos = ((bgHeight - calcHeight) / 2) + (int)vec.y;

            Background.height = calcHeight;
            Background.transform.localPosition = new Vector3(vec.x, yPos, vec.z);

            // i continues from the trait count, so only rows beyond the current list are hidden.
            for (; i < _rowList.Count; i++)
            {
                GetRow(i).gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// An index at or past the pool size creates a row appended to the end. Show asks for
        /// indexes in order from 0, so the new row lands at that index. A negative index throws.
        /// </summary>
        private TooltipBuffRow GetRow(int index)
        {
            if (index >= _rowList.Count)
            {
                return CreateRow();
            }
            else if (index < 0)
            {
                throw new Exception(string.Format("Index: [{0}] is not valid.", index));
            }

            return _rowList[index];
        }

        private TooltipBuffRow CreateRow()
        {
            TooltipBuffRow row = UtilGeneral.InstantiateObject<TooltipBuffRow>(RowTemplate, BuffContainer);
            _rowList.Add(row);
            return row;
        }

        private void SetRowLocation(int index, Transform trans)
        {
            // Row i sits TitleValue + i*RowValue below the panel origin. For example, row 2 with
            // the defaults is at y -105.
            int yPos = -TitleValue - (index * RowValue);
            Vector3 v = trans.localPosition;
            trans.localPosition = new Vector3(v.x, yPos, v.z);
        }
    }
}
