/*
 * Runs a hold-to-confirm gate: each time the popup shows, a random number from one to ten is
 * chosen and the player must hold the matching button for three seconds before onSubmit fires.
 * Pressing a wrong button hides the popup at once. If no button is held for three seconds,
 * IAutoFinish hides it. Releasing a button cancels the hold, resets the progress fill and restarts
 * that idle timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Com.ValvaNex.MSUI;

namespace Com.ValvaNex.Kidmath.UI
{
	public class UISimplePasswordSubmitPopup : MonoBehaviour
	{
		/// <summary>
		/// Invoked by IFinish only after the matching button has been held for the full three
		/// seconds.
		/// </summary>
		public System.Action onSubmit;

		[SerializeField] private MSPopup body;
		[SerializeField] private GameObject[] buttons;
		[SerializeField] private Text passwordText;
		[SerializeField] private Image progressImage;
		
		private Coroutine i_autoFinish;
		private Coroutine i_finish;
		/// <summary>
		/// Button at array index i answers i + 1, so buttons are expected in order one to ten.
		/// </summary>
		private int password;
		private int selectedNum;
		private void Awake()
		{
			body.onShow = ( popup ) => {
				// The integer Random.Range excludes its upper bound, giving 1 to 10, which indexes
				// passwordStrings as password - 1.
				this.password = Random.Range( 1, 11 );
				string[] passwordStrings = new string[] { "일", "이", "삼", "사", "오", "육", "칠", "팔", "구", "십" };

				this.passwordText.text = string.Format( "숫자 \"{0}\"을 3초간 눌러주세요", passwordStrings[ this.password - 1 ] );
				for ( int i = 0; i < buttons.Length; i ++ )
				{
					GameObject buttonObject = buttons[ i ];
					buttonObject.transform.localScale = Vector2.one;
				}

				// Coroutines left from an earlier showing are stopped before a fresh three-second
				// idle timer starts.
				if ( this.i_finish != null ) this.StopCoroutine( this.i_finish );
				if ( this.i_autoFinish != null ) this.StopCoroutine( this.i_autoFinish );
				this.i_autoFinish = this.StartCoroutine( this.IAutoFinish() );
				this.DisplayProgress( 0 );
			};
			body.onHide = ( popup ) => {
				if ( this.i_autoFinish != null ) this.StopCoroutine( this.i_autoFinish );
				if ( this.i_finish != null ) this.StopCoroutine( this.i_finish );
			};

			for ( int i = 0; i < buttons.Length; i ++ )
			{
				GameObject buttonObject = buttons[ i ];
				// Copied per iteration so each closure keeps its own value; the first button
				// answers 1.
				int number = i + 1;
				
				var msButtons = buttonObject.GetComponents<MSButton>();
				foreach ( var msButton in msButtons )
				{
					msButton.onTrigger = ( MSButton button, MSButton.Type type ) => {
						if ( type == MSButton.Type.DOWN )
						{
							// Holding a button cancels the idle hide, so it cannot close the popup
							// mid-hold.
							this.StopCoroutine( this.i_autoFinish );
							if ( number == this.password )
							{
								this.i_finish = this.StartCoroutine( this.IFinish() );
							}
							else
							{
								if ( this.i_finish != null ) this.StopCoroutine( this.i_finish );
								if ( this.i_autoFinish != null ) this.StopCoroutine( this.i_autoFinish );
								body.Hide( false );
							}
						}
						else if ( type == MSButton.Type.UP )
						{
							// Release abandons the hold, so the three seconds must be held in one
							// press.
							this.i_autoFinish = this.StartCoroutine( this.IAutoFinish() );
							if ( this.i_finish != null ) this.StopCoroutine( this.i_finish );
							this.DisplayProgress( 0 );
						}
					};
				}
			}
			this.DisplayProgress( 0 );
		}

		private IEnumerator IFinish()
		{
			float count = 0f;
			// Elapsed time accumulates from Time.deltaTime; at 1.5 s the fill is 0.5, and the
			// final call pins it at 1 despite overshoot.
			while( count < 3.0f )
			{
				yield return null;

				count += Time.deltaTime;
				this.DisplayProgress( count / 3.0f );
			}
			this.DisplayProgress( 1.0f );
			this.onSubmit();
		}

		private IEnumerator IAutoFinish() // 3sec
		{
			yield return new WaitForSeconds( 3.0f );
			body.Hide( false );
		}

		private void DisplayProgress( float progress )
		{
			this.progressImage.fillAmount = progress;
		}

		public void Show()
		{
			body.Show( false );
		}
	}
}
