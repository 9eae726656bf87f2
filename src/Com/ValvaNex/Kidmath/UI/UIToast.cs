/*
 * Shows a message toast that slides from y -500 up to -300, waits the given duration, then slides
 * back down. The static instance points at the most recently awoken toast. A new Show stops the
 * running sequence and kills its tween before starting over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Com.ValvaNex.Kidmath.UI
{
	public class UIToast : MonoBehaviour
	{
		public static UIToast instance;
		
		[SerializeField] Text messageText;

		RectTransform rectTransform;
		Coroutine i_show;
		Tweener tweener;
		void Awake()
		{
			instance = this;
			this.rectTransform = this.GetComponent<RectTransform>();
		}

		public void Show( string message, float duration = 2.0f )
		{
			if ( this.i_show != null ) this.StopCoroutine( this.i_show );
			this.i_show = this.StartCoroutine( this.IShow( message, duration ) );
		}
		IEnumerator IShow( string message, float duration )
		{
			if ( this.tweener != null ) this.tweener.Kill();
			this.messageText.text = message;
			// Waiting one frame lets the Text lay out the new message so its width is current
			// before sizing.
			yield return null;

			// Width is the text width plus 100, at least 400: text 250 wide gives 350, raised to
			// 400.
			float width = this.messageText.rectTransform.rect.width + 100;
			if ( width < 400 ) width = 400;
			this.rectTransform.DOSizeDelta( new Vector2( width, this.rectTransform.rect.height ), 0 );
			this.rectTransform.anchoredPosition = new Vector2( 0, -500 );
			this.tweener = this.rectTransform.DOLocalMoveY( -300, 0.5f );
			
			yield return new WaitForSeconds( duration );
			this.tweener = this.rectTransform.DOLocalMoveY( -500, 0.5f );
		}
	}
}
