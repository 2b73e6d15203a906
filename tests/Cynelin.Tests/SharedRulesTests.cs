// Tests of rules in the shared code that the checking and sign-in jobs rest on.
using System;
using System.Collections.Generic;
using System.Linq;
using Cynelin.Mobile.Business.Helpers;
using Cynelin.Mobile.Services;
using Cynelin.Mobile.Services.ResultPreparation;
using Cynelin.Shared.Domain;
using Cynelin.Shared.Domain.DTO;
using Cynelin.Shared.Domain.Exceptions;
using Xunit;

namespace Cynelin.Tests
{
    public class SharedRulesTests
    {
        [Fact]
        public void PageParser_ReadsRangesAndSkipsReversedRangesAndJunk()
        {
            // "3-5" expands to every page from 3 to 5 inclusive.
            Assert.Equal(new[] { 1, 3, 4, 5 }, PageParser.GetPageNumbers(false, "1,3-5").ToArray());
            // The reversed range "5-3", the "x" and the bare "-" are all dropped, leaving only 2.
            Assert.Equal(new[] { 2 }, PageParser.GetPageNumbers(false, "5-3,x,2,-").ToArray());
            // With the first argument true, the result is empty whatever the text says.
            Assert.Empty(PageParser.GetPageNumbers(true, "1-9"));
            // Runs of three or more pages collapse to a range such as 1-3, while the two-page run
            // 7,8 stays listed.
            Assert.Equal("1-3,5,7,8", PageParser.GetPagesString(new[] { 1, 2, 3, 5, 7, 8 }));
        }

        [Fact]
        public void PasswordAdvisor_ScoresByLengthAndCharacterMix()
        {
            // All four character kinds in "Ab1!" still score Weak, so length decides first. Eight
            // lowercase letters are Weak, digits lift the score to Medium, and Abcdef12!, the
            // password Register uses, reaches Strong.
            Assert.Equal(PasswordScore.Blank, PasswordAdvisor.CheckStrength(""));
            Assert.Equal(PasswordScore.Weak, PasswordAdvisor.CheckStrength("Ab1!"));
            Assert.Equal(PasswordScore.Weak, PasswordAdvisor.CheckStrength("abcdefgh"));
            Assert.Equal(PasswordScore.Medium, PasswordAdvisor.CheckStrength("abcdef12"));
            Assert.Equal(PasswordScore.Strong, PasswordAdvisor.CheckStrength("Abcdef12!"));
        }

        [Fact]
        public void ExtensionParser_MapsExtensionsToFormats()
        {
            // The extension match ignores case. A name with no extension falls back to Txt, and an
            // unknown extension throws instead of falling back.
            Assert.Equal(DocumentFormat.pdf, ExtensionParser.GetFormatFromExtension("Report.PDF"));
            Assert.Equal(DocumentFormat.Txt, ExtensionParser.GetFormatFromExtension("notes"));
            Assert.Equal("application/vnd.openxmlformats-officedocument.wordprocessingml.document",
                ExtensionParser.GetMimeTypeFromFormat(DocumentFormat.Docx));
            Assert.Throws<UnsupportedFileFormatException>(() => ExtensionParser.GetFormatFromExtension("song.mp3"));
        }

        [Fact]
        public void ResultsTable_HasOneRowPerSourceWithItsPassagesJoined()
        {
            var a = new PlagiarismResultUrlInfoDTO { Url = "http://a", Percentage = 40 };
            var b = new PlagiarismResultUrlInfoDTO { Url = "http://b", Percentage = 10 };
            var result = new PlagiarismResultDTO
            {
                UrlInfos = new List<PlagiarismResultUrlInfoDTO> { a, b },
                Items = new List<PlagiarismResultItemDTO>
                {
                    new PlagiarismResultItemDTO { OriginalText = "one", UrlInfos = new List<PlagiarismResultUrlInfoDTO> { a } },
                    new PlagiarismResultItemDTO { OriginalText = "two", IsUnique = true, UrlInfos = new List<PlagiarismResultUrlInfoDTO>() },
                    new PlagiarismResultItemDTO { OriginalText = "three", UrlInfos = new List<PlagiarismResultUrlInfoDTO> { a, b } },
                }
            };

            // Source a appears in items one and three, so its row joins their texts with " ... ".
            // Source b appears only in three. Item two is unique with no sources, so it adds no
            // row.
            var rows = ResultsTableInterpreneur.GetResultTableItems(result);

            Assert.Equal(2, rows.Count);
            Assert.Equal("one ... three", rows[0].Query.ToString());
            // The row's percentage comes from the source's Percentage (40 for a), not from the
            // number of items it matched.
            Assert.Equal(40, rows[0].Percents);
            Assert.Equal("three", rows[1].Query.ToString());
        }
    }
}
