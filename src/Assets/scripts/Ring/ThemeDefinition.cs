/*
 * Decides whether a seasonal theme is active today and collects the child transforms of its parent
 * in child order. Init must run before IsActive or ThemeItemTransforms are read. A disabled theme,
 * a missing parent or a parent with no children sets the theme inactive without filling the item
 * array.
 */
using System;
using UnityEngine;

using VelveNo.Curious.Helper;

namespace VelveNo.Curious.Ring
{
	[Serializable]
	public class ThemeDefinition
	{
		public string _name;
		
		public bool _isEnabled;
		public bool _runTest;
		
		// Format: ["MMdd"]
		// Goods(8/21 ~ 9/29): 0821, 0829
		// Bad  (9/30 ~ 8/20): 0930, 0820 (year round)
		public string _periodStartMMDD;
		public string _periodEndMMDD;

		public bool _dynIsActive;
		public AudioClip _themeAudioClip;
		public Transform _themeParentTransform;
		public Transform[] _dynThemeItemTransforms;

		internal string Name {
			get { return _name; }
		}

		internal bool IsActive {
			get { return _dynIsActive; }
		}
		internal AudioClip ThemeAudioClip {
			get { return _themeAudioClip; }
		}
		
		internal Transform[] ThemeItemTransforms {
			get { return _dynThemeItemTransforms; }
		}

		// === INIT ===
		internal void Init() {
			if (!_isEnabled || _themeParentTransform == null || _themeParentTransform.childCount == 0) {
				_dynIsActive = false;
				return;
			}

			_dynThemeItemTransforms = new Transform[_themeParentTransform.childCount];
			for (int i = 0, max = _themeParentTransform.childCount; i < max; i++) {
				_dynThemeItemTransforms[i] = _themeParentTransform.GetChild(i);
			}
			
			// Compares the local date against the MMdd start and end fields through TimeHelper.
			_dynIsActive = TimeHelper.IsDateInRange(DateTime.Today, _periodStartMMDD, _periodEndMMDD);

			if (_runTest) {
				Test ();
			}
		}

		/// <summary>
		/// Logs a separator line, then calls IsDateInRange with a fourth argument of false for 1000
		/// consecutive days from a fixed start date, discarding each result.
		/// </summary>
		private void Test() {
			Debug.Log ("--------------------------------------------------");
			DateTime date = DateTime.ParseExact("20130101" , "yyyyMMdd", null);
			for (int i = 0; i < 1000; i++) {
				TimeHelper.IsDateInRange(date.AddDays(i), _periodStartMMDD, _periodEndMMDD, false);
			}
		}
	}
}
