/*
 * Tests that XSD simple types parse signed bytes and doubles regardless of the thread culture, and
 * that small SimpleType<T> subclasses enforce pattern, length and range facets, which their
 * constructors set before calling Validate.
 */
using System.Globalization;
using System.Threading;
using Xtee.Core.Schema;
using Xtee.Core.Types;
using Xunit;

namespace Xtee.Tests
{
    public class SimpleTypeTests
    {
        [Fact]
        public void XsdByteIsSignedAndXsdDoubleIgnoresTheCurrentCulture()
        {
            Assert.Equal((sbyte) -128, new XsdByte("-128").Value);
            var saved = Thread.CurrentThread.CurrentCulture;
            // Estonian culture writes decimals with a comma, so "12.5" would misparse if culture
            // leaked in.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("et-EE");
            try
            {
                Assert.Equal(12.5, new XsdDouble("12.5").Value);
                Assert.Equal("12.5", new XsdDouble(12.5).ToString());
            }
            finally
            {
                // Restoring the culture keeps later tests on this thread unaffected.
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }

        class Code : SimpleType<string>
        {
            public Code(string value) : base(value)
            {
                // As a schema writes it: the pattern matches the whole value.
                Pattern = "[A-Z]{2}[0-9]+";
                PikkusVaiksemVordneKui = 5;
                Validate();
            }
        }

        class Amount : SimpleType<int>
        {
            public Amount(int value) : base(value)
            {
                // Range is 1 to 99: the lower bound is inclusive and the upper exclusive, as
                // Amount(1) passing and Amount(100) failing show.
                SuuremVordneKui = 1;
                VaiksemKui = 100;
                Validate();
            }
        }

        [Fact]
        public void RestrictedTypesCheckTheirFacets()
        {
            Assert.Equal("EE12", new Code("EE12").Value);
            Assert.Throws<XteeSimpleTypePatternMismatchException>(() => new Code("ee12"));
            // Fails although "EE12" occurs inside it, since the whole value must match.
            Assert.Throws<XteeSimpleTypePatternMismatchException>(() => new Code("xEE12"));
            // Matches the pattern but has six characters against a limit of 5, so the general
            // validation exception is expected.
            Assert.Throws<XteeSimpleTypeValidationException>(() => new Code("EE1234"));
            Assert.Equal(1, new Amount(1).Value);
            Assert.Throws<XteeSimpleTypeValidationException>(() => new Amount(0));
            Assert.Throws<XteeSimpleTypeValidationException>(() => new Amount(100));
        }
    }
}
