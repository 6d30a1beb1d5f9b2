/*
 * Checks the shared data rules: how a BsonValue converts between kinds, that documents written by
 * BsonWriter decode through BsonReader with the same kinds, how LocalizationManager picks a text
 * by language, and which level file LevelLoadingStaticData hands out. Each test builds its data in
 * memory. Only the last test touches static state, and it sets that state back to null before it
 * returns.
 */
using System;
using System.IO;
using Shared;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DataRulesTests : EngineTest
    {
        [Fact]
        public void BsonValueConvertsBetweenNumberKindsAndRefusesOthers()
        {
            BsonValue i = 7;
            Assert.Equal(7.0, i.doubleValue);
            Assert.Equal("7", i.stringValue);
            Assert.Equal(7f, i.floatValue);
            // A double read as int32 loses its fraction, so 3.9 gives 3, not 4.
            Assert.Equal(3, new BsonValue(3.9).int32Value);
            Assert.True(double.IsNaN(new BsonValue().doubleValue));
            // Trailing zero characters are dropped from a string's value, so "ab\0\0" reads as
            // "ab".
            Assert.Equal("ab", new BsonValue("ab\0\0").stringValue);
            Assert.Equal(new Vector2(1, 2), new BsonValue(new Vector3(1, 2, 3)).vector2Value);
            // Conversions outside the number kinds throw: text to int32, a boolean to text, and a
            // number to boolean.
            Assert.Throws<Exception>(() => new BsonValue("x").int32Value);
            Assert.Throws<Exception>(() => new BsonValue(true).stringValue);
            Assert.Throws<Exception>(() => new BsonValue(1).boolValue);
            Assert.Equal(1.5, (double)new BsonValue(1.5f));
        }

        [Fact]
        public void BsonDocumentsReadBackInOrderWithTheirKinds()
        {
            var doc = new BsonObject();
            doc.Add("i", 5);
            doc.Add("l", 5L);
            doc.Add("f", 1.5f);
            doc.Add("d", 2.5);
            doc.Add("s", "text");
            doc.Add("id", new BsonValue("cell", true));
            doc.Add("b", true);
            doc.Add("t", new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc));
            doc.Add("v", new Vector3(1, 2, 3));
            doc.Add("bin", new byte[] { 1, 2 });
            doc.Add("none", new BsonValue());
            var array = new BsonArray();
            array.Add(new BsonObject());
            doc.Add("a", array);
            var stream = new MemoryStream();
            var writer = new BsonWriter(stream);
            writer.EncodeDocument(doc);
            // Two documents share one stream. The second, empty one must still decode with a count
            // of 0, which shows the reader stops exactly at the end of the first.
            writer.EncodeDocument(new BsonObject());

            stream.Position = 0;
            var reader = new BsonReader(stream);
            var read = reader.DecodeDocument();
            foreach (var key in doc.keys)
            {
                // Every key written is found again with the same value kind, the null value and
                // the nested array included.
                Assert.Equal(doc[key].valueType, read[key].valueType);
            }
            Assert.Equal(5L, read["l"].int64Value);
            Assert.Equal("cell", read["id"].stringValue);
            Assert.Equal(new Vector3(1, 2, 3), read["v"].vector3Value);
            // DateTime equality compares ticks only, so this matches whatever Kind the decoded
            // value carries.
            Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5), read["t"].dateTimeValue);
            Assert.IsType<BsonObject>(read["a"][0]);
            Assert.Equal(0, reader.DecodeDocument().count);
        }

        [Fact]
        public void LocalizationMapsTheLanguageAndFallsBackToEnglishThenToTheKey()
        {
            var data = new LocalizationData
            {
                keys = new[]
                {
                    new LocalizationTextKey { key = "Play", items = new[] { new LocalizationTextItem { lang = "en", text = "Play" }, new LocalizationTextItem { lang = "pl", text = "Graj" }, new LocalizationTextItem { lang = "nl", text = "Speel" } } },
                    new LocalizationTextKey { key = "Empty", items = new LocalizationTextItem[0] }
                }
            };
            var localization = new LocalizationManager(data);
            // Polish and Dutch map to their own codes. Russian has no item, so it falls back to
            // the English text.
            Assert.Equal("Graj", localization.GetText("Play", SystemLanguage.Polish));
            Assert.Equal("Play", localization.GetText("Play", SystemLanguage.Russian));
            Assert.Equal("Speel", localization.GetText("Play", SystemLanguage.Dutch));
            // A key without items and a key missing from the data both give back the key itself.
            Assert.Equal("Empty", localization.GetText("Empty", SystemLanguage.English));
            Assert.Equal("Missing", localization.GetText("Missing"));
            // With the system language set to Polish, a leading colon marks text to translate;
            // text without the colon comes back unchanged.
            Host.SetSystemLanguage(SystemLanguage.Polish);
            Assert.Equal("Graj", localization.GetTextIfPrefixed(":Play"));
            Assert.Equal("Play", localization.GetTextIfPrefixed("Play"));
        }

        [Fact]
        public void ChosenLevelTakesPriorityOverTheLevelFile()
        {
            LevelLoadingStaticData.loadLevel = null;
            LevelLoadingStaticData.loadLevelFile = "002";
            Assert.Equal("002", LevelLoadingStaticData.GetLoadLevelFile());
            // A chosen level wins even while loadLevelFile still holds another file.
            LevelLoadingStaticData.loadLevel = new ProgressPathLevel { levelFile = "005" };
            Assert.Equal("005", LevelLoadingStaticData.GetLoadLevelFile());
            LevelLoadingStaticData.loadLevel = null;
        }
    }
}
