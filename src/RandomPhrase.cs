/*
 * Shows floating reward texts. PlayPointReward displays the point value after 0.6 s.
 * PlayComboReward displays the value with a random phrase after 1.2 s and plays a sound at that
 * same moment. Both make sure the target object has a Canvas, then share ShowElementWithDelay,
 * which pops, lifts and tilts the text before a second coroutine hides it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System;


 public class RandomPhrase : MonoBehaviour
 {
     [SerializeField]
     private Text phrase;

     [SerializeField]
     private Text pointReward;

    

     [SerializeField]
     private string[] randomText;

     [SerializeField]
     private GameObject canvas;


     public void PlayPointReward(int points)
     {
         if (canvas.GetComponent<Canvas>() == null)
         {
             canvas.AddComponent<Canvas>();
         }
         pointReward.text = points.ToString();
         StartCoroutine(ShowElementWithDelay(pointReward, 0.6f));
     }

     public void PlayComboReward(int points)
     {
         // A second Canvas cannot be added to the same object, so each path adds one only when it
         // is absent.
         //check if has canvas
         if (canvas.GetComponent<Canvas>() == null)
         {
             canvas.AddComponent<Canvas>();
         }
         // Random.Range with int bounds excludes the upper one, so the index runs from 0 to Length
         // - 1; randomText needs at least one entry.
         phrase.text = String.Format("{0}\n{1}", points, randomText[UnityEngine.Random.Range(0, randomText.Length)]);
         // Invoked by name with the same 1.2 s delay as the text, so sound and text appear
         // together.
         Invoke("ComboRewardSound", 1.2f);
         StartCoroutine(ShowElementWithDelay(phrase, 1.2f));
     }

     public void ComboRewardSound()
     {
         AudioHelper.CreatePlayAudioObject(AudioHelper.Type.Audio, BaseManager.GetInstance().sfxScoreGiven[UnityEngine.Random.Range(0, BaseManager.GetInstance().sfxScoreGiven.Length)], 0.6f);
     }
     IEnumerator ShowElementWithDelay(Text text, float delay = 0.6f, float killDelay = 2f)
     {
         yield return new WaitForSeconds(delay);
         text.gameObject.SetActive(true);
         text.transform.localScale = Vector3.zero;
         // Two yoyo loops of 0.7 s grow the text from zero to full size and shrink it back, so it
         // is at zero scale again after 1.4 s, before the 2 s hide.
         text.transform.DOScale(Vector3.one, 0.7f).SetLoops(2, LoopType.Yoyo);
         text.transform.DOLocalMoveY(text.transform.localPosition.y + 3f, 4f);
         text.transform.DORotate(new Vector3(0, 0, -30), 2f);
         StartCoroutine(DeactivateCanvas(text, killDelay));
     }

     IEnumerator DeactivateCanvas(Text text, float killDelay)
     {
         yield return new WaitForSeconds(killDelay);
         text.gameObject.SetActive(false);
     }
 }
