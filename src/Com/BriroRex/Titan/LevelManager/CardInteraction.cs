/*
 * Plays out the clash between the cards on two opposing slots as timed coroutines. A dispatcher
 * reads each slot's card type, treating an empty slot as None, and hands back the matching
 * animation coroutine for the caller to run. Each coroutine does three kinds of work and yields
 * WaitForSeconds between stages, so the stages happen in a fixed order over a length derived from
 * the given duration. It moves, scales and spins cards with DOTween, drives camera shake and
 * sound, and flashes the post-processing overrides on the main camera's Volume. Attack outcomes
 * pay a card owner's entry in Player.Players on the regular path, or in
 * FTUELevelManager.ftuePlayers on the FTUE path, whose coroutines otherwise repeat the regular
 * ones step for step. Defense-only outcomes only wobble the cards, pay nothing, and are shared by
 * both paths.
 */
using Com.BriroRex.Titan.FTUE;
using Com.BriroRex.Titan.PlayerScripts;
using Com.BriroRex.Titan.Utils;
using Com.BriroRex.Titan.Utils.Ease;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace Com.BriroRex.Titan.LevelManager
{
    /// <summary>
    /// Every member is static, and the only mutable field is cardRandomOffsetAfterHit. Nothing
    /// happens until a caller iterates a returned IEnumerator, for example with StartCoroutine or
    /// by yielding it from another coroutine.
    /// </summary>
    public class CardInteraction
    {
        /// <summary>
        /// Scale for how far cards drift after an attack clash. A decisive hit flings the loser up
        /// to 8 × this along x and z, which is 40 units with the default 5. A tie moves each card
        /// up to 1 × this. Because it is a public static, changing it affects every later fight,
        /// regular and FTUE alike.
        /// </summary>
        public static float cardRandomOffsetAfterHit = 5f;

        /// <summary>
        /// Call the correct coroutine for the fight
        /// </summary>
        public static IEnumerator ResolveFight(Slot pSlot1, Slot pSlot2, float pDuration)
        {
            // This method contains no yield, so the case is chosen at call time. The chosen
            // coroutine reads card positions and powers only once the caller starts iterating it.
            Card lCard1 = pSlot1.cardOnSlot;
            Card lCard2 = pSlot2.cardOnSlot;

            // An empty slot gets a fresh ActionCardInfo typed None. The switches below therefore
            // treat a missing card like a None card and never read cardInfo through a null Card.
            ActionCardInfo lCard1Info = lCard1 != null ? lCard1.cardInfo : new ActionCardInfo() { actionCardType = ActionCardType.None };
            ActionCardInfo lCard2Info = lCard2 != null ? lCard2.cardInfo : new ActionCardInfo() { actionCardType = ActionCardType.None };

            // Dispatch on the pair of types. Attack against Defense always calls AtkVsDefCoroutine
            // with the attack card first, whichever slot holds it. A type that matches none of the
            // cases leaves through break and reaches the final VoidCoroutine.
            switch (lCard1Info.actionCardType)
            {
                case ActionCardType.Attack:
                    switch (lCard2Info.actionCardType)
                    {
                        case ActionCardType.Attack:
                            // Both cards are attacks and get the full pDuration. The stronger card
                            // wins, and on equal power the card on pSlot1 is labelled the winner.
                            return AtkVsAtkCoroutine(lCard1, lCard2, pDuration);
                        case ActionCardType.Defense:
                            return AtkVsDefCoroutine(lCard1, lCard2, pDuration);
                        case ActionCardType.None:
                            // The empty slot's position is passed because there is no card
                            // transform to aim at.
                            return AtkVsVoidCoroutine(lCard1, pSlot2.CardSlotPosition, pDuration);
                    }
                    break;
                case ActionCardType.Defense:
                    switch (lCard2Info.actionCardType)
                    {
                        case ActionCardType.Attack:
                            // The arguments are swapped so the attack card from pSlot2 still comes
                            // first.
                            return AtkVsDefCoroutine(lCard2, lCard1, pDuration);
                        case ActionCardType.Defense:
                            // Defense-only pairings get half the time, so pDuration 3 gives a 1.5
                            // s wobble.
                            return DefVsDefCoroutine(lCard1, lCard2, pDuration / 2);
                        case ActionCardType.None:
                            return DefVsVoidCoroutine(lCard1, pDuration / 2);
                    }
                    break;
                case ActionCardType.None:
                    switch (lCard2Info.actionCardType)
                    {
                        case ActionCardType.Attack:
                            // Mirror of the Attack/None case: pSlot1 is the empty one, so its slot
                            // position becomes the dash target.
                            return AtkVsVoidCoroutine(lCard2, pSlot1.CardSlotPosition, pDuration);
                        case ActionCardType.Defense:
                            return DefVsVoidCoroutine(lCard2, pDuration / 2);
                        case ActionCardType.None:
                            // Two empty slots give an iterator that finishes on its first step.
                            return VoidCoroutine();
                    }
                    break;
            }
            // Reached only through the breaks above, when a type matches none of the listed cases.
            return VoidCoroutine();
        }

        /// <summary>
        /// Both cards are attacks, and the coroutine runs in four stages. It pulls both cards back
        /// and squashes them, then dashes them into each other and flashes the screen. If one card
        /// is stronger, it knocks the loser away and pays the winner's owner the power gap. On a
        /// tie it greys both cards and scatters them. The money is paid inside a tween callback, so
        /// it lands partway into the last stage rather than at the end.
        /// </summary>
        protected static IEnumerator AtkVsAtkCoroutine(Card pCard1, Card pCard2, float pDuration)
        {
            // The signed power gap: its sign picks the winner and its size becomes the payout.
            // Example: powers 35 and 12 give 23, so pCard1 wins and 23 is paid.
            int lResult = pCard1.cardInfo.power - pCard2.cardInfo.power;

            // The >= keeps pCard1 as the winner on a tie (gap 0). Every later test uses lResult >
            // 0, so a tie is handled as its own outcome.
            Card lWinningCard = lResult >= 0 ? pCard1 : pCard2;
            Card lLoosingCard = lResult >= 0 ? pCard2 : pCard1;

            // From here lResult is the unsigned gap, and the OnComplete callback further down
            // captures this value.
            lResult = Mathf.Abs(lResult);

            // Positions are sampled once here. Every later target is computed from these starting
            // points, not from where the tweens have since moved the cards.
            Vector3 lWinningCardPos = lWinningCard.transform.position;
            Vector3 lLoosingCardPos = lLoosingCard.transform.position;
          
            // The dash, the particle direction and the knock-back are all measured from this
            // midpoint.
            Vector3 lFightPosition = (lWinningCardPos + lLoosingCardPos) * 0.5f;
            // One attack step is two physics steps, for example 0.04 s with a 0.02 s fixed step.
            // All the short stages below are multiples of it.
            float lAtkDuration = 2 * Time.fixedDeltaTime;

            // Four attack steps are set aside from pDuration and the rest is split 70/30. With
            // pDuration 3 and lAtkDuration 0.04, 3 − 0.16 = 2.84, giving 1.988 s of charge and
            // 0.852 s of resolution. The waits below add up to charge + resolution + 25 ×
            // lAtkDuration, which is 3.84 s in that example.
            float lDurationWithoutAtk = pDuration - (4 * lAtkDuration);
            float lChargeDuration = lDurationWithoutAtk * 0.7f;
            float lResolutionDuration = lDurationWithoutAtk - lChargeDuration;

            // Starting some costmetics shake
            ShakeInstance.Instance.Shake(lChargeDuration, 0.25f, 10, 90, false, Ease.OutQuint);

            // Pull back the cards
            lWinningCard.transform.DOMove(lWinningCardPos + (lWinningCardPos - lFightPosition) * 2, lChargeDuration).SetEase(Ease.OutBack);
            // Each card backs away from the midpoint by twice its half-gap, that is, by the full
            // distance between the cards. Cards at z −2 and 2 end at −6 and 6, and OutBack
            // overshoots slightly before settling.
            lLoosingCard.transform.DOMove(lLoosingCardPos + (lLoosingCardPos - lFightPosition) * 2, lChargeDuration).SetEase(Ease.OutBack);

            // Charge the cards to attack
            lWinningCard.transform.DOScaleX(1.1f, lChargeDuration).SetEase(Ease.InQuint);
            // X goes to 1.1 and Y to 0.9 over the charge to give a squashed wind-up. These tweens
            // run alongside the pull-back.
            lLoosingCard.transform.DOScaleX(1.1f, lChargeDuration).SetEase(Ease.InQuint);

            lWinningCard.transform.DOScaleY(0.9f, lChargeDuration).SetEase(Ease.InQuint);
            lLoosingCard.transform.DOScaleY(0.9f, lChargeDuration).SetEase(Ease.InQuint);

            // The second argument is the reciprocal of the charge time, about 0.5 for a 1.988 s
            // charge, so it changes with how long the wind-up lasts.
            lWinningCard.PlayChargingEffect(Color.white, 1 / lChargeDuration);
            lLoosingCard.PlayChargingEffect(Color.white, 1 / lChargeDuration);

            // One charging sound is played per card, and both are faded out together right after
            // the wait.
            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.ChargingUp, 0.5f, 1f, 0.05f);
            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.ChargingUp, 0.5f, 1f, 0.05f);

            // All charge tweens were started above without waiting, and this single wait lets them
            // play out before the dash.
            yield return new WaitForSeconds(lChargeDuration);

            AudioManager.instance.FadeOutSfx(AudioManager.instance.sfxList.ChargingUp);

            float lMoveDist;


            // Half the world-space depth of a collider's bounds sets how far short of the midpoint
            // each card stops, so the two end about one card depth apart. The losing card's
            // collider is used only when the winner has none, and that card must then carry one or
            // GetComponent returns null.
            if (lWinningCard.TryGetComponent(out Collider lWinningColl))
            {
                lMoveDist = lWinningColl.bounds.size.z * 0.5f;
            }
            else
            {
                lMoveDist = lLoosingCard.GetComponent<Collider>().bounds.size.z * 0.5f;
            }

            // Move the cards towards the center
            lWinningCard.transform.DOMove(lFightPosition + (lWinningCardPos - (lFightPosition)).normalized * lMoveDist, lAtkDuration);
            // Each card aims at a point lMoveDist from the midpoint on its own side. Example: a
            // collider depth of 1.4 puts each card 0.7 from the centre.
            lLoosingCard.transform.DOMove(lFightPosition + (lLoosingCardPos - (lFightPosition)).normalized * lMoveDist, lAtkDuration);

            // Harmonize scales
            lWinningCard.transform.DOScaleX(.5f, lAtkDuration).SetEase(Ease.OutQuint);
            // X 0.5 and Y 2 stretch the cards along the dash. They are snapped back to scale 1
            // right after the next wait.
            lWinningCard.transform.DOScaleY(2, lAtkDuration).SetEase(Ease.OutQuint);
            lLoosingCard.transform.DOScaleX(.5f, lAtkDuration).SetEase(Ease.OutQuint);
            lLoosingCard.transform.DOScaleY(2, lAtkDuration).SetEase(Ease.OutQuint);

            // The flag is true when the card sits at a larger z than the midpoint, meaning it
            // dashes towards smaller z.
            lWinningCard.PlayDashParticle(lFightPosition.z - lWinningCardPos.z < 0);
            lLoosingCard.PlayDashParticle(lFightPosition.z - lLoosingCardPos.z < 0);

            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.DashCard, 0.2f, 1f, 0.05f);
            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.DashCard, 0.2f, 1f, 0.05f);

            // One attack step later the dash tweens are due to finish, and the clash effects
            // start.
            yield return new WaitForSeconds(lAtkDuration);
           
            // Both overrides are looked up on every clash, and their active flags are set directly
            // below. The main camera therefore needs a Volume whose profile holds both
            // ColorAdjustments and ColorCurves.
            ColorAdjustments lColorAdjustments = Camera.main.GetComponent<UnityEngine.Rendering.Volume>().profile.TryGet(out ColorAdjustments lColorADjustment) ? lColorADjustment : null;
            ColorCurves lColorCurves = Camera.main.GetComponent<UnityEngine.Rendering.Volume>().profile.TryGet(out ColorCurves lColorCurve) ? lColorCurve : null;
            
            // Snapping the scale back to one ends the dash stretch at the moment of impact.
            lWinningCard.transform.localScale = Vector3.one;
            lLoosingCard.transform.localScale = Vector3.one;

            // Both overrides turn on for the impact flash. ColorCurves goes off one step later and
            // ColorAdjustments one step after that, so the flash fades in two stages.
            lColorAdjustments.active = true;
            lColorCurves.active = true;

            // A strong shake of strength 2 lasting four attack steps marks the impact.
            ShakeInstance.Instance.Shake(lAtkDuration * 4, 2f, 30, 90, false, Ease.Linear);
            lWinningCard.PlayHitEffect();
            lLoosingCard.PlayHitEffect();

            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.ClashSword);

            yield return new WaitForSeconds(lAtkDuration);

            // A second, weaker shake over 17 attack steps starts while the impact shake is still
            // within its own four steps.
            ShakeInstance.Instance.Shake(lAtkDuration * 17, 0.5f, 30, 90, false, Ease.InCirc);
            lColorCurves.active = false;

            yield return new WaitForSeconds(lAtkDuration);

            lColorAdjustments.active = false;

            // A six-step pause comes before the outcome is shown.
            yield return new WaitForSeconds(lAtkDuration * 6);

            // Ten attack steps serve as both the greying time and the wait that follows, 0.4 s at
            // lAtkDuration 0.04.
            float lShakeDuration = lAtkDuration * 10;
            
            // On a decisive result only the loser is dropped by 0.5 and greyed. A tie (lResult 0)
            // takes the else branch, which greys both cards and shakes the one labelled loser.
            if (lResult > 0)
            {
                // This is a direct position change, not a tween, so the drop is instant.
                lLoosingCard.transform.position -= Vector3.up * 0.5f;
                foreach (SpriteRenderer lSprite in lLoosingCard.GetComponentsInChildren<SpriteRenderer>())
                {
                    lSprite.DOColor(Color.grey, lShakeDuration);
                }
            }
            else
            {
                foreach (SpriteRenderer lSprite in lWinningCard.GetComponentsInChildren<SpriteRenderer>())
                {
                    lSprite.DOColor(Color.grey, lShakeDuration);
                }
                lLoosingCard.transform.DOShakePosition(lAtkDuration * 4, Vector3.one * 0.5f, 10, 90);

                foreach (SpriteRenderer lSprite in lLoosingCard.GetComponentsInChildren<SpriteRenderer>())
                {
                    lSprite.DOColor(Color.grey, lShakeDuration);
                }
            }

            yield return new WaitForSeconds(lShakeDuration);

            // This runs in both outcomes: the losing card shakes for six more attack steps, and
            // the wait below matches that length.
            lLoosingCard.transform.DOShakePosition(lAtkDuration * 6, Vector3.one * 0.5f, 20, 90);

            yield return new WaitForSeconds(lAtkDuration * 6);

            // This is the same test as above. With a strict winner, the winner dashes through the
            // loser's spot and is paid; on a tie both cards drift aside and nobody is paid.
            if (lResult > 0)
            {
                lWinningCard.PlayDashParticle(lFightPosition.z - lWinningCardPos.z < 0);

                // The winner stretches again for the finishing dash, which lasts two attack steps.
                lWinningCard.transform.DOScaleX(0.5f, lAtkDuration * 2).SetEase(Ease.OutQuint);
                lWinningCard.transform.DOScaleY(2, lAtkDuration * 2).SetEase(Ease.OutQuint);

                // The target is the winner's start plus twice the gap, which puts it past the
                // loser's spot by the full gap. With the winner at z −2 and the loser at 2, it
                // aims at 6. InExpo starts slow and is fastest at the end.
                lWinningCard.transform.DOMove(lWinningCardPos + (lLoosingCardPos - lWinningCardPos) * 2, lAtkDuration * 2).SetEase(Ease.InExpo)
                    .OnComplete(() =>
                    {
                        // This runs when the dash finishes, so the payout and sounds line up with
                        // the hit rather than with the coroutine's waits.
                        lWinningCard.transform.localScale = Vector3.one;
                        lWinningCard.PlayHitEffect();
                        // Coins and money both use the unsigned power gap.
                        lWinningCard.SpawnCoins(lResult);

                        // Player.Players is indexed by the card's playerId, and an entry for that
                        // id must exist when the callback fires.
                        Player.Players[lWinningCard.cardInfo.playerId].AddMoney(lResult);

                        // The winner returns to its pre-fight spot over half the charge time,
                        // about 0.99 s for a 1.988 s charge.
                        lWinningCard.transform.DOMove(lWinningCardPos, lChargeDuration * 0.5f).SetEase(Ease.OutBack);

                        ShakeInstance.Instance.Shake(lAtkDuration * 4, 0.5f, 10, 90, false, Ease.Linear);

                        AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.InflictDamage);
                        AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.SplashCoins);

                        // Cheers play only where Player.PlayerNetID equals the winner's playerId,
                        // and only for a gap of 20 or more. A gap of 23 cheers; a gap of 19 does
                        // not.
                        if (lWinningCard.cardInfo.playerId == Player.PlayerNetID && lResult >= 20)
                            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.Cheers);
                    });

                // With the default cardRandomOffsetAfterHit of 5, x and z each fall between 0 and
                // 40, so the loser only ever flies towards positive x and z. The y term is the
                // loser's own height and is not cleared, so the target height is twice its
                // starting y.
                Vector3 lRandomPos = new Vector3(Random.value * cardRandomOffsetAfterHit * 8, lLoosingCardPos.y, Random.value * cardRandomOffsetAfterHit * 8);

                lLoosingCard.transform.DOMove(lLoosingCardPos + lRandomPos, lAtkDuration * 2).SetEase(Ease.InExpo);
                // FastBeyond360 makes the 400° turn spin the full amount instead of taking the
                // shortest path to the end angle.
                lLoosingCard.transform.DORotate(lLoosingCard.transform.rotation.eulerAngles + Vector3.up * 400, lAtkDuration * 2, RotateMode.FastBeyond360).SetEase(Ease.InExpo);

                // The winner's payout callback is not waited on; it fires two attack steps after
                // this wait begins.
                yield return new WaitForSeconds(lResolutionDuration);
            }
            else
            {
                // On a tie, each card drifts to a random spot 0 to 5 units away in x and z. Its y
                // is cleared so the card keeps its height.
                Vector3 lRandomPos = new Vector3(Random.value * cardRandomOffsetAfterHit, lLoosingCardPos.y, Random.value * cardRandomOffsetAfterHit);
                lRandomPos.y = 0;
                lLoosingCard.transform.DOMove(lLoosingCardPos + lRandomPos, lResolutionDuration).SetEase(Ease.InExpo);
                lLoosingCard.transform.DORotate(lLoosingCard.transform.rotation.eulerAngles + Vector3.up * 400, lResolutionDuration, RotateMode.FastBeyond360).SetEase(Ease.InExpo);

                // This is a fresh random draw, so the two cards drift by different amounts.
                lRandomPos = new Vector3(Random.value * cardRandomOffsetAfterHit, lLoosingCardPos.y, Random.value * cardRandomOffsetAfterHit);
                lRandomPos.y = 0;
                lWinningCard.transform.DOMove(lWinningCardPos + lRandomPos, lResolutionDuration).SetEase(Ease.InExpo);
                lWinningCard.transform.DORotate(lWinningCard.transform.rotation.eulerAngles + Vector3.up * 400, lResolutionDuration, RotateMode.FastBeyond360).SetEase(Ease.InExpo);

                yield return new WaitForSeconds(lResolutionDuration);
            }
            
            // Cheers are faded at the end of every fight, whether or not this fight started them.
            AudioManager.instance.FadeOutSfx(AudioManager.instance.sfxList.Cheers, 1.5f);
        }

        /// <summary>
        /// Attack against defense. The attacker winds up while spinning, then dashes past the
        /// defender's starting spot and pushes it back. Both strain against each other while the
        /// attacker greys out. Finally the defender steps to the midpoint, where its owner is paid
        /// the defense card's power, and returns home while the attacker is flung away. The
        /// attacker's power is never read, so it does not change the outcome.
        /// </summary>
        private static IEnumerator AtkVsDefCoroutine(Card pAttackCard, Card pDefenseCard, float pDuration)
        {
            Vector3 lAttackCardPos = pAttackCard.transform.position;
            Vector3 lDefenseCardPos = pDefenseCard.transform.position;

            // lDefenseCardRot is the angle the defender turns back to in the resolution stage.
            Vector3 lAttackCardRot = pAttackCard.transform.rotation.eulerAngles;
            Vector3 lDefenseCardRot = pDefenseCard.transform.rotation.eulerAngles;

            Vector3 lFightPosition = (lAttackCardPos + lDefenseCardPos) * 0.5f;

            // Attack steps here are four physics steps, twice as long as in the other attack
            // coroutines, for example 0.08 s with a 0.02 s fixed step.
            float lAtkDuration = 4 * Time.fixedDeltaTime;

            // The stage lengths are fractions of the same remainder: 0.4 of it for the charge, all
            // of it for the confrontation, and 0.2 for the resolution. With pDuration 3 and
            // lAtkDuration 0.08, 2.68 remains, giving 1.072 s, 2.68 s and 0.536 s. The waits then
            // total about 4.53 s.
            float lDurationWithoutAtk = pDuration - (4 * lAtkDuration);
            float lChargeDuration = lDurationWithoutAtk * 0.4f;
            float lConfrontDuration = lDurationWithoutAtk;
            float lResolutionDuration = lDurationWithoutAtk * 0.2f;

            // Starting some costmetics shake
            ShakeInstance.Instance.Shake(lChargeDuration, 0.25f, 10, 90, false, Ease.OutQuint);

            // Pull back the cards
            pAttackCard.transform.DOMove(2 * lAttackCardPos - lFightPosition, lChargeDuration).SetEase(Ease.OutBack);

            // Charge the cards to attack
            pAttackCard.transform.DOScaleX(1.1f, lChargeDuration).SetEase(Ease.InQuint);

            pAttackCard.transform.DOScaleY(0.9f, lChargeDuration).SetEase(Ease.InQuint);

            // The attacker spins 400° while winding up, and InCubic makes the spin accelerate into
            // the dash.
            pAttackCard.transform.DORotate(pAttackCard.transform.rotation.eulerAngles + Vector3.up * 400, lChargeDuration, RotateMode.FastBeyond360).SetEase(Ease.InCubic);


            // Pull back the cards
            pDefenseCard.transform.DOMove(2 * lDefenseCardPos - lFightPosition, lChargeDuration).SetEase(Ease.OutBack);

            // Charge the cards to attack
            pDefenseCard.transform.DOScaleX(1.1f, lChargeDuration).SetEase(Ease.InQuint);

            // Both cards back away from the midpoint by half the gap (2 × pos − midpoint), half as
            // far as in AtkVsAtkCoroutine. A card at z −2 with the midpoint at 0 goes to −4. The
            // defender gets the same squash but no charging effect.
            pDefenseCard.transform.DOScaleY(0.9f, lChargeDuration).SetEase(Ease.InQuint);


            // Only the attacker shows the charging effect. The Boomerang loop fades in across the
            // charge and is stopped at the clash.
            pAttackCard.PlayChargingEffect(Color.white, 1 / lChargeDuration);
            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.ChargingUp);
            AudioManager.instance.FadeInSfx(AudioManager.instance.sfxList.Boomerang, lChargeDuration, 0.5f, 1.0f, 0.5f);

            yield return new WaitForSeconds(lChargeDuration);

            AudioManager.instance.FadeOutSfx(AudioManager.instance.sfxList.ChargingUp);
            float lMoveDist;

            // The stop distance is half the attacker's collider depth, or the defender's when the
            // attacker has none; the defender must then carry a collider.
            if (pAttackCard.TryGetComponent(out Collider lAttackColider))
            {
                lMoveDist = lAttackColider.bounds.size.z * 0.5f;
            }
            else
            {
                lMoveDist = pDefenseCard.GetComponent<Collider>().bounds.size.z * 0.5f;
            }
            // Collects handles to some of the dash tweens. Clearing it later only empties the list
            // and leaves those tweens running.
            List<Tween> lTweens = new List<Tween>();
            // Move the cards towards the center
            lTweens.Add(pAttackCard.transform.DOMove(lDefenseCardPos + ((lFightPosition - lAttackCardPos).normalized * lMoveDist), lAtkDuration));

            // Harmonize scales
            lTweens.Add(pAttackCard.transform.DOScaleX(.5f, lAtkDuration).SetEase(Ease.OutQuint));
            lTweens.Add(pAttackCard.transform.DOScaleY(2, lAtkDuration).SetEase(Ease.OutQuint));

            // The attacker makes a further 400° spin during the dash, with no ease set.
            pAttackCard.transform.DORotate(pAttackCard.transform.rotation.eulerAngles + Vector3.up * 400, lAtkDuration, RotateMode.FastBeyond360);
            
            // The attacker aims at the defender's starting spot plus lMoveDist further along the
            // attack direction. The defender is pushed twice that far, so it stays lMoveDist
            // ahead, and InBack pulls it slightly back before it moves. Example: attacker from z
            // −2, defender at 2, lMoveDist 0.7 gives targets of 2.7 and 3.4.
            lTweens.Add(pDefenseCard.transform.DOMove(lDefenseCardPos + ((lFightPosition - lAttackCardPos).normalized * lMoveDist) * 2, lAtkDuration).SetEase(Ease.InBack));
            // This is an absolute angle: the defender turns to 90° about y wherever it started,
            // and lDefenseCardRot brings it back later.
            pDefenseCard.transform.DORotate(Vector3.up * 90, lAtkDuration).SetEase(Ease.OutQuint);

            yield return new WaitForSeconds(lAtkDuration);

            // This is the same Volume lookup as in AtkVsAtkCoroutine, with the same need for both
            // overrides.
            ColorAdjustments lColorAdjustments = Camera.main.GetComponent<UnityEngine.Rendering.Volume>().profile.TryGet(out ColorAdjustments lColorADjustment) ? lColorADjustment : null;
            ColorCurves lColorCurves = Camera.main.GetComponent<UnityEngine.Rendering.Volume>().profile.TryGet(out ColorCurves lColorCurve) ? lColorCurve : null;

            pAttackCard.transform.localScale = Vector3.one;
            pDefenseCard.transform.localScale = Vector3.one;
            // The defender is lifted by 0.1 at impact, an instant change.
            pDefenseCard.transform.position += Vector3.up * 0.1f;

            lColorAdjustments.active = true;
            lColorCurves.active = true;

            ShakeInstance.Instance.Shake(lAtkDuration * 4, 2f, 30, 90, false, Ease.Linear);
            pAttackCard.PlayHitEffect();
            pDefenseCard.PlayHitEffect();

            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.ClashSwordShield);
            // The Boomerang loop is stopped outright at the hit, then faded in again for the
            // confrontation.
            AudioManager.instance.StopSfx(AudioManager.instance.sfxList.Boomerang);

            yield return new WaitForSeconds(lAtkDuration);

            // The two-stage flash matches AtkVsAtkCoroutine, but each stage is four physics frames
            // long here.
            lColorCurves.active = false;

            yield return new WaitForSeconds(lAtkDuration);

            lColorAdjustments.active = false;

            // The confrontation lasts lConfrontDuration, the whole remainder. Boomerang,
            // EarthQuake and Electricity overlap and are faded out together once it ends.
            AudioManager.instance.FadeInSfx(AudioManager.instance.sfxList.Boomerang, lConfrontDuration, 0.5f, 1f, 0.5f);
            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.EarthQuake, 0.2f, 1f, 0.05f);
            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.Electricity);

            ShakeInstance.Instance.Shake(lConfrontDuration, 0.5f, 30, 90, false, Ease.InCirc);
            // The attacker is lifted by 0.5, an instant change, so it sits above the defender
            // while they strain.
            pAttackCard.transform.position += Vector3.up * 0.5f;

            // The attacker greys over the confrontation because it is the card that loses this
            // exchange.
            foreach (SpriteRenderer lSprite in pAttackCard.GetComponentsInChildren<SpriteRenderer>())
            {
                lSprite.DOColor(Color.grey, lConfrontDuration);
            }

            // The attacker spins 1200° across the confrontation, accelerating under InCubic.
            pAttackCard.transform.DORotate(pAttackCard.transform.rotation.eulerAngles + Vector3.up * 1200, lConfrontDuration, RotateMode.FastBeyond360).SetEase(Ease.InCubic);

            // Both shakes have fadeOut set, so they die down towards the end of the confrontation.
            pAttackCard.transform.DOShakePosition(lConfrontDuration, 0.25f, 20, 90, false, true).SetEase(Ease.InQuint); 
            pDefenseCard.transform.DOShakePosition(lConfrontDuration, 0.25f, 20, 90, false, true).SetEase(Ease.InQuint);


            // Both cards are pushed one unit further along the attack direction (midpoint to
            // defender, normalised). The push starts from their current positions, because
            // transform.position is read here instead of the sampled values.
            pAttackCard.transform.DOMove(pAttackCard.transform.position + (lDefenseCardPos - lFightPosition).normalized, lConfrontDuration).SetEase(Ease.InQuint);
            pDefenseCard.transform.DOMove(pDefenseCard.transform.position + (lDefenseCardPos - lFightPosition).normalized, lConfrontDuration).SetEase(Ease.InQuint);
            // blockingParticles must be assigned on the defender. They run for exactly the
            // confrontation and are stopped after the wait.
            pDefenseCard.blockingParticles.Play();

            yield return new WaitForSeconds(lConfrontDuration);

            pDefenseCard.blockingParticles.Stop();

            AudioManager.instance.FadeOutSfx(AudioManager.instance.sfxList.Boomerang, 0.2f);
            AudioManager.instance.FadeOutSfx(AudioManager.instance.sfxList.EarthQuake, 0.2f);
            AudioManager.instance.FadeOutSfx(AudioManager.instance.sfxList.Electricity, 0.2f);

            // This only empties the list; the tweens it held are not killed.
            lTweens.Clear();


            // The resolution has two halves. First the defender spins to 200° and moves to the
            // midpoint in half the time. Then, after a half-time delay, it turns back and returns
            // home over the full time, finishing 1.5 × lOffSetDuration from here. With 0.536 s
            // that is 0.268 s and 0.804 s, later than the coroutine's last wait.
            float lOffSetDuration = lResolutionDuration;
            pDefenseCard.transform.DOScale(Vector3.one, lOffSetDuration);
            pDefenseCard.transform.DORotate(Vector3.up * 200, lOffSetDuration * 0.5f, RotateMode.FastBeyond360).SetEase(Ease.OutCubic);
            // The payout happens when the defender reaches the midpoint: coins and money equal the
            // defense card's own power and go to its owner. Cheers play only for the local player
            // at a power of 30 or more.
            pDefenseCard.transform.DOMove(lFightPosition, lOffSetDuration * 0.5f).OnComplete(() => 
                {
                    pDefenseCard.SpawnCoins(pDefenseCard.cardInfo.power);

                    Player.Players[pDefenseCard.cardInfo.playerId].AddMoney(pDefenseCard.cardInfo.power);

                    if (pDefenseCard.cardInfo.playerId == Player.PlayerNetID && pDefenseCard.cardInfo.power >= 30)
                        AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.Cheers);
                }
            );

            // This starts after the half-time delay, once the move to the midpoint is done, and
            // restores the angle sampled at the start.
            pDefenseCard.transform.DORotate(lDefenseCardRot, lOffSetDuration, RotateMode.FastBeyond360).SetDelay(lOffSetDuration * 0.5f).SetEase(Ease.InCirc);
            pDefenseCard.transform.DOMove(lDefenseCardPos, lOffSetDuration).SetDelay(lOffSetDuration * 0.5f).SetEase(Ease.InBack);

            // The attacker is thrown back on its own side to six times its distance from the
            // midpoint, spinning 1200°. From z −2 with the midpoint at 0 it flies to −14.
            pAttackCard.PlayDashParticle(lFightPosition.z - lAttackCardPos.z < 0);
            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.DashCard, 0.2f, 1f, 0.05f);

            pAttackCard.transform.DOMove(lAttackCardPos + (lAttackCardPos - lFightPosition) * 6, lOffSetDuration);
            pAttackCard.transform.DORotate(pAttackCard.transform.rotation.eulerAngles + Vector3.up * 1200, lOffSetDuration, RotateMode.FastBeyond360);
            yield return new WaitForSeconds(lOffSetDuration);
            // Cheers are faded even if the defender's payout callback never started them.
            AudioManager.instance.FadeOutSfx(AudioManager.instance.sfxList.Cheers, 1.5f);
        }

        /// <summary>
        /// An attack meeting an empty slot. The card winds up, dashes onto the empty slot's
        /// position and flashes the screen. It then returns home while its owner is paid the card's
        /// full power. Unlike the other attack coroutines, this one pays straight after the flash
        /// rather than in a tween callback.
        /// </summary>
        private static IEnumerator AtkVsVoidCoroutine(Card pAttackCard, Vector3 pOtherSlotPos, float pDuration)
        {
            Vector3 lAttackCardPos = pAttackCard.transform.position;
            // The card backs away from this midpoint by the full gap, as in AtkVsAtkCoroutine.
            Vector3 lFightPosition = (lAttackCardPos + pOtherSlotPos) * 0.5f;
            float lAtkDuration = 2 * Time.fixedDeltaTime;

            // This is an even 50/50 split. With pDuration 3 and lAtkDuration 0.04, 2.84 remains,
            // giving 1.42 s to charge and 1.42 s to return. Three attack steps of waits bring the
            // total to 2.96 s.
            float lDurationWithoutAtk = pDuration - (4 * lAtkDuration);
            float lChargeDuration = lDurationWithoutAtk * 0.5f;
            float lResolutionDuration = lDurationWithoutAtk - lChargeDuration;

            pAttackCard.transform.DOMove(lAttackCardPos + (lAttackCardPos - lFightPosition) * 2, lChargeDuration).SetEase(Ease.OutBack);
            pAttackCard.transform.DOScaleX(1.1f, lChargeDuration).SetEase(Ease.InQuint);
            pAttackCard.transform.DOScaleY(0.9f, lChargeDuration).SetEase(Ease.InQuint);

            ShakeInstance.Instance.Shake(lChargeDuration, 0.25f, 10, 90, false, Ease.OutQuint);

            pAttackCard.PlayChargingEffect(Color.white, 1 / lChargeDuration);
            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.ChargingUp);
            
            yield return new WaitForSeconds(lChargeDuration);

            AudioManager.instance.FadeOutSfx(AudioManager.instance.sfxList.ChargingUp);
            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.DashCard, 0.2f, 1f, 0.05f);

            // The dash lands exactly on the empty slot's position rather than stopping short,
            // since no card there stops it.
            pAttackCard.transform.DOMove(pOtherSlotPos, lAtkDuration);
            pAttackCard.transform.DOScaleX(.5f, lAtkDuration).SetEase(Ease.OutQuint);
            pAttackCard.transform.DOScaleY(2, lAtkDuration).SetEase(Ease.OutQuint);

            pAttackCard.PlayDashParticle(lFightPosition.z - lAttackCardPos.z < 0);

            yield return new WaitForSeconds(lAtkDuration);

            // The main camera needs the same Volume overrides here as in the two-card clashes.
            ColorAdjustments lColorAdjustments = Camera.main.GetComponent<UnityEngine.Rendering.Volume>().profile.TryGet(out ColorAdjustments lColorADjustment) ? lColorADjustment : null;
            ColorCurves lColorCurves = Camera.main.GetComponent<UnityEngine.Rendering.Volume>().profile.TryGet(out ColorCurves lColorCurve) ? lColorCurve : null;

            pAttackCard.transform.localScale = Vector3.one;

            lColorAdjustments.active = true;
            lColorCurves.active = true;

            ShakeInstance.Instance.Shake(lAtkDuration * 4, 2f, 30, 90, false, Ease.Linear);
            pAttackCard.PlayHitEffect();

            yield return new WaitForSeconds(lAtkDuration);

            lColorCurves.active = false;

            yield return new WaitForSeconds(lAtkDuration);

            lColorAdjustments.active = false;

            // The card rotates to world zero (Vector3.zero) over the return time, not back to a
            // sampled angle.
            pAttackCard.transform.DORotate(Vector3.zero, lResolutionDuration, RotateMode.FastBeyond360).SetEase(Ease.InExpo);
            pAttackCard.transform.DOMove(lAttackCardPos, lResolutionDuration).SetEase(Ease.OutBack);

            // The fifth argument is true here, unlike the other Shake calls in this class.
            ShakeInstance.Instance.Shake(lResolutionDuration, 0.5f, 10, 90, true, Ease.Linear);

            // The payout is the attacker's full power, paid at once while the return tween is
            // still running.
            pAttackCard.SpawnCoins(pAttackCard.cardInfo.power);

            Player.Players[pAttackCard.cardInfo.playerId].AddMoney(pAttackCard.cardInfo.power);

            pAttackCard.PlayHitEffect();

            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.InflictDamage);
            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.SplashCoins);

            // The cheers threshold here is 30, against 20 for a decisive attack clash.
            if (pAttackCard.cardInfo.playerId == Player.PlayerNetID && pAttackCard.cardInfo.power >= 30)
                AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.Cheers);

            yield return new WaitForSeconds(lResolutionDuration);
            AudioManager.instance.FadeOutSfx(AudioManager.instance.sfxList.Cheers, 1.5f);
        }

        /// <summary>
        /// Same dispatch as ResolveFight, except that attack outcomes go to the FTUE coroutines.
        /// Defense-only outcomes reuse DefVsDefCoroutine and DefVsVoidCoroutine, which pay nothing.
        /// </summary>
        public static IEnumerator ResolveFightFTUE(Slot pSlot1, Slot pSlot2, float pDuration)
        {
            Card lCard1 = pSlot1.cardOnSlot;
            Card lCard2 = pSlot2.cardOnSlot;

            ActionCardInfo lCard1Info = lCard1 != null ? lCard1.cardInfo : new ActionCardInfo() { actionCardType = ActionCardType.None };
            ActionCardInfo lCard2Info = lCard2 != null ? lCard2.cardInfo : new ActionCardInfo() { actionCardType = ActionCardType.None };

            // The table matches ResolveFight: the attacker comes first for Attack/Defense, and
            // defense-only pairs get half the duration.
            switch (lCard1Info.actionCardType)
            {
                case ActionCardType.Attack:
                    switch (lCard2Info.actionCardType)
                    {
                        case ActionCardType.Attack:
                            return AtkVsAtkCoroutineFTUE(lCard1, lCard2, pDuration);
                        case ActionCardType.Defense:
                            return AtkVsDefCoroutineFTUE(lCard1, lCard2, pDuration);
                        case ActionCardType.None:
                            return AtkVsVoidCoroutineFTUE(lCard1, pSlot2.CardSlotPosition, pDuration);
                    }
                    break;
                case ActionCardType.Defense:
                    switch (lCard2Info.actionCardType)
                    {
                        case ActionCardType.Attack:
                            return AtkVsDefCoroutineFTUE(lCard2, lCard1, pDuration);
                        case ActionCardType.Defense:
                            return DefVsDefCoroutine(lCard1, lCard2, pDuration / 2);
                        case ActionCardType.None:
                            return DefVsVoidCoroutine(lCard1, pDuration / 2);
                    }
                    break;
                case ActionCardType.None:
                    switch (lCard2Info.actionCardType)
                    {
                        case ActionCardType.Attack:
                            return AtkVsVoidCoroutineFTUE(lCard2, pSlot1.CardSlotPosition, pDuration);
                        case ActionCardType.Defense:
                            return DefVsVoidCoroutine(lCard2, pDuration / 2);
                        case ActionCardType.None:
                            return VoidCoroutine();
                    }
                    break;
            }
            return VoidCoroutine();
        }

        /// <summary>
        /// Step for step this is AtkVsAtkCoroutine; only the money goes to
        /// FTUELevelManager.ftuePlayers instead of Player.Players. Keeping the two timelines alike
        /// means editing both.
        /// </summary>
        protected static IEnumerator AtkVsAtkCoroutineFTUE(Card pCard1, Card pCard2, float pDuration)
        {
            int lResult = pCard1.cardInfo.power - pCard2.cardInfo.power;

            Card lWinningCard = lResult >= 0 ? pCard1 : pCard2;
            Card lLoosingCard = lResult >= 0 ? pCard2 : pCard1;

            lResult = Mathf.Abs(lResult);

            Vector3 lWinningCardPos = lWinningCard.transform.position;
            Vector3 lLoosingCardPos = lLoosingCard.transform.position;

            Vector3 lFightPosition = (lWinningCardPos + lLoosingCardPos) * 0.5f;
            float lAtkDuration = 2 * Time.fixedDeltaTime;

            // With pDuration 2 and lAtkDuration 0.04, 2 − 0.16 = 1.84, giving 1.288 s of charge
            // and 0.552 s of resolution.
            float lDurationWithoutAtk = pDuration - (4 * lAtkDuration);
            float lChargeDuration = lDurationWithoutAtk * 0.7f;
            float lResolutionDuration = lDurationWithoutAtk - lChargeDuration;

            // Starting some costmetics shake
            ShakeInstance.Instance.Shake(lChargeDuration, 0.25f, 10, 90, false, Ease.OutQuint);

            // Pull back the cards
            lWinningCard.transform.DOMove(lWinningCardPos + (lWinningCardPos - lFightPosition) * 2, lChargeDuration).SetEase(Ease.OutBack);
            lLoosingCard.transform.DOMove(lLoosingCardPos + (lLoosingCardPos - lFightPosition) * 2, lChargeDuration).SetEase(Ease.OutBack);

            // Charge the cards to attack
            lWinningCard.transform.DOScaleX(1.1f, lChargeDuration).SetEase(Ease.InQuint);
            lLoosingCard.transform.DOScaleX(1.1f, lChargeDuration).SetEase(Ease.InQuint);

            lWinningCard.transform.DOScaleY(0.9f, lChargeDuration).SetEase(Ease.InQuint);
            lLoosingCard.transform.DOScaleY(0.9f, lChargeDuration).SetEase(Ease.InQuint);

            lWinningCard.PlayChargingEffect(Color.white, 1 / lChargeDuration);
            lLoosingCard.PlayChargingEffect(Color.white, 1 / lChargeDuration);

            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.ChargingUp, 0.5f, 1f, 0.05f);
            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.ChargingUp, 0.5f, 1f, 0.05f);

            yield return new WaitForSeconds(lChargeDuration);

            AudioManager.instance.FadeOutSfx(AudioManager.instance.sfxList.ChargingUp);

            float lMoveDist;


            // The stop distance uses the winner's collider, or the loser's when the winner has
            // none.
            if (lWinningCard.TryGetComponent(out Collider lWinningColl))
            {
                lMoveDist = lWinningColl.bounds.size.z * 0.5f;
            }
            else
            {
                lMoveDist = lLoosingCard.GetComponent<Collider>().bounds.size.z * 0.5f;
            }

            // Move the cards towards the center
            lWinningCard.transform.DOMove(lFightPosition + (lWinningCardPos - (lFightPosition)).normalized * lMoveDist, lAtkDuration);
            lLoosingCard.transform.DOMove(lFightPosition + (lLoosingCardPos - (lFightPosition)).normalized * lMoveDist, lAtkDuration);

            // Harmonize scales
            lWinningCard.transform.DOScaleX(.5f, lAtkDuration).SetEase(Ease.OutQuint);
            lWinningCard.transform.DOScaleY(2, lAtkDuration).SetEase(Ease.OutQuint);
            lLoosingCard.transform.DOScaleX(.5f, lAtkDuration).SetEase(Ease.OutQuint);
            lLoosingCard.transform.DOScaleY(2, lAtkDuration).SetEase(Ease.OutQuint);

            lWinningCard.PlayDashParticle(lFightPosition.z - lWinningCardPos.z < 0);
            lLoosingCard.PlayDashParticle(lFightPosition.z - lLoosingCardPos.z < 0);

            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.DashCard, 0.2f, 1f, 0.05f);
            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.DashCard, 0.2f, 1f, 0.05f);

            yield return new WaitForSeconds(lAtkDuration);

            // The overrides come from the same main-camera Volume, so FTUE scenes need that Volume
            // with both overrides too.
            ColorAdjustments lColorAdjustments = Camera.main.GetComponent<UnityEngine.Rendering.Volume>().profile.TryGet(out ColorAdjustments lColorADjustment) ? lColorADjustment : null;
            ColorCurves lColorCurves = Camera.main.GetComponent<UnityEngine.Rendering.Volume>().profile.TryGet(out ColorCurves lColorCurve) ? lColorCurve : null;

            lWinningCard.transform.localScale = Vector3.one;
            lLoosingCard.transform.localScale = Vector3.one;

            lColorAdjustments.active = true;
            lColorCurves.active = true;

            ShakeInstance.Instance.Shake(lAtkDuration * 4, 2f, 30, 90, false, Ease.Linear);
            lWinningCard.PlayHitEffect();
            lLoosingCard.PlayHitEffect();

            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.ClashSword);

            yield return new WaitForSeconds(lAtkDuration);

            // At lAtkDuration 0.04 this 17-step shake runs 0.68 s and overlaps the ten-step
            // greying that follows.
            ShakeInstance.Instance.Shake(lAtkDuration * 17, 0.5f, 30, 90, false, Ease.InCirc);
            lColorCurves.active = false;

            yield return new WaitForSeconds(lAtkDuration);

            lColorAdjustments.active = false;

            yield return new WaitForSeconds(lAtkDuration * 6);

            float lShakeDuration = lAtkDuration * 10;

            // Example: powers 10 and 10 give lResult 0, so the else branch runs and both cards
            // grey.
            if (lResult > 0)
            {
                lLoosingCard.transform.position -= Vector3.up * 0.5f;
                foreach (SpriteRenderer lSprite in lLoosingCard.GetComponentsInChildren<SpriteRenderer>())
                {
                    lSprite.DOColor(Color.grey, lShakeDuration);
                }
            }
            else
            {
                foreach (SpriteRenderer lSprite in lWinningCard.GetComponentsInChildren<SpriteRenderer>())
                {
                    lSprite.DOColor(Color.grey, lShakeDuration);
                }
                lLoosingCard.transform.DOShakePosition(lAtkDuration * 4, Vector3.one * 0.5f, 10, 90);

                foreach (SpriteRenderer lSprite in lLoosingCard.GetComponentsInChildren<SpriteRenderer>())
                {
                    lSprite.DOColor(Color.grey, lShakeDuration);
                }
            }

            yield return new WaitForSeconds(lShakeDuration);

            lLoosingCard.transform.DOShakePosition(lAtkDuration * 6, Vector3.one * 0.5f, 20, 90);

            yield return new WaitForSeconds(lAtkDuration * 6);

            if (lResult > 0)
            {
                lWinningCard.PlayDashParticle(lFightPosition.z - lWinningCardPos.z < 0);

                lWinningCard.transform.DOScaleX(0.5f, lAtkDuration * 2).SetEase(Ease.OutQuint);
                lWinningCard.transform.DOScaleY(2, lAtkDuration * 2).SetEase(Ease.OutQuint);

                lWinningCard.transform.DOMove(lWinningCardPos + (lLoosingCardPos - lWinningCardPos) * 2, lAtkDuration * 2).SetEase(Ease.InExpo)
                    .OnComplete(() =>
                    {
                        lWinningCard.transform.localScale = Vector3.one;
                        lWinningCard.PlayHitEffect();
                        lWinningCard.SpawnCoins(lResult);

                        // This is the only step that differs from AtkVsAtkCoroutine: the winner's
                        // owner is looked up in FTUELevelManager.ftuePlayers by playerId.
                        FTUELevelManager.ftuePlayers[lWinningCard.cardInfo.playerId].AddMoney(lResult);

                        lWinningCard.transform.DOMove(lWinningCardPos, lChargeDuration * 0.5f).SetEase(Ease.OutBack);

                        ShakeInstance.Instance.Shake(lAtkDuration * 4, 0.5f, 10, 90, false, Ease.Linear);

                        AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.InflictDamage);
                        AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.SplashCoins);

                        // The winner is still compared with Player.PlayerNetID, as on the regular
                        // path.
                        if (lWinningCard.cardInfo.playerId == Player.PlayerNetID && lResult >= 20)
                            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.Cheers);
                    });

                // With cardRandomOffsetAfterHit at 5, a Random.value of 0.5 on x moves the loser
                // 20 units along x.
                Vector3 lRandomPos = new Vector3(Random.value * cardRandomOffsetAfterHit * 8, lLoosingCardPos.y, Random.value * cardRandomOffsetAfterHit * 8);

                lLoosingCard.transform.DOMove(lLoosingCardPos + lRandomPos, lAtkDuration * 2).SetEase(Ease.InExpo);
                lLoosingCard.transform.DORotate(lLoosingCard.transform.rotation.eulerAngles + Vector3.up * 400, lAtkDuration * 2, RotateMode.FastBeyond360).SetEase(Ease.InExpo);

                yield return new WaitForSeconds(lResolutionDuration);
            }
            else
            {
                Vector3 lRandomPos = new Vector3(Random.value * cardRandomOffsetAfterHit, lLoosingCardPos.y, Random.value * cardRandomOffsetAfterHit);
                lRandomPos.y = 0;
                lLoosingCard.transform.DOMove(lLoosingCardPos + lRandomPos, lResolutionDuration).SetEase(Ease.InExpo);
                lLoosingCard.transform.DORotate(lLoosingCard.transform.rotation.eulerAngles + Vector3.up * 400, lResolutionDuration, RotateMode.FastBeyond360).SetEase(Ease.InExpo);

                lRandomPos = new Vector3(Random.value * cardRandomOffsetAfterHit, lLoosingCardPos.y, Random.value * cardRandomOffsetAfterHit);
                lRandomPos.y = 0;
                lWinningCard.transform.DOMove(lWinningCardPos + lRandomPos, lResolutionDuration).SetEase(Ease.InExpo);
                lWinningCard.transform.DORotate(lWinningCard.transform.rotation.eulerAngles + Vector3.up * 400, lResolutionDuration, RotateMode.FastBeyond360).SetEase(Ease.InExpo);

                yield return new WaitForSeconds(lResolutionDuration);
            }

            AudioManager.instance.FadeOutSfx(AudioManager.instance.sfxList.Cheers, 1.5f);
        }

        /// <summary>
        /// Same as AtkVsDefCoroutine except for where the defender's payout is credited.
        /// </summary>
        private static IEnumerator AtkVsDefCoroutineFTUE(Card pAttackCard, Card pDefenseCard, float pDuration)
        {
            Vector3 lAttackCardPos = pAttackCard.transform.position;
            Vector3 lDefenseCardPos = pDefenseCard.transform.position;

            Vector3 lAttackCardRot = pAttackCard.transform.rotation.eulerAngles;
            Vector3 lDefenseCardRot = pDefenseCard.transform.rotation.eulerAngles;

            Vector3 lFightPosition = (lAttackCardPos + lDefenseCardPos) * 0.5f;

            float lAtkDuration = 4 * Time.fixedDeltaTime;

            // With pDuration 2 and lAtkDuration 0.08, 1.68 remains, giving 0.672 s of charge, 1.68
            // s of confrontation and 0.336 s of resolution.
            float lDurationWithoutAtk = pDuration - (4 * lAtkDuration);
            float lChargeDuration = lDurationWithoutAtk * 0.4f;
            float lConfrontDuration = lDurationWithoutAtk;
            float lResolutionDuration = lDurationWithoutAtk * 0.2f;

            // Starting some costmetics shake
            ShakeInstance.Instance.Shake(lChargeDuration, 0.25f, 10, 90, false, Ease.OutQuint);

            // Pull back the cards
            pAttackCard.transform.DOMove(2 * lAttackCardPos - lFightPosition, lChargeDuration).SetEase(Ease.OutBack);

            // Charge the cards to attack
            pAttackCard.transform.DOScaleX(1.1f, lChargeDuration).SetEase(Ease.InQuint);

            pAttackCard.transform.DOScaleY(0.9f, lChargeDuration).SetEase(Ease.InQuint);

            pAttackCard.transform.DORotate(pAttackCard.transform.rotation.eulerAngles + Vector3.up * 400, lChargeDuration, RotateMode.FastBeyond360).SetEase(Ease.InCubic);


            // Pull back the cards
            pDefenseCard.transform.DOMove(2 * lDefenseCardPos - lFightPosition, lChargeDuration).SetEase(Ease.OutBack);

            // Charge the cards to attack
            pDefenseCard.transform.DOScaleX(1.1f, lChargeDuration).SetEase(Ease.InQuint);

            pDefenseCard.transform.DOScaleY(0.9f, lChargeDuration).SetEase(Ease.InQuint);


            pAttackCard.PlayChargingEffect(Color.white, 1 / lChargeDuration);
            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.ChargingUp);
            AudioManager.instance.FadeInSfx(AudioManager.instance.sfxList.Boomerang, lChargeDuration, 0.5f, 1.0f, 0.5f);

            yield return new WaitForSeconds(lChargeDuration);

            AudioManager.instance.FadeOutSfx(AudioManager.instance.sfxList.ChargingUp);
            float lMoveDist;

            if (pAttackCard.TryGetComponent(out Collider lAttackColider))
            {
                lMoveDist = lAttackColider.bounds.size.z * 0.5f;
            }
            else
            {
                lMoveDist = pDefenseCard.GetComponent<Collider>().bounds.size.z * 0.5f;
            }
            List<Tween> lTweens = new List<Tween>();
            // Move the cards towards the center
            lTweens.Add(pAttackCard.transform.DOMove(lDefenseCardPos + ((lFightPosition - lAttackCardPos).normalized * lMoveDist), lAtkDuration));

            // Harmonize scales
            lTweens.Add(pAttackCard.transform.DOScaleX(.5f, lAtkDuration).SetEase(Ease.OutQuint));
            lTweens.Add(pAttackCard.transform.DOScaleY(2, lAtkDuration).SetEase(Ease.OutQuint));

            pAttackCard.transform.DORotate(pAttackCard.transform.rotation.eulerAngles + Vector3.up * 400, lAtkDuration, RotateMode.FastBeyond360);

            lTweens.Add(pDefenseCard.transform.DOMove(lDefenseCardPos + ((lFightPosition - lAttackCardPos).normalized * lMoveDist) * 2, lAtkDuration).SetEase(Ease.InBack));
            pDefenseCard.transform.DORotate(Vector3.up * 90, lAtkDuration).SetEase(Ease.OutQuint);

            yield return new WaitForSeconds(lAtkDuration);

            ColorAdjustments lColorAdjustments = Camera.main.GetComponent<UnityEngine.Rendering.Volume>().profile.TryGet(out ColorAdjustments lColorADjustment) ? lColorADjustment : null;
            ColorCurves lColorCurves = Camera.main.GetComponent<UnityEngine.Rendering.Volume>().profile.TryGet(out ColorCurves lColorCurve) ? lColorCurve : null;

            pAttackCard.transform.localScale = Vector3.one;
            pDefenseCard.transform.localScale = Vector3.one;
            pDefenseCard.transform.position += Vector3.up * 0.1f;

            lColorAdjustments.active = true;
            lColorCurves.active = true;

            ShakeInstance.Instance.Shake(lAtkDuration * 4, 2f, 30, 90, false, Ease.Linear);
            pAttackCard.PlayHitEffect();
            pDefenseCard.PlayHitEffect();

            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.ClashSwordShield);
            AudioManager.instance.StopSfx(AudioManager.instance.sfxList.Boomerang);

            yield return new WaitForSeconds(lAtkDuration);

            lColorCurves.active = false;

            yield return new WaitForSeconds(lAtkDuration);

            lColorAdjustments.active = false;

            AudioManager.instance.FadeInSfx(AudioManager.instance.sfxList.Boomerang, lConfrontDuration, 0.5f, 1f, 0.5f);
            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.EarthQuake, 0.2f, 1f, 0.05f);
            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.Electricity);

            ShakeInstance.Instance.Shake(lConfrontDuration, 0.5f, 30, 90, false, Ease.InCirc);
            pAttackCard.transform.position += Vector3.up * 0.5f;

            foreach (SpriteRenderer lSprite in pAttackCard.GetComponentsInChildren<SpriteRenderer>())
            {
                lSprite.DOColor(Color.grey, lConfrontDuration);
            }

            pAttackCard.transform.DORotate(pAttackCard.transform.rotation.eulerAngles + Vector3.up * 1200, lConfrontDuration, RotateMode.FastBeyond360).SetEase(Ease.InCubic);

            pAttackCard.transform.DOShakePosition(lConfrontDuration, 0.25f, 20, 90, false, true).SetEase(Ease.InQuint);
            pDefenseCard.transform.DOShakePosition(lConfrontDuration, 0.25f, 20, 90, false, true).SetEase(Ease.InQuint);


            // With the attack running along +z, both cards creep one unit further towards +z
            // during the confrontation.
            pAttackCard.transform.DOMove(pAttackCard.transform.position + (lDefenseCardPos - lFightPosition).normalized, lConfrontDuration).SetEase(Ease.InQuint);
            pDefenseCard.transform.DOMove(pDefenseCard.transform.position + (lDefenseCardPos - lFightPosition).normalized, lConfrontDuration).SetEase(Ease.InQuint);
            pDefenseCard.blockingParticles.Play();

            yield return new WaitForSeconds(lConfrontDuration);

            pDefenseCard.blockingParticles.Stop();

            AudioManager.instance.FadeOutSfx(AudioManager.instance.sfxList.Boomerang, 0.2f);
            AudioManager.instance.FadeOutSfx(AudioManager.instance.sfxList.EarthQuake, 0.2f);
            AudioManager.instance.FadeOutSfx(AudioManager.instance.sfxList.Electricity, 0.2f);

            lTweens.Clear();

            // In the pDuration 2 example this is 0.336 s: the defender reaches the midpoint after
            // 0.168 s and is home 0.504 s from here.
            float lOffSetDuration = lResolutionDuration;
            pDefenseCard.transform.DOScale(Vector3.one, lOffSetDuration);
            pDefenseCard.transform.DORotate(Vector3.up * 200, lOffSetDuration * 0.5f, RotateMode.FastBeyond360).SetEase(Ease.OutCubic);
            pDefenseCard.transform.DOMove(lFightPosition, lOffSetDuration * 0.5f).OnComplete(() =>
            {
                pDefenseCard.SpawnCoins(pDefenseCard.cardInfo.power);

                // The payout is credited to FTUELevelManager.ftuePlayers, indexed by the defense
                // card's playerId.
                FTUELevelManager.ftuePlayers[pDefenseCard.cardInfo.playerId].AddMoney(pDefenseCard.cardInfo.power);

                if (pDefenseCard.cardInfo.playerId == Player.PlayerNetID && pDefenseCard.cardInfo.power >= 30)
                    AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.Cheers);
            }
            );

            pDefenseCard.transform.DORotate(lDefenseCardRot, lOffSetDuration, RotateMode.FastBeyond360).SetDelay(lOffSetDuration * 0.5f).SetEase(Ease.InCirc);
            pDefenseCard.transform.DOMove(lDefenseCardPos, lOffSetDuration).SetDelay(lOffSetDuration * 0.5f).SetEase(Ease.InBack);

            pAttackCard.PlayDashParticle(lFightPosition.z - lAttackCardPos.z < 0);
            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.DashCard, 0.2f, 1f, 0.05f);

            pAttackCard.transform.DOMove(lAttackCardPos + (lAttackCardPos - lFightPosition) * 6, lOffSetDuration);
            pAttackCard.transform.DORotate(pAttackCard.transform.rotation.eulerAngles + Vector3.up * 1200, lOffSetDuration, RotateMode.FastBeyond360);
            yield return new WaitForSeconds(lOffSetDuration);
            AudioManager.instance.FadeOutSfx(AudioManager.instance.sfxList.Cheers, 1.5f);
        }

        /// <summary>
        /// Same as AtkVsVoidCoroutine except for where the money goes.
        /// </summary>
        private static IEnumerator AtkVsVoidCoroutineFTUE(Card pAttackCard, Vector3 pOtherSlotPos, float pDuration)
        {
            Vector3 lAttackCardPos = pAttackCard.transform.position;
            Vector3 lFightPosition = (lAttackCardPos + pOtherSlotPos) * 0.5f;
            float lAtkDuration = 2 * Time.fixedDeltaTime;

            // pDuration 2 leaves 1.84 s to share: 0.92 s of charge and 0.92 s of return.
            float lDurationWithoutAtk = pDuration - (4 * lAtkDuration);
            float lChargeDuration = lDurationWithoutAtk * 0.5f;
            float lResolutionDuration = lDurationWithoutAtk - lChargeDuration;

            pAttackCard.transform.DOMove(lAttackCardPos + (lAttackCardPos - lFightPosition) * 2, lChargeDuration).SetEase(Ease.OutBack);
            pAttackCard.transform.DOScaleX(1.1f, lChargeDuration).SetEase(Ease.InQuint);
            pAttackCard.transform.DOScaleY(0.9f, lChargeDuration).SetEase(Ease.InQuint);

            ShakeInstance.Instance.Shake(lChargeDuration, 0.25f, 10, 90, false, Ease.OutQuint);

            pAttackCard.PlayChargingEffect(Color.white, 1 / lChargeDuration);
            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.ChargingUp);

            yield return new WaitForSeconds(lChargeDuration);

            AudioManager.instance.FadeOutSfx(AudioManager.instance.sfxList.ChargingUp);
            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.DashCard, 0.2f, 1f, 0.05f);

            // Example: a card at z −2 facing an empty slot at 2 backs off to −6 during the charge,
            // dashes to 2, and later returns to −2.
            pAttackCard.transform.DOMove(pOtherSlotPos, lAtkDuration);
            pAttackCard.transform.DOScaleX(.5f, lAtkDuration).SetEase(Ease.OutQuint);
            pAttackCard.transform.DOScaleY(2, lAtkDuration).SetEase(Ease.OutQuint);

            pAttackCard.PlayDashParticle(lFightPosition.z - lAttackCardPos.z < 0);

            yield return new WaitForSeconds(lAtkDuration);

            ColorAdjustments lColorAdjustments = Camera.main.GetComponent<UnityEngine.Rendering.Volume>().profile.TryGet(out ColorAdjustments lColorADjustment) ? lColorADjustment : null;
            ColorCurves lColorCurves = Camera.main.GetComponent<UnityEngine.Rendering.Volume>().profile.TryGet(out ColorCurves lColorCurve) ? lColorCurve : null;

            pAttackCard.transform.localScale = Vector3.one;

            lColorAdjustments.active = true;
            lColorCurves.active = true;

            ShakeInstance.Instance.Shake(lAtkDuration * 4, 2f, 30, 90, false, Ease.Linear);
            pAttackCard.PlayHitEffect();

            yield return new WaitForSeconds(lAtkDuration);

            lColorCurves.active = false;

            yield return new WaitForSeconds(lAtkDuration);

            lColorAdjustments.active = false;

            pAttackCard.transform.DORotate(Vector3.zero, lResolutionDuration, RotateMode.FastBeyond360).SetEase(Ease.InExpo);
            pAttackCard.transform.DOMove(lAttackCardPos, lResolutionDuration).SetEase(Ease.OutBack);

            ShakeInstance.Instance.Shake(lResolutionDuration, 0.5f, 10, 90, true, Ease.Linear);

            pAttackCard.SpawnCoins(pAttackCard.cardInfo.power);

            // The FTUE player entry receives the attacker's full power.
            FTUELevelManager.ftuePlayers[pAttackCard.cardInfo.playerId].AddMoney(pAttackCard.cardInfo.power);

            pAttackCard.PlayHitEffect();

            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.InflictDamage);
            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.SplashCoins);

            // Cheers play from a power of 30, so 30 cheers and 29 does not.
            if (pAttackCard.cardInfo.playerId == Player.PlayerNetID && pAttackCard.cardInfo.power >= 30)
                AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.Cheers);

            yield return new WaitForSeconds(lResolutionDuration);
            AudioManager.instance.FadeOutSfx(AudioManager.instance.sfxList.Cheers, 1.5f);
        }

        /// <summary>
        /// Two defense cards: both wobble in place with a 10° punch about y and a position shake,
        /// puff smoke and play the Miss sound. Nothing is paid and neither card is moved for good.
        /// pDuration arrives already halved by the dispatchers.
        /// </summary>
        private static IEnumerator DefVsDefCoroutine(Card pDef1, Card pDef2, float pDuration)
        {
            // The punch uses vibrato 30 and elasticity 0.5, and a punch tween ends back at the
            // starting rotation.
            pDef1.transform.DOPunchRotation(Vector3.up * 10, pDuration, 30, 0.5f);
            pDef2.transform.DOPunchRotation(Vector3.up * 10, pDuration, 30, 0.5f);

            // fadeOut is set, so the shake settles as pDuration runs out.
            pDef1.transform.DOShakePosition(pDuration, 1f, 30, 90, false, true);
            pDef2.transform.DOShakePosition(pDuration, 1f, 30, 90, false, true);
            // smokePuffParticles must be assigned on both cards.
            pDef1.smokePuffParticles.Play();
            pDef2.smokePuffParticles.Play();

            // One Miss sound is played per card.
            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.Miss, 0.5f, 3.0f, 0.05f);
            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.Miss, 0.5f, 3.0f, 0.05f);

            // The wait matches the tween length, so a caller yielding this resumes once the wobble
            // is done.
            yield return new WaitForSeconds(pDuration);
        }

        /// <summary>
        /// The single-card form of DefVsDefCoroutine, used when a defense card faces an empty slot:
        /// same halved duration and no payout.
        /// </summary>
        private static IEnumerator DefVsVoidCoroutine(Card pDef, float pDuration)
        {
            pDef.transform.DOPunchRotation(Vector3.up * 10, pDuration, 30, 0.5f);
            pDef.transform.DOShakePosition(pDuration, 1f, 30, 90, false, true);
            pDef.smokePuffParticles.Play();

            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.Miss, 0.5f, 3.0f, 0.05f);

            yield return new WaitForSeconds(pDuration);
        }

        /// <summary>
        /// This finishes on the first MoveNext, so a caller yielding it resumes straight away. It
        /// is returned for two empty slots or any unmatched type.
        /// </summary>
        private static IEnumerator VoidCoroutine()
        {
            yield break;
        }
    }
}
