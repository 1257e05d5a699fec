/*
 * Runs a character's animator. A coroutine fires the "IdleSpecial" trigger every
 * _idleSpecialInterval seconds until the object is destroyed. ToggleCutting turns cutting on or
 * off for the left or right board and combines the two into the float "Cut" parameter. LEFT_CUT
 * has no initializer, so it holds 0. The values are therefore NO -1, LEFT 0, RIGHT 0.5 and BOTH 1.
 */
using System.Collections;
using UnityEngine;

public class Scott : MonoBehaviour
{
   public readonly int HASH_CUT = Animator.StringToHash("Cut");
   public readonly int HASH_IDLE = Animator.StringToHash("IdleSpecial");
   [SerializeField] private float _idleSpecialInterval = 5f;
   
   public readonly float LEFT_CUT;
   public readonly float RIGHT_CUT = 0.5f;
   public readonly float BOTH_CUT = 1f;
   public readonly float NO_CUT = -1f;

   private Animator _animator;
   public Animator Animator => _animator;

   private Coroutine _coroutine;

   private void Awake()
   {
      _animator = GetComponent<Animator>();
      _coroutine = StartCoroutine(PlayingIdleSpecial());
   }

   /// <summary>
   /// Works by exact comparison with the constants. For example, from NO_CUT, (true) gives 0, then
   /// (false) gives 1, then (true, false) gives 0.5. Any other combination, or an unexpected
   /// current value, leaves the parameter unchanged.
   /// </summary>
   public void ToggleCutting(bool leftBoard, bool toggle = true)
   {
      float currCutting = _animator.GetFloat(HASH_CUT);
      // Если нужно переключить выше интенсивность резки 
      if (leftBoard)
      {
         if (toggle)
         {
            if (currCutting == NO_CUT)
            {
               _animator.SetFloat(HASH_CUT, LEFT_CUT);
            }
            else if (currCutting == RIGHT_CUT)
            {
               _animator.SetFloat(HASH_CUT, BOTH_CUT);
            }
         }
         else
         {
            if (currCutting == LEFT_CUT)
            {
               _animator.SetFloat(HASH_CUT, NO_CUT);
            }
            else if (currCutting == BOTH_CUT)
            {
               _animator.SetFloat(HASH_CUT, RIGHT_CUT);
            }
         }
      }
      // Иначе
      else
      {
         if (toggle)
         {
            if (currCutting == NO_CUT)
            {
               _animator.SetFloat(HASH_CUT, RIGHT_CUT);
            }
            else if (currCutting == LEFT_CUT)
            {
               _animator.SetFloat(HASH_CUT, BOTH_CUT);
            }
         }
         else
         {
            if (currCutting == RIGHT_CUT)
            {
               _animator.SetFloat(HASH_CUT, NO_CUT);
            }
            else if(currCutting == BOTH_CUT)
            {
               _animator.SetFloat(HASH_CUT, LEFT_CUT);
            }
         }
      }
          
      
   }

   private IEnumerator PlayingIdleSpecial()
   {
      
      while (true)
      {
         // The loop never ends on its own. OnDestroy stops it.
         yield return new WaitForSeconds(_idleSpecialInterval);
         _animator.SetTrigger(HASH_IDLE);
      }
      
   }
   private void OnDestroy()
   {
      if(_coroutine != null)
         StopCoroutine(_coroutine);
   }
}
