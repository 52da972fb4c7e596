// Stands in for the game's assemblies and for the two calls of the game's Harmony build: only what
// the plug-in calls, and what the game's part needs to fill it.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.Json;
using GameData.Common;
using GameData.Domains.Character.AvatarSystem;

namespace HarmonyLib
{
    public static class HarmonyExtensions
    {
        extension(Harmony)
        {
            // Unlike Harmony's CreateAndPatchAll, which also takes an optional instance id, this
            // stub takes only the type and always uses a new Guid as the id.
            public static Harmony CreateAndPatchAll(Type type)
            {
                var harmony = new Harmony(Guid.NewGuid().ToString());
                harmony.CreateClassProcessor(type).Patch();
                return harmony;
            }
        }

        public static void UnpatchSelf(this Harmony harmony) => harmony.UnpatchAll(harmony.Id);
    }
}

namespace TaiwuModdingLib.Core.Plugin
{
    public class PluginConfigAttribute : Attribute
    {
        public PluginConfigAttribute(string name, string author, string version) { }
    }

    public abstract class TaiwuRemakePlugin
    {
        public string ModIdStr { get; set; }
        public abstract void Initialize();
        public abstract void Dispose();
        public virtual void OnModSettingUpdate() { }
    }
}

namespace GameData.Common
{
    public class DataContext { }
}

namespace GameData.Serializer
{
    public static class Serializer
    {
        public static T CreateCopy<T>(T value) => JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(value));
    }
}

namespace Config
{
    public record CharacterFeatureItem(sbyte GeneticProb);

    public static class CharacterFeature
    {
        public static readonly Dictionary<short, CharacterFeatureItem> Instance = new();
    }
}

namespace GameData.Domains
{
    public class ModDomain
    {
        public readonly Dictionary<(string, string), string> Settings = new();

        public void GetSetting<T>(string modId, string key, ref T value) where T : IParsable<T>
        {
            if (Settings.TryGetValue((modId, key), out var text) && T.TryParse(text, null, out var parsed))
                value = parsed;
        }
    }

    public static class DomainManager
    {
        public static readonly ModDomain Mod = new();
    }
}

namespace GameData.Domains.Taiwu
{
    public class TaiwuDomain
    {
        /// <summary>
        /// The body is empty here, unlike the game's method, which does the hand-over. Any change
        /// to the new character therefore comes from the plug-in's patches, and NoInlining keeps
        /// the method patchable.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TransferTaiwuData(DataContext context, Character.Character newTaiwuChar, Character.Character oldTaiwuChar, bool randomSuccessor) { }
    }
}

namespace GameData.Domains.Character.AvatarSystem
{
    public record AvatarData(sbyte Gender, int Appearance)
    {
        public sbyte GetGender() => Gender;
    }
}

namespace GameData.Domains.Character
{
    public record struct FullName(string Surname, string GivenName);
    public record struct CombatSkillShorts(short[] Items);
    public record struct LifeSkillShorts(short[] Items);
    public record struct Personalities(sbyte[] Items);

    public class Character(sbyte gender)
    {
        // The plug-in reaches these two through Traverse.
#pragma warning disable CS0169, CS0649
        private bool _transgender;
        private Personalities _personalities;
#pragma warning restore CS0169, CS0649
        private AvatarData _avatar;
        private FullName _fullName;
        private CombatSkillShorts _baseCombatSkillQualifications;
        private LifeSkillShorts _baseLifeSkillQualifications;
        private List<short> _featureIds = new();
        private short _baseMorality;

        public sbyte GetGender() => gender;
        public AvatarData GetAvatar() => _avatar;
        public void SetAvatar(AvatarData avatar, DataContext context) => _avatar = avatar;
        public FullName GetFullName() => _fullName;
        public void SetFullName(FullName fullName, DataContext context) => _fullName = fullName;
        public CombatSkillShorts GetBaseCombatSkillQualifications() => _baseCombatSkillQualifications;
        public void SetBaseCombatSkillQualifications(ref CombatSkillShorts qualifications, DataContext context) => _baseCombatSkillQualifications = qualifications;
        public LifeSkillShorts GetBaseLifeSkillQualifications() => _baseLifeSkillQualifications;
        public void SetBaseLifeSkillQualifications(ref LifeSkillShorts qualifications, DataContext context) => _baseLifeSkillQualifications = qualifications;
        public List<short> GetFeatureIds() => _featureIds;
        public void SetFeatureIds(List<short> featureIds, DataContext context) => _featureIds = featureIds;
        public Personalities GetPersonalities() => _personalities;
        public short GetBaseMorality() => _baseMorality;
        public void SetBaseMorality(short morality, DataContext context) => _baseMorality = morality;

        public void AddFeature(DataContext context, short featureId, bool flag)
        {
            if (!_featureIds.Contains(featureId))
                _featureIds.Add(featureId);
        }
    }
}
