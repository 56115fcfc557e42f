using System.Collections.Generic;
using System.Reflection;
using Com.BriroRex.Titan.PlayerScripts;
using Com.BriroRex.Titan.UI.Screens;
using UnityEngine;
using UnityEngine.Audio;

namespace Com.BriroRex.Titan.Host
{
    /// <summary>
    /// The project's assets that scenes share: the sound lists with silent clips and the music
    /// mixer. Made once per world.
    /// </summary>
    public static class Assets
    {
        #region Variables

        private static SfxSO _sfx;
        private static MusicSO _music;
        private static AudioMixer _mixer;
        private static List<CardItem> _stands;

        #endregion

        #region Properties

        public static SfxSO Sfx => _sfx ??= MakeSounds<SfxSO>(0.5f);
        public static MusicSO Music => _music ??= MakeSounds<MusicSO>(60f);
        public static AudioMixer Mixer => _mixer ??= MakeMixer();

        /// <summary>Every stand of the game: the first six make the starting deck, the others are owned beside it.</summary>
        public static List<CardItem> Stands => _stands ??= MakeStands();
        public const int DECK_SIZE = 6;

        #endregion

        #region Methods

        /// <summary>A list asset with a silent clip of pSeconds in each of its fields.</summary>
        private static T MakeSounds<T>(float pSeconds) where T : ScriptableObject
        {
            T lList = ScriptableObject.CreateInstance<T>();
            foreach (FieldInfo lField in typeof(T).GetFields())
                if (lField.FieldType == typeof(AudioClip)) lField.SetValue(lList, Build.Clip(lField.Name, pSeconds));
            return lList;
        }

        private static AudioMixer MakeMixer()
        {
            AudioMixer lMixer = new AudioMixer { name = "MusicMixer" };
            lMixer.groups.Add(new AudioMixerGroup { name = "Master" });
            lMixer.snapshots.Add(new AudioMixerSnapshot { name = "FilterOn", audioMixer = lMixer });
            lMixer.snapshots.Add(new AudioMixerSnapshot { name = "FilterOff", audioMixer = lMixer });
            return lMixer;
        }

        /// <summary>A collection of placeholder pictures: pName1, pName2...</summary>
        public static List<Sprite> Collection(string pName, int pCount)
        {
            List<Sprite> lSprites = new List<Sprite>();
            for (int i = 1; i <= pCount; i++) lSprites.Add(Build.Sprite(pName + i));
            return lSprites;
        }

        private static List<CardItem> MakeStands()
        {
            return new List<CardItem>
            {
                Stand("Sharp Blade", "Adds 2 to an attack card.", BonusType.Standard, BonusOperator.Addition, 2, ActionCardType.Attack, ActionCardSign.None, 1),
                Stand("Star Power", "Doubles a star card.", BonusType.Standard, BonusOperator.Multiplication, 2, ActionCardType.None, ActionCardSign.Star, 2),
                Stand("Rally", "Adds 1 to every card in hand.", BonusType.GlobalBonus, BonusOperator.Addition, 1, ActionCardType.None, ActionCardSign.None, 1),
                Stand("Mirror", "Turns an attack into a defense, and back.", BonusType.Swap, BonusOperator.Multiplication, 1, ActionCardType.None, ActionCardSign.None, 1),
                Stand("Treasure", "Gives 3 coins for the card placed here.", BonusType.Gold, BonusOperator.Addition, 3, ActionCardType.None, ActionCardSign.None, 2),
                Stand("Void", "Left empty, adds 2 to every card.", BonusType.Void, BonusOperator.Addition, 2, ActionCardType.None, ActionCardSign.None, 1),
                Stand("Shield Wall", "Adds 3 to a defense card.", BonusType.Standard, BonusOperator.Addition, 3, ActionCardType.Defense, ActionCardSign.None, 2),
                Stand("Moon Light", "Triples a moon card.", BonusType.Standard, BonusOperator.Multiplication, 3, ActionCardType.None, ActionCardSign.Moon, 3),
                Stand("Big Rally", "Adds 2 to every card in hand.", BonusType.GlobalBonus, BonusOperator.Addition, 2, ActionCardType.None, ActionCardSign.None, 3),
            };
        }

        public static CardItem Stand(string pName, string pDescription, BonusType pType, BonusOperator pOperator, int pValue, ActionCardType pTarget, ActionCardSign pSign, int pLevel)
        {
            CardItem lStand = ScriptableObject.CreateInstance<CardItem>();
            lStand.name = lStand.Name = pName;
            lStand.Icon = Build.Sprite(pName.Replace(" ", "") + "Icon");
            lStand.Description = pDescription;
            lStand.BonusType = pType;
            lStand.BonusOperator = pOperator;
            lStand.BonusValue = pValue;
            lStand.ActionCardType = pTarget;
            lStand.ActionCardSign = pSign;
            lStand.level = pLevel;
            return lStand;
        }

        internal static void Reset()
        {
            _stands = null;
            _sfx = null;
            _music = null;
            _mixer = null;
        }

        #endregion
    }
}
