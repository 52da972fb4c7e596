/*
 * Hooks the game's hand-over of the Taiwu role to a successor and, depending on mod settings,
 * carries traits of the old Taiwu over to the new one. Initialize patches the game through
 * Harmony, and OnModSettingUpdate loads the settings into static fields. The static postfix reads
 * those fields after the game's own transfer has run, so its writes replace whatever the game just
 * set on the successor. Dispose removes every patch this Harmony instance applied.
 */
using HarmonyLib;
using GameData.Domains.Taiwu;
using GameData.Common;
using GameData.Domains.Character;
using GameData.Domains.Character.AvatarSystem;
using GameData.Serializer;
using TaiwuModdingLib.Core.Plugin;
using GameData.Domains;

namespace TransferTaiwuModDotNetCore
{
    [PluginConfig("TransferTaiwuMod", "示例作者", "1.0.0")]   // 插件基本信息
    public class TransferTaiwu : TaiwuRemakePlugin
    {
        /// <summary>
        /// Holds the instance created in Initialize so that Dispose can undo exactly these patches;
        /// it stays null if Initialize never ran.
        /// </summary>
        private Harmony harmony;
        private static bool inheritAvator;//继承传人外观
        private static bool overwriteName;//覆盖传人姓名
        /// <summary>
        /// Picks how features are inherited: 1 copies the whole list, 2 adds only heritable
        /// features, and any other value leaves features unchanged.
        /// </summary>
        private static int inheritTX;//继承传人太吾真传
        private static bool inheritTF;//继承传人太吾符
        private static bool inheritPersonalities;//继承传人性格
        private static bool inheritMorality;//继承传人善恶值
        private static int mergeMainAttributes;

        // Override the Dispose() method, do anything you want when this plugin is getting destroyed.
        // Reverting all your patch, unsubscribing events...
        public override void Dispose()
        {
            // 使用这个 PatchAll() 的重载之后，
            // Harmony 会自动跟踪它应用的所有补丁，
            // 包括使用 HarmonyPatch 特性应用的补丁和通过代码直接应用的补丁。
            // 这意味着我们可以使用 UnpatchSelf() 来移除我们应用的所有补丁，而不需要引用补丁过的类型。
            if (harmony != null)
                harmony.UnpatchSelf();
        }

        // Override Initialize() method, 
        // it's a good practice to 
        // put all your patching codes inside Initialize() method
        public override void Initialize()
        {
            // Scans this class for HarmonyPatch attributes, so the postfix below is applied
            // without naming the patched type here.
            harmony = Harmony.CreateAndPatchAll(typeof(TransferTaiwu));

        }

        // 这里是重新配置（读取存档）的时候会执行的代码（在OnMainEnter方法之前执行）
        public override void OnModSettingUpdate()
        {

            // Static fields are used because the Harmony postfix is static and has no plugin
            // instance to read settings from.
            DomainManager.Mod.GetSetting(ModIdStr, "inheritAvator", ref inheritAvator);
            DomainManager.Mod.GetSetting(ModIdStr, "inheritTX", ref inheritTX);
            DomainManager.Mod.GetSetting(ModIdStr, "inheritTF", ref inheritTF);
            DomainManager.Mod.GetSetting(ModIdStr, "inheritPersonalities", ref inheritPersonalities);
            DomainManager.Mod.GetSetting(ModIdStr, "inheritMorality", ref inheritMorality);
            DomainManager.Mod.GetSetting(ModIdStr, "mergeMainAttributes", ref mergeMainAttributes);
            DomainManager.Mod.GetSetting(ModIdStr, "overwriteName", ref overwriteName);
        }

        /// <summary>
        /// As a postfix it runs only after the original TransferTaiwuData returns, and it receives
        /// that method's arguments by matching parameter names.
        /// </summary>
        [HarmonyPostfix]
        [HarmonyPatch(typeof(TaiwuDomain), "TransferTaiwuData", new System.Type[] { typeof(DataContext), typeof(Character), typeof(Character), typeof(bool) })]
        public static void PostTransferTaiwuData(TaiwuDomain __instance, DataContext context, Character newTaiwuChar, Character oldTaiwuChar, bool randomSuccessor)
        {
            AvatarData oldTaiwuAvatar = oldTaiwuChar.GetAvatar();

            if (inheritAvator is true)
            {
                Traverse t = Traverse.Create(newTaiwuChar);
                // The successor gets its own copy of the old avatar rather than the same object.
                newTaiwuChar.SetAvatar(Serializer.CreateCopy(oldTaiwuAvatar), context);
                // The transgender flag compares the copied avatar's gender with the body's gender:
                // an avatar of one gender on a character of the other sets it to true, and a match
                // sets it to false. The private field is written by reflection.
                if (oldTaiwuAvatar.GetGender() == newTaiwuChar.GetGender())
                    t.Field("_transgender").SetValue(false);
                else
                    t.Field("_transgender").SetValue(true);
            }
            if (overwriteName is true)
            {
                FullName fullname = Serializer.CreateCopy(oldTaiwuChar.GetFullName());
                newTaiwuChar.SetFullName(fullname, context);
            }

            if (inheritTF is true)
            {
                CombatSkillShorts taifu_q = Serializer.CreateCopy(oldTaiwuChar.GetBaseCombatSkillQualifications());
                LifeSkillShorts lifeskill_q = Serializer.CreateCopy(oldTaiwuChar.GetBaseLifeSkillQualifications());

                newTaiwuChar.SetBaseCombatSkillQualifications(ref taifu_q, context);
                newTaiwuChar.SetBaseLifeSkillQualifications(ref lifeskill_q, context);
            }
            if (inheritTX > 0)
            {
                switch (inheritTX)
                {
                    case 1:
                        // Replaces the successor's whole feature list with the old Taiwu's list.
                        newTaiwuChar.SetFeatureIds(oldTaiwuChar.GetFeatureIds(), context);
                        break;
                    case 2:
                        foreach (short featureId in oldTaiwuChar.GetFeatureIds())
                        {
                            // Adds only features whose GeneticProb is above zero, keeping the
                            // successor's existing features alongside them.
                            if (Config.CharacterFeature.Instance[featureId].GeneticProb > 0)
                            {
                                newTaiwuChar.AddFeature(context, featureId, true);

                            }
                        }
                        break;
                    case 3:
                        break;
                    default:
                        break;
                }
            }
            if (inheritPersonalities is true)
            {
                Personalities personalities = oldTaiwuChar.GetPersonalities();

                // Personalities are written straight into the private field by reflection, with no
                // context passed as the setters above take.
                Traverse.Create(newTaiwuChar).Field("_personalities").SetValue(Serializer.CreateCopy(personalities));
            }

            if (inheritMorality is true)
            {
                // Copies only the base morality value.
                newTaiwuChar.SetBaseMorality(oldTaiwuChar.GetBaseMorality(), context);
            }
        }
    }
}
