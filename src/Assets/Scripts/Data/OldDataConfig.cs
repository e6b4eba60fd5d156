/*
 * Restores player progress, settings and achievement flags from an earlier save format into the
 * current singletons, guarded by a CommonSetting flag so the work runs once.
 * RetrieveDataFromOldVersion scans a fixed isolated-storage folder and hands each variableBank
 * file to ReadFileData. ReadFileData reads the text, has Decrypt turn the Base64 AES ciphertext
 * into XML, then strips namespace attributes, a d2p1: prefix and every space. The values are then
 * pulled out tag by tag with non-greedy regex matches and written into PlayerData, CommonSetting
 * and AchievementData fields. GameRoot.Instance.DataSave is called at the end whatever was found.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// Keeps no state beyond the constants below; all results go to the CommonSetting, PlayerData
    /// and AchievementData singletons and nothing is returned.
    /// </summary>
    public static class OldDataConfig
    {
        /// <summary>
        /// Matches an xmlns or xsi attribute, with or without a prefix such as xmlns:i, together
        /// with its quoted value. Removing these and then the spaces turns &lt;coins
        /// xmlns:i="..."&gt;12&lt;/coins&gt; into &lt;coins&gt;12&lt;/coins&gt;, so the plain tag
        /// patterns in RetrieveDataFromOldVersion can match.
        /// </summary>
        const string FilterPattern = @"xmlns(:\w+)?=""([^""]+)""|xsi(:\w+)?=""([^""]+)""";//filter the attribute of xmlns and xsi
        /// <summary>
        /// Regex fragment tested against file names, not full paths: the doubled backslashes match
        /// literal backslash characters inside the name, and [\d\.]+ matches a run of digits and
        /// dots such as 1.0. The match is unanchored, so with variableBank appended it may occur
        /// anywhere in the name.
        /// </summary>
        const string KeyPatternPrefix = @"__JalsaNix\\[\d\.]+\\__Shared\\";
        /// <summary>
        /// Decrypt turns this into bytes with UTF-8; its 16 characters give 16 bytes, which AES
        /// takes as a 128-bit key, and the same bytes also serve as the IV.
        /// </summary>
        const string Key = @"0D0FC36982524EBB";

        /// <summary>
        /// Runs the whole migration in one pass. Each matching file is handled inside its own try
        /// block, so a bad value only loses the fields after the failing step, while assignments
        /// already made from that file stay applied.
        /// </summary>
        public static void RetrieveDataFromOldVersion()
        {
            // Early exit keeps the migration to a single pass; the flag is set just below, before
            // any work, rather than after it.
            if (CommonSetting.Instance.NotNeedRestoreFromOldVersion)
            {
                return;
            }

            // Setting the flag first means a run that throws from Directory.Exists or GetFiles,
            // which sit outside the per-file try, still leaves the flag set.
            CommonSetting.Instance.NotNeedRestoreFromOldVersion = true;
           
            Debugger.Debug("#### Start retrieve data from old version ####");
            // Fixed absolute path to the isolated-storage folder under the app's private files
            // directory, built with two Path.Combine steps. It does not depend on
            // Application.persistentDataPath, which is only logged below for comparison.
            string path = Path.Combine(Path.Combine("/data/data/com.melrarel.games.tormedex/files/", ".config"), ".isolated-storage");
            Debugger.Debug(@"#### Path=>" + path);
            // Diagnostic output only; none of these Unity paths is used for the lookup.
            Debugger.Debug(@"####  persistentDataPath=>" + Application.persistentDataPath);
            Debugger.Debug(@"####  dataPath=>" + Application.dataPath);
            Debugger.Debug(@"####  streamingAssetsPath=>" + Application.streamingAssetsPath);
            Debugger.Debug(@"####  temporaryCachePath=>" + Application.temporaryCachePath);

            // When the folder is absent nothing is restored, but DataSave still runs at the end.
            if (Directory.Exists(path))
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(path);
                // The wildcard is a coarse filter applied across every subdirectory. The regex
                // check inside the loop narrows the set to variableBank files, and the other
                // matches are only logged.
                FileInfo[] filInfo = directoryInfo.GetFiles(@"*__Shared*", SearchOption.AllDirectories);
                Debugger.Debug("#### Find files " + filInfo.Length);
                // Files are handled in the order GetFiles returns them. If several match the
                // variableBank pattern, each is parsed, and a later file overwrites fields set by
                // an earlier one.
                for (int i = 0; i < filInfo.Length; i++)
                {
                    try
                    {
                        string cleanData = string.Empty;

                        // Only names matching the prefix followed by variableBank are decrypted
                        // and parsed; the backslashes in the prefix must appear literally in the
                        // file name.
                        if (Regex.IsMatch(filInfo[i].Name, KeyPatternPrefix + "variableBank"))
                        {
                            // Throws on invalid Base64 or a key or padding mismatch; the catch
                            // below then logs the message and the loop moves to the next file.
                            cleanData = ReadFileData(filInfo[i].FullName);
                            Debugger.Debug(string.Format(@"#### cleanData {0}", cleanData));
                           
                            // Every field below follows the same shape: a non-greedy capture
                            // between the exact open and close tags, taking only the first
                            // occurrence. Tags are case-sensitive and . does not cross line
                            // breaks, so a value split over lines is not found. A missing tag
                            // leaves the current value untouched.
                            string coinsGroup = @"<coins>(.*?)</coins>";
                            Match matchCoins = Regex.Match(cleanData, coinsGroup);
                            if (matchCoins.Success)
                            {                              
                                // Convert.ToInt32 throws FormatException on non-numeric text and
                                // OverflowException outside the Int32 range. Either one skips the
                                // rest of this file through the catch, and fields set before it
                                // are kept.
                                PlayerData.Instance.Coins = Convert.ToInt32(matchCoins.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### coins {0}", matchCoins.Groups[1].Value));
                            }

                            string maxLevelGroup = @"<maxLevel>(.*?)</maxLevel>";                          
                            Match matchMaxLevel = Regex.Match(cleanData, maxLevelGroup);
                            if (matchMaxLevel.Success)
                            {
                                PlayerData.Instance.MaxLevel = Convert.ToInt32(matchMaxLevel.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### maxLevel {0}", matchMaxLevel.Groups[1].Value));
                            }

                            string highestScoreGroup = @"<highestScore>(.*?)</highestScore>";
                            Match matchHighestScore = Regex.Match(cleanData, highestScoreGroup);
                            if (matchHighestScore.Success)
                            {
                                PlayerData.Instance.HighScore = Convert.ToInt32(matchHighestScore.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### highestScore {0}", matchHighestScore.Groups[1].Value));
                            }

                            string bestPopGroup = @"<bestPop>(.*?)</bestPop>";
                            Match matchBestPop = Regex.Match(cleanData, bestPopGroup);
                            if (matchBestPop.Success)
                            {
                                PlayerData.Instance.BestPop = Convert.ToInt32(matchBestPop.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### bestPop {0}", matchBestPop.Groups[1].Value));
                            }

                            // Settings use Convert.ToBoolean, which accepts True or False in any
                            // letter case and throws on anything else, including the empty capture
                            // from <IsPlayMusic></IsPlayMusic>.
                            string isPlayMusicgGroup = @"<IsPlayMusic>(.*?)</IsPlayMusic>";
                            Match matchIsPlayMusic = Regex.Match(cleanData, isPlayMusicgGroup);
                            if (matchIsPlayMusic.Success)
                            {
                                CommonSetting.Instance.IsMusic = Convert.ToBoolean(matchIsPlayMusic.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### IsPlayMusic {0}", matchIsPlayMusic.Groups[1].Value));
                            }

                            string isPlaySoundsGroup = @"<IsPlaySounds>(.*?)</IsPlaySounds>";
                            Match matchIsPlaySounds = Regex.Match(cleanData, isPlaySoundsGroup);
                            if (matchIsPlaySounds.Success)
                            {
                                CommonSetting.Instance.IsSound = Convert.ToBoolean(matchIsPlaySounds.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### IsPlaySounds {0}", matchIsPlaySounds.Groups[1].Value));
                            }

                            string isWaSoundGroup = @"<IsWaSound>(.*?)</IsWaSound>";
                            Match matchIsWaSound = Regex.Match(cleanData, isWaSoundGroup);
                            if (matchIsWaSound.Success)
                            {
                                CommonSetting.Instance.IsWaSound = Convert.ToBoolean(matchIsWaSound.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### IsWaSound {0}", matchIsWaSound.Groups[1].Value));
                            }

                            // The IsPlayEffect value is stored into CommonSetting.IsParticle; the
                            // tag and field names differ, so keep the pair in step if either one
                            // is renamed.
                            string isPlayEffectGroup = @"<IsPlayEffect>(.*?)</IsPlayEffect>";
                            Match matchIsPlayEffect = Regex.Match(cleanData, isPlayEffectGroup);
                            if (matchIsPlayEffect.Success)
                            {
                                CommonSetting.Instance.IsParticle = Convert.ToBoolean(matchIsPlayEffect.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### IsPlayEffect {0}", matchIsPlayEffect.Groups[1].Value));
                            }

                            // historyCoins is stored into AchievementData.coinGetAll, a separate
                            // field from PlayerData.Coins set above.
                            string historyCoinsGroup = @"<historyCoins>(.*?)</historyCoins>";
                            Match matchhistoryCoins = Regex.Match(cleanData, historyCoinsGroup);
                            if (matchhistoryCoins.Success)
                            {
                                AchievementData.Instance.coinGetAll = Convert.ToInt32(matchhistoryCoins.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### historyCoins {0}", matchhistoryCoins.Groups[1].Value));
                            }

                            // The counter blocks that follow are independent, so their order does
                            // not matter. Each one overwrites its AchievementData field outright
                            // rather than adding to it.
                            string perfectTimesAllGroup = @"<perfectTimesAll>(.*?)</perfectTimesAll>";
                            Match matchperfectTimesAll = Regex.Match(cleanData, perfectTimesAllGroup);
                            if (matchperfectTimesAll.Success)
                            {
                                AchievementData.Instance.perfectTimesAll = Convert.ToInt32( matchperfectTimesAll.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### perfectTimesAll {0}", matchperfectTimesAll.Groups[1].Value));
                            }

                            string excellentTimesAllGroup = @"<excellentTimesAll>(.*?)</excellentTimesAll>";
                            Match matchexcellentTimesAll = Regex.Match(cleanData, excellentTimesAllGroup);
                            if (matchexcellentTimesAll.Success)
                            {
                                AchievementData.Instance.excellentTimesAll = Convert.ToInt32(matchexcellentTimesAll.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### excellentTimesAll {0}", matchexcellentTimesAll.Groups[1].Value));
                            }

                            string impossibleTimesAllGroup = @"<impossibleTimesAll>(.*?)</impossibleTimesAll>";
                            Match matchimpossibleTimesAll = Regex.Match(cleanData, impossibleTimesAllGroup);
                            if (matchimpossibleTimesAll.Success)
                            {
                                AchievementData.Instance.impossibleTimesAll = Convert.ToInt32(matchimpossibleTimesAll.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### impossibleTimesAll {0}", matchimpossibleTimesAll.Groups[1].Value));
                            }

                            string ohMyGodTimesAllGroup = @"<ohMyGodTimesAll>(.*?)</ohMyGodTimesAll>";
                            Match matchohMyGodTimesAll = Regex.Match(cleanData, ohMyGodTimesAllGroup);
                            if (matchohMyGodTimesAll.Success)
                            {
                                AchievementData.Instance.ohMyGodTimesAll = Convert.ToInt32(matchohMyGodTimesAll.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### ohMyGodTimesAll {0}", matchohMyGodTimesAll.Groups[1].Value));
                            }

                            string clearAllTimesAllGroup = @"<clearAllTimesAll>(.*?)</clearAllTimesAll>";
                            Match matchclearAllTimesAll = Regex.Match(cleanData, clearAllTimesAllGroup);
                            if (matchclearAllTimesAll.Success)
                            {
                                AchievementData.Instance.clearAllTimesAll = Convert.ToInt32(matchclearAllTimesAll.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### clearAllTimesAll {0}", matchclearAllTimesAll.Groups[1].Value));
                            }

                            string undoTimesAllGroup = @"<undoTimesAll>(.*?)</undoTimesAll>";
                            Match matchundoTimesAll = Regex.Match(cleanData, undoTimesAllGroup);
                            if (matchundoTimesAll.Success)
                            {
                                AchievementData.Instance.undoTimesAll = Convert.ToInt32(matchundoTimesAll.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### undoTimesAll {0}", matchundoTimesAll.Groups[1].Value));
                            }

                            // undoTimesSaveAll is a separate tag from undoTimesAll. The names
                            // share a prefix, but the > right after the name in each pattern keeps
                            // them apart.
                            string undoTimesSaveAllGroup = @"<undoTimesSaveAll>(.*?)</undoTimesSaveAll>";
                            Match matchundoTimesSaveAll = Regex.Match(cleanData, undoTimesSaveAllGroup);
                            if (matchundoTimesSaveAll.Success)
                            {
                                AchievementData.Instance.undoTimesSaveAll = Convert.ToInt32(matchundoTimesSaveAll.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### undoTimesSaveAll {0}", matchundoTimesSaveAll.Groups[1].Value));
                            }

                            string gameKeepTimeGroup = @"<gameKeepTime>(.*?)</gameKeepTime>";
                            Match matchgameKeepTime = Regex.Match(cleanData, gameKeepTimeGroup);
                            if (matchgameKeepTime.Success)
                            {
                                // Integer division by 1000 drops the remainder: a stored 125999
                                // becomes 125. The conversion to Int32 happens before the
                                // division, so a stored value above Int32.MaxValue throws instead
                                // of being scaled down.
                                AchievementData.Instance.gameTimeAll = Convert.ToInt32(matchgameKeepTime.Groups[1].Value) / 1000;
                                Debugger.Debug(string.Format(@"#### gameKeepTime {0}", matchgameKeepTime.Groups[1].Value));
                            }

                            string gameoverCountGroup = @"<gameoverCount>(.*?)</gameoverCount>";
                            Match matchgameoverCount = Regex.Match(cleanData, gameoverCountGroup);
                            if (matchgameoverCount.Success)
                            {
                                // The old gameoverCount tag is stored into gameOverAll.
                                AchievementData.Instance.gameOverAll = Convert.ToInt32(matchgameoverCount.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### gameoverCount {0}", matchgameoverCount.Groups[1].Value));
                            }

                            //achievement
                            string achi_pass_stage_1Group = @"<achi_pass_stage_1>(.*?)</achi_pass_stage_1>";
                            // Each achievement pattern has > right after the number, so
                            // <achi_pass_stage_1> cannot match inside <achi_pass_stage_10>. The
                            // same holds for achi_undo_1 against achi_undo_100 and for
                            // achi_clear_all_1 against achi_clear_all_1000.
                            Match matchachi_pass_stage_1 = Regex.Match(cleanData, achi_pass_stage_1Group);
                            if (matchachi_pass_stage_1.Success)
                            {
                                AchievementData.Instance.achi_pass_stage_1 = Convert.ToBoolean(matchachi_pass_stage_1.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### achi_pass_stage_1 {0}", matchachi_pass_stage_1.Groups[1].Value));
                            }

                            string achi_pass_stage_10Group = @"<achi_pass_stage_10>(.*?)</achi_pass_stage_10>";
                            Match matchachi_pass_stage_10 = Regex.Match(cleanData, achi_pass_stage_10Group);
                            if (matchachi_pass_stage_10.Success)
                            {
                                AchievementData.Instance.achi_pass_stage_10 = Convert.ToBoolean(matchachi_pass_stage_10.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### achi_pass_stage_10 {0}", matchachi_pass_stage_10.Groups[1].Value));
                            }

                            string achi_pass_stage_30Group = @"<achi_pass_stage_30>(.*?)</achi_pass_stage_30>";
                            Match matchachi_pass_stage_30 = Regex.Match(cleanData, achi_pass_stage_30Group);
                            if (matchachi_pass_stage_30.Success)
                            {
                                AchievementData.Instance.achi_pass_stage_30 = Convert.ToBoolean(matchachi_pass_stage_30.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### achi_pass_stage_30 {0}", matchachi_pass_stage_30.Groups[1].Value));
                            }

                            string achi_pass_stage_50Group = @"<achi_pass_stage_50>(.*?)</achi_pass_stage_50>";
                            Match matchachi_pass_stage_50 = Regex.Match(cleanData, achi_pass_stage_50Group);
                            if (matchachi_pass_stage_50.Success)
                            {
                                AchievementData.Instance.achi_pass_stage_50 = Convert.ToBoolean(matchachi_pass_stage_50.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### achi_pass_stage_50 {0}", matchachi_pass_stage_50.Groups[1].Value));
                            }

                            string achi_pass_stage_60Group = @"<achi_pass_stage_60>(.*?)</achi_pass_stage_60>";
                            Match matchachi_pass_stage_60 = Regex.Match(cleanData, achi_pass_stage_60Group);
                            if (matchachi_pass_stage_60.Success)
                            {
                                AchievementData.Instance.achi_pass_stage_60 = Convert.ToBoolean(matchachi_pass_stage_60.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### achi_pass_stage_60 {0}", matchachi_pass_stage_60.Groups[1].Value));
                            }

                            string achi_pass_stage_80Group = @"<achi_pass_stage_80>(.*?)</achi_pass_stage_80>";
                            Match matchachi_pass_stage_80 = Regex.Match(cleanData, achi_pass_stage_80Group);
                            if (matchachi_pass_stage_80.Success)
                            {
                                AchievementData.Instance.achi_pass_stage_80 = Convert.ToBoolean(matchachi_pass_stage_80.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### achi_pass_stage_80 {0}", matchachi_pass_stage_80.Groups[1].Value));
                            }

                            string achi_pass_stage_100Group = @"<achi_pass_stage_100>(.*?)</achi_pass_stage_100>";
                            Match matchachi_pass_stage_100 = Regex.Match(cleanData, achi_pass_stage_100Group);
                            if (matchachi_pass_stage_100.Success)
                            {
                                AchievementData.Instance.achi_pass_stage_100 = Convert.ToBoolean(matchachi_pass_stage_100.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### achi_pass_stage_100 {0}", matchachi_pass_stage_100.Groups[1].Value));
                            }

                            // These flags only record whether an achievement was reached. The
                            // counters behind them were restored separately above, and nothing
                            // checks that the two agree.
                            string achi_excellent_500Group = @"<achi_excellent_500>(.*?)</achi_excellent_500>";
                            Match matchachi_excellent_500 = Regex.Match(cleanData, achi_excellent_500Group);
                            if (matchachi_excellent_500.Success)
                            {
                                AchievementData.Instance.achi_excellent_500 = Convert.ToBoolean(matchachi_excellent_500.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### achi_excellent_500 {0}", matchachi_excellent_500.Groups[1].Value));
                            }

                            string achi_perfect_100Group = @"<achi_perfect_100>(.*?)</achi_perfect_100>";
                            Match matchachi_perfect_100 = Regex.Match(cleanData, achi_perfect_100Group);
                            if (matchachi_perfect_100.Success)
                            {
                                AchievementData.Instance.achi_perfect_100 = Convert.ToBoolean(matchachi_perfect_100.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### achi_perfect_100 {0}", matchachi_perfect_100.Groups[1].Value));
                            }

                            string achi_impossible_50Group = @"<achi_impossible_50>(.*?)</achi_impossible_50>";
                            Match matchachi_impossible_50 = Regex.Match(cleanData, achi_impossible_50Group);
                            if (matchachi_impossible_50.Success)
                            {
                                AchievementData.Instance.achi_impossible_50 = Convert.ToBoolean(matchachi_impossible_50.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### achi_impossible_50 {0}", matchachi_impossible_50.Groups[1].Value));
                            }

                            string achi_ohmygod_10Group = @"<achi_ohmygod_10>(.*?)</achi_ohmygod_10>";
                            Match matchachi_ohmygod_10 = Regex.Match(cleanData, achi_ohmygod_10Group);
                            if (matchachi_ohmygod_10.Success)
                            {
                                AchievementData.Instance.achi_ohmygod_10 = Convert.ToBoolean(matchachi_ohmygod_10.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### achi_ohmygod_10 {0}", matchachi_ohmygod_10.Groups[1].Value));
                            }

                            string achi_ohmygod_200Group = @"<achi_ohmygod_200>(.*?)</achi_ohmygod_200>";
                            Match matchachi_ohmygod_200 = Regex.Match(cleanData, achi_ohmygod_200Group);
                            if (matchachi_ohmygod_200.Success)
                            {
                                AchievementData.Instance.achi_ohmygod_200 = Convert.ToBoolean(matchachi_ohmygod_200.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### achi_ohmygod_200 {0}", matchachi_ohmygod_200.Groups[1].Value));
                            }

                            string achi_clear_all_1Group = @"<achi_clear_all_1>(.*?)</achi_clear_all_1>";
                            Match matchachi_clear_all_1 = Regex.Match(cleanData, achi_clear_all_1Group);
                            if (matchachi_clear_all_1.Success)
                            {
                                AchievementData.Instance.achi_clear_all_1 = Convert.ToBoolean(matchachi_clear_all_1.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### achi_clear_all_1 {0}", matchachi_clear_all_1.Groups[1].Value));
                            }

                            string achi_clear_all_500Group = @"<achi_clear_all_500>(.*?)</achi_clear_all_500>";
                            Match matchachi_clear_all_500 = Regex.Match(cleanData, achi_clear_all_500Group);
                            if (matchachi_clear_all_500.Success)
                            {
                                AchievementData.Instance.achi_clear_all_500 = Convert.ToBoolean(matchachi_clear_all_500.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### achi_clear_all_500 {0}", matchachi_clear_all_500.Groups[1].Value));
                            }

                            string achi_clear_all_1000Group = @"<achi_clear_all_1000>(.*?)</achi_clear_all_1000>";
                            Match matchachi_clear_all_1000 = Regex.Match(cleanData, achi_clear_all_1000Group);
                            if (matchachi_clear_all_1000.Success)
                            {
                                AchievementData.Instance.achi_clear_all_1000 = Convert.ToBoolean(matchachi_clear_all_1000.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### achi_clear_all_1000 {0}", matchachi_clear_all_1000.Groups[1].Value));
                            }

                            string achi_undo_1Group = @"<achi_undo_1>(.*?)</achi_undo_1>";
                            Match matchachi_undo_1 = Regex.Match(cleanData, achi_undo_1Group);
                            if (matchachi_undo_1.Success)
                            {
                                AchievementData.Instance.achi_undo_1 = Convert.ToBoolean(matchachi_undo_1.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### achi_undo_1 {0}", matchachi_undo_1.Groups[1].Value));
                            }

                            string achi_undo_100Group = @"<achi_undo_100>(.*?)</achi_undo_100>";
                            Match matchachi_undo_100 = Regex.Match(cleanData, achi_undo_100Group);
                            if (matchachi_undo_100.Success)
                            {
                                AchievementData.Instance.achi_undo_100 = Convert.ToBoolean(matchachi_undo_100.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### achi_undo_100 {0}", matchachi_undo_100.Groups[1].Value));
                            }

                            string achi_cost_1Group = @"<achi_cost_1>(.*?)</achi_cost_1>";
                            Match matchachi_cost_1 = Regex.Match(cleanData, achi_cost_1Group);
                            if (matchachi_cost_1.Success)
                            {
                                AchievementData.Instance.achi_cost_1 = Convert.ToBoolean(matchachi_cost_1.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### achi_cost_1 {0}", matchachi_cost_1.Groups[1].Value));
                            }

                            string achi_saveme_1Group = @"<achi_saveme_1>(.*?)</achi_saveme_1>";
                            Match matchachi_saveme_1 = Regex.Match(cleanData, achi_saveme_1Group);
                            if (matchachi_saveme_1.Success)
                            {
                                AchievementData.Instance.achi_saveme_1 = Convert.ToBoolean(matchachi_saveme_1.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### achi_saveme_1 {0}", matchachi_saveme_1.Groups[1].Value));
                            }

                            string achi_saveme_100Group = @"<achi_saveme_100>(.*?)</achi_saveme_100>";
                            Match matchachi_saveme_100 = Regex.Match(cleanData, achi_saveme_100Group);
                            if (matchachi_saveme_100.Success)
                            {
                                AchievementData.Instance.achi_saveme_100 = Convert.ToBoolean(matchachi_saveme_100.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### achi_saveme_100 {0}", matchachi_saveme_100.Groups[1].Value));
                            }

                            string achi_left_1Group = @"<achi_left_1>(.*?)</achi_left_1>";
                            Match matchachi_left_1 = Regex.Match(cleanData, achi_left_1Group);
                            if (matchachi_left_1.Success)
                            {
                                AchievementData.Instance.achi_left_1 = Convert.ToBoolean(matchachi_left_1.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### achi_left_1 {0}", matchachi_left_1.Groups[1].Value));
                            }

                            string achi_pass_in_one_minuteGroup = @"<achi_pass_in_one_minute>(.*?)</achi_pass_in_one_minute>";
                            Match matchachi_pass_in_one_minute = Regex.Match(cleanData, achi_pass_in_one_minuteGroup);
                            if (matchachi_pass_in_one_minute.Success)
                            {
                                AchievementData.Instance.achi_pass_in_one_minute = Convert.ToBoolean(matchachi_pass_in_one_minute.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### achi_pass_in_one_minute {0}", matchachi_pass_in_one_minute.Groups[1].Value));
                            }

                            string achi_pass_in_half_minuteGroup = @"<achi_pass_in_half_minute>(.*?)</achi_pass_in_half_minute>";
                            Match matchachi_pass_in_half_minute = Regex.Match(cleanData, achi_pass_in_half_minuteGroup);
                            if (matchachi_pass_in_half_minute.Success)
                            {
                                AchievementData.Instance.achi_pass_in_half_minute = Convert.ToBoolean(matchachi_pass_in_half_minute.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### achi_pass_in_half_minute {0}", matchachi_pass_in_half_minute.Groups[1].Value));
                            }

                            string achi_have_10000_coinGroup = @"<achi_have_10000_coin>(.*?)</achi_have_10000_coin>";
                            Match matchachi_have_10000_coin = Regex.Match(cleanData, achi_have_10000_coinGroup);
                            if (matchachi_have_10000_coin.Success)
                            {
                                AchievementData.Instance.achi_have_10000_coin = Convert.ToBoolean(matchachi_have_10000_coin.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### achi_have_10000_coin {0}", matchachi_have_10000_coin.Groups[1].Value));
                            }

                            string achi_complete_100Group = @"<achi_complete_100>(.*?)</achi_complete_100>";
                            Match matchachi_complete_100 = Regex.Match(cleanData, achi_complete_100Group);
                            if (matchachi_complete_100.Success)
                            {
                                AchievementData.Instance.achi_complete_100 = Convert.ToBoolean(matchachi_complete_100.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### achi_complete_100 {0}", matchachi_complete_100.Groups[1].Value));
                            }

                            // Numbers in names such as achi_cost_time_36000 are only part of the
                            // tag text; the code never reads or compares them.
                            string achi_cost_time_36000Group = @"<achi_cost_time_36000>(.*?)</achi_cost_time_36000>";
                            Match matchachi_cost_time_36000 = Regex.Match(cleanData, achi_cost_time_36000Group);
                            if (matchachi_cost_time_36000.Success)
                            {
                                AchievementData.Instance.achi_cost_time_36000 = Convert.ToBoolean(matchachi_cost_time_36000.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### achi_cost_time_36000 {0}", matchachi_cost_time_36000.Groups[1].Value));
                            }

                            string achi_cost_time_180000Group = @"<achi_cost_time_180000>(.*?)</achi_cost_time_180000>";
                            Match matchachi_cost_time_180000 = Regex.Match(cleanData, achi_cost_time_180000Group);
                            if (matchachi_cost_time_180000.Success)
                            {
                                AchievementData.Instance.achi_cost_time_180000 = Convert.ToBoolean(matchachi_cost_time_180000.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### achi_cost_time_180000 {0}", matchachi_cost_time_180000.Groups[1].Value));
                            }

                            string achi_level_top_10Group = @"<achi_level_top_10>(.*?)</achi_level_top_10>";
                            Match matchachi_level_top_10 = Regex.Match(cleanData, achi_level_top_10Group);
                            if (matchachi_level_top_10.Success)
                            {
                                AchievementData.Instance.achi_level_top_10 = Convert.ToBoolean(matchachi_level_top_10.Groups[1].Value);
                                Debugger.Debug(string.Format(@"#### achi_level_top_10 {0}", matchachi_level_top_10.Groups[1].Value));
                            }

                            // Unlike the scalar fields, this tag wraps a list of boolean child
                            // elements, so it is parsed as XML instead of being converted
                            // directly.
                            string achi_achievement_getGroup = @"<achi_achievement_get>(.*?)</achi_achievement_get>";
                            Match matchachi_achievement_get = Regex.Match(cleanData, achi_achievement_getGroup);
                            if (matchachi_achievement_get.Success)
                            {
                                Debugger.Debug(string.Format(@"#### achi_achievement_get {0}", matchachi_achievement_get.Groups[1].Value));
                                
                                XmlDocument doc = new XmlDocument();
                                // A null resolver stops XmlDocument from fetching external DTDs or
                                // entities while it loads the fragment.
                                doc.XmlResolver = null;
                                // The capture leaves out the outer tags, so they are added back to
                                // give LoadXml a single root element. ReadFileData has already
                                // removed the d2p1: prefix from the child names. Malformed content
                                // makes LoadXml throw XmlException, which ends processing of this
                                // file.
                                doc.LoadXml("<achi_achievement_get>"+ matchachi_achievement_get.Groups[1].Value + "</achi_achievement_get>");
                                // Selects only the direct boolean children of the root, in
                                // document order, so the nth node maps to index n of the array.
                                XmlNodeList root = doc.SelectNodes("/achi_achievement_get/boolean");
                                for (int achiValue = 0; achiValue < root.Count; achiValue++)
                                {
                                    XmlNode xn = root[achiValue];
                                    // Writes into the existing achi_achievement_get array by
                                    // position. More nodes than the array holds raises
                                    // IndexOutOfRangeException, which the catch below handles;
                                    // fewer nodes leave the remaining slots unchanged, and an
                                    // empty list sets nothing.
                                    AchievementData.Instance.achi_achievement_get[achiValue] = Convert.ToBoolean(xn.InnerText);
                                    Debugger.Debug(string.Format(@"#### achi_achievement_get {0}", AchievementData.Instance.achi_achievement_get[achiValue]));
                                }                               
                            }
                        }

                        else
                        {
                            // Files that passed the wildcard but not the variableBank regex are
                            // only logged, numbered from 1 in scan order.
                            Debugger.Debug(string.Format(@"####{0} {1}", i + 1, filInfo[i].Name));
                        }
                    }
                    catch (Exception ex)
                    {
                        // Catches every exception for this one file so the loop continues;
                        // assignments made before the failure are not rolled back.
                        Debugger.Debug(string.Format(@"#### Retrieve old data from {0} failed by {1}", filInfo[i].Name, ex.Message));
                    }
                }             
            }

            else
            {
                Debugger.Debug("#### Path not exists");
            }

            Debugger.Debug("#######################################################");
            // Called whether or not the folder existed or any file parsed, so the current
            // in-memory values are saved either way; the empty string is passed through as given.
            GameRoot.Instance.DataSave(string.Empty);
        }

        /// <summary>
        /// Returns the decrypted text prepared for the regex lookups: namespace attributes removed,
        /// the d2p1: prefix dropped from element names, and every space character deleted. Spaces
        /// inside values go too, so a two-word value comes back joined. Tabs and newlines are left
        /// in place.
        /// </summary>
        static string ReadFileData(string fileName)
        {
            string input = File.ReadAllText(fileName);
            // Decryption has to come first, because the namespace and space filters only apply to
            // the plain XML text.
            input = Decrypt(input);
            input = Regex.Replace(input,FilterPattern, string.Empty);
            // Turns <d2p1:boolean> and </d2p1:boolean> into <boolean> and </boolean>, which the
            // XPath in RetrieveDataFromOldVersion relies on.
            input = Regex.Replace(input, @"d2p1:", string.Empty);
            // Runs after the attribute filter so the gap left by a removed attribute, as in <coins
            // >, closes up to <coins>.
            input = Regex.Replace(input, @" ", string.Empty);
            return input;
        }

        /// <summary>
        /// Reverses the save encryption. The file text is decoded from Base64 to bytes, decrypted
        /// with AES using the UTF-8 bytes of Key as both key and IV, and read back as UTF-8 text.
        /// AesManaged defaults to CBC mode with PKCS7 padding, and these defaults must match how
        /// the data was written.
        /// </summary>
        static string Decrypt(string input)
        {
            Debugger.Debug(@"#### EncryptedData=>" + input);
            var keyBytes = Encoding.UTF8.GetBytes(Key);
            using (var rm = new AesManaged())
            {
                // Passing keyBytes twice uses the same 16 bytes as key and IV; a key whose byte
                // length is not 16, 24 or 32 would make this call throw.
                var decryptor = rm.CreateDecryptor(keyBytes, keyBytes);
                // FromBase64String ignores whitespace but throws FormatException on any other
                // character outside the Base64 alphabet or on a bad length.
                var inputBytes = Convert.FromBase64String(input);
                // Decrypts the whole buffer in one call and strips the padding; a wrong key or
                // damaged data usually shows up here as a CryptographicException about padding.
                var outputBytes = decryptor.TransformFinalBlock(inputBytes, 0, inputBytes.Length);
                var output = Encoding.UTF8.GetString(outputBytes);
                Debugger.Debug(@"#### DecryptedData=>" + output);
                return output;
            }
        }
    }
}
