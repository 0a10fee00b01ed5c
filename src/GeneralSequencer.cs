/*
 * Runs asynchronous steps one after another. Each step receives NextSequence as its callback and
 * must call it to start the next step. After the last step calls back, _onFinished runs through
 * UtilGeneral.ExecuteCallback.
 */
using System.Collections.Generic;

namespace TELVILIO
{
	public class GeneralSequencer
	{
		private List<System.Action<System.Action>> _sequenceList;
		private int _currentSeq;
		private System.Action _onFinished;

		public GeneralSequencer ()
		{
			_sequenceList = new List<System.Action<System.Action>>();
			_currentSeq = 0;
		}

		public void RunNewSequence (System.Action onFinished, params System.Action<System.Action>[] procList)
		{
			ResetSequence();

			for ( int procCount = 0 ; procCount < procList.Length ; ++procCount )
			{
				_sequenceList.Add(procList[procCount]);
			}

			_onFinished = onFinished;
			NextSequence();
		}

		public void ResetSequence ()
		{
			_currentSeq = 0;
			_sequenceList.Clear();
		}

		public void NextSequence ()
		{
			if ( _currentSeq < _sequenceList.Count )
			{
				_sequenceList[_currentSeq++].Invoke(NextSequence);
			}
			else
			{
				UtilGeneral.ExecuteCallback(ref _onFinished);
			}
		}

		public void RepeatSequence ()
		{
			// Moves the index back one so the step that just ran is invoked again: after the step
			// at index 1 runs, the index is 2, so this reruns step 1.
			--_currentSeq;
			NextSequence();
		}
	}
}
