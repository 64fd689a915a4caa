/*
 * Tests the parsing of code text. CodeParse.getCodeInfo splits name:value; pairs, upper-cases the
 * names and undoes % escapes. RegularCheck.Check matches a text against a CheckRule's allowed
 * starts, end mark and divider, with one pattern per field. It reports the head found and puts the
 * fields in SubString.
 */
using System.Collections;
using Xunit;

namespace obdato.Tests
{
    public class CodeParseTests
    {
        [Fact]
        public void TitlesAreUpperCasedAndEscapesUndone()
        {
            ArrayList titles, contents;
            // %; keeps a semicolon inside a value, %% gives one %, and the \%n here comes back as
            // CR LF.
            CodeParse.getCodeInfo("n:Li%;Lei;adr:a%%b\\%nc;", out titles, out contents);
            Assert.Equal(new object[] { "N", "ADR" }, titles.ToArray());
            Assert.Equal(new object[] { "Li;Lei", "a%b\r\nc" }, contents.ToArray());
        }
    }

    public class RegularCheckTests
    {
        private static CheckRule Rule()
        {
            CheckRule rule = new CheckRule();
            rule.StartString.Add("AB");
            rule.StartString.Add("CD");
            // Texts must start with AB or CD and end with #. Fields split on * must be digits,
            // then lowercase letters or *, so exactly two fields pass.
            rule.HeadString = "CD";
            rule.EndString = "#";
            rule.DivideString = "*";
            rule.AddRule("^[0-9]+$");
            rule.AddRule("^[a-z*]+$");
            return rule;
        }

        [Fact]
        public void HeadTailAndEscapedDivideString()
        {
            RegularCheck check = new RegularCheck();
            string head;
            // The head CD is taken off and reported, and %* escapes the divider, so ab%*cd stays
            // one field and comes back as ab*cd.
            Assert.True(check.Check("CD123*ab%*cd#", Rule(), out head));
            Assert.Equal("CD", head);
            Assert.Equal(new[] { "123", "ab*cd" }, check.SubString);
        }

        [Fact]
        public void RefusesWrongHeadTailValueOrCount()
        {
            RegularCheck check = new RegularCheck();
            string head;
            // In turn: start XY, no # at the end, an x in the digit field, and three fields for
            // two rules are each refused.
            Assert.False(check.Check("XY123*ab#", Rule(), out head));
            Assert.False(check.Check("CD123*ab", Rule(), out head));
            Assert.False(check.Check("CD12x*ab#", Rule(), out head));
            Assert.False(check.Check("CD123*ab*cd#", Rule(), out head));
        }

        [Fact]
        public void NoDivideStringKeepsOneFieldAndATrailingEscapeStays()
        {
            CheckRule rule = new CheckRule();
            rule.AddRule("^[0-9 ]+$");
            RegularCheck check = new RegularCheck();
            string head;
            // With no starts, end mark or divider set, the whole text is one field checked by the
            // single rule.
            Assert.True(check.Check("12 34", rule, out head));
            Assert.Equal(new[] { "12 34" }, check.SubString);

            // A % just before the end mark escapes nothing and stays in the field, so ab% fails
            // the letters rule.
            Assert.False(check.Check("CD123*ab%#", Rule(), out head));
        }
    }
}
