/*
 * Builds the match scene and the prefabs it uses, handing each component's values to Set under
 * string field names, so a renamed field is not caught by the compiler. Build creates the root
 * objects in order, and reading Player, Ground, RerollStand or Profile there builds those prefabs
 * on first use. Player pulls in Card, Card pulls in Hand, and Ground pulls in StandDescription.
 * Cached prefabs stay shared until Reset clears them. The layer constants put cards and ground
 * tiles on the layers whose masks the player prefab is given.
 */
using System.Collections.Generic;
using Com.BriroRex.PlayerScripts;
using Com.BriroRex.Titan.LevelManager;
using Com.BriroRex.Titan.Network;
using Com.BriroRex.Titan.PlayerScripts;
using Com.BriroRex.Titan.UI;
using Com.BriroRex.Titan.Utils.Ease;
using DG.Tweening;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using static Com.BriroRex.Titan.Host.Build;

namespace Com.BriroRex.Titan.Host.Scenes
{
    /// <summary>
    /// The match scene and its prefabs: the network manager with the player prefab, the level
    /// manager with its ground and reroll stand, the camera, the HUD, the ready button and the
    /// gambling screen.
    /// </summary>
    public static class GameScene
    {
        #region Variables

        /// <summary>The layers the players' raycasts look at.</summary>
        public const int FIELD_LAYER = 8;
        /// <summary>
        /// Cards go on layer 9 and ground tiles on layer 8, and MakePlayer turns each into a
        /// one-bit mask, so changing a value here moves both the objects and the mask that finds
        /// them.
        /// </summary>
        public const int CARD_LAYER = 9;

        /// <summary>
        /// Backing fields for the lazily built prefabs; null means not built yet, and Reset sets
        /// all seven back to null.
        /// </summary>
        private static GameObject _profile, _player, _card, _ground, _rerollStand, _standDescription, _hand;

        /// <summary>
        /// Each property builds its prefab on first read and returns that same object afterwards.
        /// The ?? operator tests the reference itself rather than Unity's destroyed-object check,
        /// so only Reset makes the next read build a fresh prefab.
        /// </summary>
        public static GameObject Profile => _profile ??= MakeProfile();
        public static GameObject Player => _player ??= MakePlayer();
        public static GameObject Card => _card ??= MakeCard();
        public static GameObject Ground => _ground ??= MakeGround();
        public static GameObject RerollStand => _rerollStand ??= MakeRerollStand();
        public static GameObject StandDescription => _standDescription ??= MakeStandDescription();
        /// <summary>The tutorial's pointing hand.</summary>
        public static GameObject Hand => _hand ??= MakeHand();

        #endregion

        #region Scene

        /// <summary>
        /// The camera, HUD and loading overlay are roots of their own, while the ready button and
        /// gambling screen are placed under the shared Canvas created below.
        /// </summary>
        public static void Build()
        {
            NetworkManager lNetwork = Root("NetworkManager", typeof(NetworkManager)).GetComponent<NetworkManager>();
            // Reading Player here builds the player, card and hand prefabs during this call if
            // they are not cached already.
            lNetwork.PlayerPrefab = Player;
            lNetwork.Address = Game.Address;
            lNetwork.Port = Game.Port;
            Root("MatchMaking", typeof(MatchMaking));

            GameObject lCanvas = Root("Canvas", typeof(RectTransform), typeof(Canvas));
            NetLevelManager lLevel = Root("NetLevelManager", typeof(NetworkObject), typeof(NetLevelManager)).GetComponent<NetLevelManager>();
            // Two side colours, light blue at index 0 and light orange at index 1; the array order
            // is the order the level manager receives them in.
            Set(lLevel, "_playersSideColor", new[] { new Color(0.6f, 0.8f, 1f), new Color(1f, 0.7f, 0.6f) });
            Set(lLevel, "_groundParent", Root("Ground").transform);
            // Basic and shaded ground both receive the one Ground prefab, so they start from
            // identical tiles.
            Set(lLevel, "_basicGroundPrefab", Ground);
            Set(lLevel, "_shadedGroundPrefab", Ground);
            Set(lLevel, "_rerollStand", RerollStand);
            // This is the same Canvas that the ready button and gambling screen are placed under
            // further down.
            Set(lLevel, "_canvas", lCanvas.transform);

            Camera(Root("GameCamera", typeof(GameCamera)));

            // The HUD has its own Canvas, separate from the shared one. CoinHud and RoundHud build
            // new objects on every call, unlike the cached Profile.
            HUD lHud = Root("HUD", typeof(RectTransform), typeof(Canvas), typeof(HUD)).GetComponent<HUD>();
            Set(lHud, "_coinHUD", CoinHud());
            Set(lHud, "_profile", Profile);
            Set(lHud, "_roundHUD", RoundHud());

            // The overlay is given the CanvasGroup on its own object and 0.5 s for each of its in
            // and out fades.
            GameObject lLoading = Root("MatchLoading", typeof(RectTransform), typeof(CanvasGroup), typeof(MatchLoadingAnimation));
            Label(lLoading, "Text", "Waiting for an opponent...");
            Set(lLoading.GetComponent<MatchLoadingAnimation>(), "_canvasGroup", lLoading.GetComponent<CanvasGroup>());
            Set(lLoading.GetComponent<MatchLoadingAnimation>(), "_inDuration", 0.5f);
            Set(lLoading.GetComponent<MatchLoadingAnimation>(), "_outDuration", 0.5f);

            Button lReady = UIButton(lCanvas, "ReadyButton", "Ready", typeof(ReadyButton));
            ReadyButton lReadyButton = lReady.GetComponent<ReadyButton>();
            // The states are passed as (name, seconds, extra) tuples, here In then Out at 0.2 s,
            // and the returned Animator becomes the button's _animator.
            Set(lReadyButton, "_animator", States(lReady.gameObject, ("In", 0.2f, null), ("Out", 0.2f, null)));
            Set(lReadyButton, "_button", lReady);
            // The listener names OnClick as a string, so renaming that method on ReadyButton is
            // not caught by the compiler.
            lReady.onClick.AddPersistentListener(lReadyButton, "OnClick");

            GameObject lGambling = Child(lCanvas, "GamblingScreen", typeof(GamblingManager));
            Label(lGambling, "Text", "Reroll your cards and stands");
            // A linear curve from (0,0) to (1,1) returns its input unchanged; for example, 0.25
            // maps to 0.25.
            Set(lGambling.GetComponent<GamblingManager>(), "_curve", AnimationCurve.Linear(0, 0, 1, 1));

            EndScene();
        }

        /// <summary>The main camera (orthographic, looking down, shakable, with its colour effects) under pParent's GameCamera.</summary>
        public static Camera Camera(GameObject pParent)
        {
            GameCamera lGameCamera = pParent.GetComponent<GameCamera>();
            Set(lGameCamera, "_moveInDuration", 0.5f);
            // _moveOutDuration, _camSizeDivisor and _camDezoomBonus are assigned directly as
            // accessible fields, while the other settings go through Set by name.
            lGameCamera._moveOutDuration = 0.5f;
            lGameCamera._camSizeDivisor = 4f;
            lGameCamera._camDezoomBonus = 2f;
            Set(lGameCamera, "_moveInEase", Ease.OutCubic);
            Set(lGameCamera, "_moveOutEase", Ease.InOutCubic);
            GameObject lObject = Child(pParent, "Main Camera", typeof(Camera), typeof(ShakeInstance), typeof(Volume));
            lObject.tag = "MainCamera";
            // Turning 90 degrees about X moves the camera's forward axis from +Z to -Y, straight
            // down onto the board.
            lObject.transform.localRotation = Quaternion.Euler(90, 0, 0);
            VolumeProfile lProfile = ScriptableObject.CreateInstance<VolumeProfile>();
            // Both colour overrides are added switched off, so the volume leaves the image
            // unchanged until one of them is made active.
            lProfile.components.Add(new ColorAdjustments { active = false });
            lProfile.components.Add(new ColorCurves { active = false });
            lObject.GetComponent<Volume>().profile = lProfile;
            return lObject.GetComponent<Camera>();
        }

        #endregion

        #region Player and cards

        private static GameObject MakePlayer()
        {
            GameObject lObject = Prefab("Player", typeof(NetworkObject), typeof(Player), typeof(ActionDeck), typeof(StandDeck));
            Player lPlayer = lObject.GetComponent<Player>();
            Set(lPlayer, "_actionDeck", lObject.GetComponent<ActionDeck>());
            Set(lPlayer, "_standDeck", lObject.GetComponent<StandDeck>());
            Set(lPlayer, "_cardPrefab", Card.GetComponent<Card>());
            // 1 << CARD_LAYER is 512 and 1 << FIELD_LAYER is 256, each a mask holding only that
            // one layer.
            Set(lPlayer, "_cardViewLayer", (LayerMask)(1 << CARD_LAYER));
            Set(lPlayer, "_fieldLayer", (LayerMask)(1 << FIELD_LAYER));
            // Four sets of four give a 16-card action deck, with attack rising from 3 for Star to
            // 6 for Cloud.
            Set(lObject.GetComponent<ActionDeck>(), "_cards", new List<CardSet>
            {
                new CardSet { type = ActionCardSign.Star, qty = 4, attack = 3 },
                new CardSet { type = ActionCardSign.Sun, qty = 4, attack = 4 },
                new CardSet { type = ActionCardSign.Moon, qty = 4, attack = 5 },
                new CardSet { type = ActionCardSign.Cloud, qty = 4, attack = 6 },
            });
            Set(lObject.GetComponent<StandDeck>(), "_minStandsOnField", 1);
            Set(lObject.GetComponent<StandDeck>(), "_maxStandsOnField", 2);
            return lObject;
        }

        /// <summary>
        /// The card sits on the card layer with a flat 1.6 by 2.2 box collider, the layer the
        /// player's card mask selects.
        /// </summary>
        private static GameObject MakeCard()
        {
            GameObject lObject = Prefab("Card", typeof(BoxCollider), typeof(Card));
            lObject.layer = CARD_LAYER;
            lObject.GetComponent<BoxCollider>().size = new Vector3(1.6f, 0.2f, 2.2f);
            Card lCard = lObject.GetComponent<Card>();
            Set(lCard, "_backgroundSpriteRenderer", Child(lObject, "Background", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
            Set(lCard, "_borderSpriteRenderer", Child(lObject, "Border", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
            Set(lCard, "_typeSpriteRenderer", Child(lObject, "Type", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
            Set(lCard, "_statText", Child(lObject, "Power", typeof(TextMeshPro)).GetComponent<TextMeshPro>());
            Set(lCard, "_typeSprites", Sprites("Attack", "Defense"));
            Set(lCard, "_borderSprites", Sprites("StarBorder", "SunBorder", "MoonBorder", "CloudBorder"));
            Set(lCard, "_boostedColor", new Color(1f, 0.8f, 0.2f));
            Set(lCard, "_speed", 20f);
            Set(lCard, "_startY", 1f);
            Set(lCard, "_startZ", 2f);
            Set(lCard, "_rollDuration", 0.5f);
            Set(lCard, "_changeDelay", 0.25f);
            Set(lCard, "_rollAngle", 360f);
            Set(lCard, "_rollAxis", Vector3.forward);
            Set(lCard, "_handContainer", Hand);
            // Each name is used twice: as the card's field name and, with any leading underscore
            // trimmed, as the child's name. "_hitParticles" fills _hitParticles from a child
            // called hitParticles, while "blockingParticles" keeps its name for both.
            foreach (string lName in new[] { "_coinParticles", "_placingParticles", "_chargingParticles", "_hitParticles", "_dashParticles", "_hitPlayerParticles", "blockingParticles", "smokePuffParticles", "atkVsAtkConfrontationParticles" })
                Set(lCard, lName, Child(lObject, lName.TrimStart('_'), typeof(ParticleSystem)).GetComponent<ParticleSystem>());

            // The reroll button starts inactive at local (0, 0.5, -1.4), and the card and the
            // button each end up holding a reference to the other.
            GameObject lReroll = Child(lObject, "RerollButton", typeof(SphereCollider), typeof(RerollCardButton));
            lReroll.transform.localPosition = new Vector3(0f, 0.5f, -1.4f);
            lReroll.SetActive(false);
            Set(lReroll.GetComponent<RerollCardButton>(), "_card", lCard);
            Set(lReroll.GetComponent<RerollCardButton>(), "_textPrice", Child(lReroll, "Price", typeof(TextMeshPro)).GetComponent<TextMeshPro>());
            Set(lCard, "_rerollCardButton", lReroll);
            return lObject;
        }

        /// <summary>
        /// Names become sprites in the same order, so index i is the sprite named by the i-th
        /// argument; Sprites("Attack", "Defense") gives Attack at 0 and Defense at 1.
        /// </summary>
        private static List<Sprite> Sprites(params string[] pNames) => new List<string>(pNames).ConvertAll(n => Sprite(n));

        private static GameObject MakeHand()
        {
            GameObject lHand = Prefab("Hand", typeof(RectTransform), typeof(Image));
            Label(lHand, "Text", "Tap here");
            return lHand;
        }

        #endregion

        #region Level

        /// <summary>
        /// The tile sits on the field layer, and its renderer bounds and its collider share the
        /// same 2 x 0.2 x 2 box.
        /// </summary>
        private static GameObject MakeGround()
        {
            GameObject lObject = Prefab("Ground", typeof(MeshRenderer), typeof(BoxCollider), typeof(Slot));
            lObject.layer = FIELD_LAYER;
            lObject.GetComponent<MeshRenderer>().localBounds = new Bounds(Vector3.zero, new Vector3(2f, 0.2f, 2f));
            lObject.GetComponent<BoxCollider>().size = new Vector3(2f, 0.2f, 2f);
            Slot lSlot = lObject.GetComponent<Slot>();
            GameObject lTarget = Child(lObject, "Stand", typeof(SpriteRenderer));
            // The collider is centred at 0 with height 0.2, so its top face is at 0.1 and the
            // stand sprite at 0.15 sits just above it.
            lTarget.transform.localPosition = new Vector3(0f, 0.15f, 0f);
            Set(lSlot, "_targetSpriteRenderer", lTarget.GetComponent<SpriteRenderer>());
            Set(lSlot, "_effectText", Child(lObject, "Bonus", typeof(TextMeshPro)).GetComponent<TextMeshPro>());
            Set(lSlot, "_standDescriptionPrefab", StandDescription);
            // Each sprite list keeps its argument order: four stand types, then two type icons and
            // four sign icons for multiplication and for addition, matched by index.
            Set(lSlot, "_standTypeSprites", Sprites("GlobalBonusStand", "SwapStand", "VoidStand", "GoldStand"));
            Set(lSlot, "_typeMultiplicationSprites", Sprites("AttackMultiply", "DefenseMultiply"));
            Set(lSlot, "_typeAdditionSprites", Sprites("AttackAdd", "DefenseAdd"));
            Set(lSlot, "_signMultiplicationSprites", Sprites("StarMultiply", "SunMultiply", "MoonMultiply", "CloudMultiply"));
            Set(lSlot, "_signAdditionSprites", Sprites("StarAdd", "SunAdd", "MoonAdd", "CloudAdd"));
            return lObject;
        }

        private static GameObject MakeStandDescription()
        {
            GameObject lObject = Prefab("StandDescription", typeof(RectTransform), typeof(Image), typeof(StandDescription));
            StandDescription lDescription = lObject.GetComponent<StandDescription>();
            Set(lDescription, "_standDescriptionTextMesh", Child(lObject, "Text", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            // Disappear is the only state, so states[0] is that state, and the CallDestroy event
            // is added to it.
            Animator lAnimator = States(lObject, ("Disappear", 0.2f, null));
            lAnimator.states[0].events.Add("CallDestroy");
            Set(lDescription, "_animator", lAnimator);
            return lObject;
        }

        private static GameObject MakeRerollStand()
        {
            GameObject lObject = Prefab("RerollStand", typeof(SphereCollider), typeof(StandRerollHandle));
            return SetUpRerollStand(lObject, lObject.GetComponent<StandRerollHandle>());
        }

        /// <summary>The reroll stand's parts: its animators, price, collider and place beside the board.</summary>
        public static GameObject SetUpRerollStand(GameObject pObject, StandRerollHandle pHandle)
        {
            pObject.GetComponent<SphereCollider>().radius = 1f;
            Animator lAnimator = States(pObject, ("In", 0.3f, null), ("Out", 0.3f, null), ("Disappear", 0.3f, null));
            // states[2] is Disappear only because the tuples above are passed in that order;
            // reordering them would move this event to another state.
            lAnimator.states[2].events.Add("Disappear");
            Set(pHandle, "m_animator", lAnimator);
            GameObject lStick = Child(pObject, "Stick");
            Set(pHandle, "m_stickAnimator", States(lStick, ("Out", 0.5f, null)));
            Set(pHandle, "m_textMesh", Child(pObject, "Price", typeof(TextMeshPro)).GetComponent<TextMeshPro>());
            Set(pHandle, "m_sphereCollider", pObject.GetComponent<SphereCollider>());
            Set(pHandle, "m_pos", new Vector3(-3f, 1f, -3f));
            return pObject;
        }

        #endregion

        #region HUD

        private static GameObject CoinHud()
        {
            GameObject lObject = Prefab("CoinHUD", typeof(RectTransform), typeof(ParticleSystemForceField), typeof(CoinHUD));
            SetUpCoinHud(lObject, 0.02f);
            return lObject;
        }

        /// <summary>A money counter at height pY, the force field its coins fly to on the same object.</summary>
        public static CoinHUD SetUpCoinHud(GameObject pObject, float pY)
        {
            ((RectTransform)pObject.transform).anchorMin = new Vector2(0.7f, pY);
            ((RectTransform)pObject.transform).anchorMax = new Vector2(0.98f, pY + 0.06f);
            // With the pY of 0.02 that CoinHud uses, the anchors above span x 0.7 to 0.98 and y
            // 0.02 to 0.08, a band 6% of the screen's height on its right side.
            CoinHUD lHud = pObject.GetComponent<CoinHUD>();
            lHud.particleSystemForceField = pObject.GetComponent<ParticleSystemForceField>();
            Set(lHud, "_textMeshPro", Child(pObject, "Money", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            Set(lHud, "_duration", 0.2f);
            Set(lHud, "_scalePunch", new Vector3(0.2f, 0.2f, 0.2f));
            return lHud;
        }

        /// <summary>
        /// The round HUD takes a plain Animator component rather than one from States, so no states
        /// are set up for it here.
        /// </summary>
        private static GameObject RoundHud()
        {
            GameObject lObject = Prefab("RoundHUD", typeof(RectTransform), typeof(Animator), typeof(RoundHUD));
            RoundHUD lHud = lObject.GetComponent<RoundHUD>();
            Set(lHud, "_animator", lObject.GetComponent<Animator>());
            Set(lHud, "_roundCounterImage", Child(lObject, "Gauge", typeof(Image)).GetComponent<Image>());
            Set(lHud, "_roundNumberTextMesh", Child(lObject, "Round", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            return lObject;
        }

        private static GameObject MakeProfile()
        {
            GameObject lProfile = Prefab("Profile", typeof(RectTransform), typeof(ProfileInGame));
            ProfileInGame lComponent = lProfile.GetComponent<ProfileInGame>();
            Set(lComponent, "_avatar", Child(lProfile, "Avatar", typeof(Image)).GetComponent<Image>());
            Set(lComponent, "_avatarFrame", Child(lProfile, "AvatarFrame", typeof(Image)).GetComponent<Image>());
            Set(lComponent, "_avatarName", Child(lProfile, "Name", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            return lProfile;
        }

        /// <summary>
        /// Clears every cached prefab, so the next read of each property builds a new one; the old
        /// objects are only dropped from the fields.
        /// </summary>
        internal static void Reset()
        {
            _profile = _player = _card = _ground = _rerollStand = _standDescription = _hand = null;
        }

        #endregion
    }
}
