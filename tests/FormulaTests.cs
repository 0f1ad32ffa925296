/*
 * Checks both SqlHelper.GetFormula overloads, one over XmlElement and one over the MSXML2 element
 * wrapper. Each substitutes |name| placeholders with the row's attribute values and evaluates the
 * arithmetic, returning a string that the tests parse.
 */
using System;
using System.Xml;
using UFIDA.U8.Portal.GuaZhangQueR;
using Xunit;

namespace GuaZhangQueR.Tests
{
    public class FormulaTests
    {
        static XmlElement Row(string attributes)
        {
            var doc = new XmlDocument();
            doc.LoadXml("<z:row xmlns:z='#RowsetSchema' " + attributes + "/>");
            return doc.DocumentElement;
        }

        [Fact]
        public void BothOverloadsComputeTheFormula()
        {
            XmlElement row = Row("iQuantity='3' iUnitPrice=' 2.5 '");
            Assert.Equal(7.5, double.Parse(SqlHelper.GetFormula(new MSXML2.DOMElement(row), "|iQuantity|*|iUnitPrice|")));
            Assert.Equal(7.5, double.Parse(SqlHelper.GetFormula(Row("iQuantity='3' iUnitPrice='2.5'"), "|iQuantity|*|iUnitPrice|")));
        }

        [Fact]
        public void AbsentOrBlankCountsAsZeroAndResultIsRounded()
        {
            Assert.Equal(1, double.Parse(SqlHelper.GetFormula(Row("b=' '"), "|a|+|b|+1")));
            // One divided by three comes back as 0.333333, so the result is rounded to six
            // decimals.
            Assert.Equal(0.333333, double.Parse(SqlHelper.GetFormula(Row("a='1'"), "|a|/3")));
            Assert.Equal(0, double.Parse(SqlHelper.GetFormula(new MSXML2.DOMElement(Row("b=''")), "|b|")));
            // An absent attribute counts as zero through the XmlElement overload. Through the
            // MSXML2 overload it is expected to throw a NullReferenceException, since getAttribute
            // gives null there.
            Assert.Throws<NullReferenceException>(() => SqlHelper.GetFormula(new MSXML2.DOMElement(Row("")), "|a|"));
        }
    }
}
