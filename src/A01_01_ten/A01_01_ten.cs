/*
 * Runs a counting round in which the child shoots whales one at a time until the number of hits
 * equals the round's answer. SetQuiz lays out as many whales as the answer from a fixed layout
 * table. StartQuiz scatters the same number of silhouettes across the camera view, and the hunt
 * starts once every silhouette has reported its end. Each hit reported through Hunting stops the
 * weapon and hands off to UIEffect. UIEffect's counting animation later calls CheckComplete and,
 * while whales remain, CountFXEnd to re-arm the weapon. Rounds use answers 1 to 10 in order, and
 * CompleteAction passes the next round index to the base class's OnCorrected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Com.ValvaNex.Kidmath.Activity;

namespace A01_01_ten
{
  public class A01_01_ten : ActivityBase
  {
    [SerializeField]
    private Hunting _hunting;
    [SerializeField]
    private Transform[] _silhouettes;
    [SerializeField]
    private Transform[] _whales;
    [SerializeField]
    private UIEffect _UIEffect;
    [SerializeField]
    public Image _numberImg;
    [SerializeField]
    public Sprite[] _numberSprites;
    private int _answer;
    /// <summary>
    /// Hits in the current round; UIEffect also reads it to choose the number sprite when the
    /// flying number lands.
    /// </summary>
    public int _huntingCount;
    /// <summary>
    /// Index into _questionData; only CompleteAction advances it.
    /// </summary>
    private int _nowQuizCount;
    private int[] _questionData;
    /// <summary>
    /// Silhouettes that have finished in the current round; it is reset to zero when it reaches
    /// _answer.
    /// </summary>
    private int _silhouetteCount;
    public GameObject m_objNumber;
    private void Awake()
    {
      SetQuestionData();
      _hunting.OnCorrected += Hunting_OnCorrct;
      for (int i = 0; i < _silhouettes.Length; i++)
      {
        _silhouettes[i].GetComponent<WhaleSilhouette>().OnEnd += WhileSillhouette_OnEnd;
      }
      VoiceSoundManager.instance.Set();
    }

    private void Start()
    {
      _hunting.StopHunt();
      _UIEffect.m_pA01_01_ten = this;
    }

    private void OnDestroy()
    {
      _hunting.OnCorrected -= Hunting_OnCorrct;
      for (int i = 0; i < _silhouettes.Length; i++)
      {
        if (_silhouettes[i] == null)
        {
          // Unsubscribing stops at the first null entry, and entries after it are left as they
          // are.
          return;
        }
        WhaleSilhouette silhouette = _silhouettes[i].GetComponent<WhaleSilhouette>();
        if (silhouette.OnEnd != null)
        {
          silhouette.OnEnd -= WhileSillhouette_OnEnd;
        }
      }
    }

    public override void SetQuiz()
    {
      // Hides the big completion number and undoes the scale of 3 that CompleteAction gave it in
      // the previous round.
      m_objNumber.gameObject.SetActive(false);
      m_objNumber.transform.localScale = Vector3.one;
      _huntingCount = 0;
      _numberImg.sprite = null;
      _answer = _questionData[_nowQuizCount];
      // All whales are hidden first, and only the first _answer entries are placed, so _whales and
      // _silhouettes need at least 10 entries for the answer 10.
      for (int i = 0; i < _whales.Length; i++)
      {
        _whales[i].gameObject.SetActive(false);
      }
      Vector2[] whalePositions = GetWhalePositions(_answer);
      for (int i = 0; i < _answer; i++)
      {
        _whales[i].transform.localPosition = whalePositions[i];
      }
      _UIEffect.ResetWhaleUI();
      _hunting.InitializeWeapon();
    }

    public override void StartQuiz()
    {
      Vector3 viewportMin = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, 0));
      Vector3 viewportMax = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 0));
      // Silhouette i is paired with whale i. It gets a random position inside the world rectangle
      // the main camera sees, keeps its own z, and gets a random whole-degree rotation from 0 to
      // 359.
      for (int i = 0; i < _answer; i++)
      {
        float x = UnityEngine.Random.Range(viewportMin.x, viewportMax.x);
        float y = UnityEngine.Random.Range(viewportMin.y, viewportMax.y);
        _silhouettes[i].position = new Vector3(x, y, _silhouettes[i].position.z);
        WhaleSilhouette silhouette = _silhouettes[i].GetComponent<WhaleSilhouette>();
        silhouette.SetRotationAndTarget(UnityEngine.Random.Range(0, 360), _whales[i].GetComponent<SkeletonAnimation>());
      }
    }

    /// <summary>
    /// Fills ten rounds with the answers 1 to 10, so round index n asks for n+1 whales; for
    /// example, _nowQuizCount 2 gives _answer 3.
    /// </summary>
    private void SetQuestionData()
    {
      _questionData = new int[10];
      for (int i = 0; i < 10; i++)
      {
        _questionData[i] = i + 1;
      }
    }

    /// <summary>
    /// Returns the layout row for num whales: row num-1 holds exactly num local positions. For
    /// example, num 3 gives (0,200), (-300,-70) and (300,-70). num must be from 1 to 10.
    /// </summary>
    private Vector2[] GetWhalePositions(int num)
    {
      Vector2[][] allValues = {new [] {new Vector2(0f, 0f),},
        new [] {new Vector2(-200, 0), new Vector2(200, 0),},
        new [] {new Vector2(0, 200), new Vector2(-300, -70), new Vector2(300, -70),},
        new [] {new Vector2(-300, -70), new Vector2(-100, 180), new Vector2(140, -70), new Vector2(400, 180),},
        new [] {new Vector2(-386, -70), new Vector2(-275, 180), new Vector2(315, -70), new Vector2(400, 180), new Vector2(0, 0),},
        new [] {new Vector2(-374, 109), new Vector2(-312, -121), new Vector2(-38, 190), new Vector2(10, -50), new Vector2(344, 109), new Vector2(316, -140),},
        new [] {new Vector2(-322, 190), new Vector2(-400, -13), new Vector2(-50, 132), new Vector2(-159, -113), new Vector2(406, 190), new Vector2(206, 17), new Vector2(377, -134),},
        new [] {new Vector2(-398, 38), new Vector2(-281, 205), new Vector2(-281, -155), new Vector2(-63, 50), new Vector2(114, 209), new Vector2(165, -29), new Vector2(395, 103), new Vector2(375, -155),},
        new [] {new Vector2(-399, 66), new Vector2(-316, 232), new Vector2(-308, -143), new Vector2(-136, 18), new Vector2(-28, 173), new Vector2(141, -39), new Vector2(281, 216), new Vector2(410, 41), new Vector2(359, -168),},
        new [] {new Vector2(-349, 243), new Vector2(-12, 286), new Vector2(291, 225), new Vector2(-307, 38), new Vector2(402, 67), new Vector2(86, -57), new Vector2(-381, -121), new Vector2(-153, -159), new Vector2(328, -113), new Vector2(-31, 106),}
      };
      return allValues[num - 1];
    }
    /// <summary>
    /// Called by UIEffect after a counting animation when the round is not yet complete, to
    /// re-enable the weapon for the next shot.
    /// </summary>
    public void CountFXEnd()
    {
      if(_huntingCount == _answer)
        return;
      _hunting.StartHunt();
    }
    /// <summary>
    /// The weapon is stopped so that no second shot fires while the count effects play. The slot
    /// index is zero-based, so the third hit fills slot 2.
    /// </summary>
    private void Hunting_OnCorrct(Vector3 hitObjectPosition)
    {
      _huntingCount++;
      VoiceSoundManager.instance.PlayFXSound(_huntingCount, 0);
      _hunting.StopHunt();
      _UIEffect.PlayCountingAnimation(_huntingCount - 1);
      // Cleared so the previous number does not show while the new one flies; UIEffect sets the
      // new sprite when it lands.
      _numberImg.sprite = null;
      _UIEffect.PlayNumberAnimation(_huntingCount, hitObjectPosition, _numberImg.transform.position);
    }

    /// <summary>
    /// Returns whether every whale of the round has been hit; each true result also starts one
    /// completion sequence.
    /// </summary>
    public bool CheckComplete()
    {
      if (_huntingCount == _answer)
      {
        StartCoroutine(CompleteAction());
        return true;
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// Moves the completion number from the number image to the world origin while scaling it to 3
    /// over one second. It then plays the answer's voice and the idle animation, and after another
    /// second moves on to the next round.
    /// </summary>
    IEnumerator CompleteAction()
    {
      _numberImg.sprite = null;
      m_objNumber.transform.position = _numberImg.transform.position;
      m_objNumber.SetActive(true);
      m_objNumber.transform.DOMove(Vector3.zero, 1f);
      m_objNumber.transform.DOScale(3, 1f);
      m_objNumber.transform.Find("Text").GetComponent<Text>().text = _answer.ToString();
      yield return new WaitForSeconds(1f);
      VoiceSoundManager.instance.PlayFXSound(_answer, 1);
      m_objNumber.GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "idle", false);
      yield return new WaitForSeconds(1f);
      _nowQuizCount++;
      OnCorrected(_nowQuizCount);
    }
    /// <summary>
    /// Each silhouette end counts once. When the count reaches _answer, the counter resets and the
    /// hunt begins; for example, with _answer 4 the fourth end starts it.
    /// </summary>
    private void WhileSillhouette_OnEnd()
    {
      _silhouetteCount++;
      if (_silhouetteCount == _answer)
      {
        _silhouetteCount = 0;
        _hunting.StartHunt();
      }
    }
  }
}
