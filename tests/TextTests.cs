/*
 * Checks App.Rep token filling, GetLang and the conf bind table parsing, and Calc's damage, cost
 * and debt formulas against hand-computed values.
 */
using System;
using System.Globalization;
using System.Reflection;
using VelriNex;
using Xunit;

/// <summary>App.Rep tokens, the language and bind tables, and Calc's formulas.</summary>
public class TextTests
{
	[Fact]
	public void RepFillsTokensSavedUserEntriesAndPositionalValues()
	{
		using (var s = new Scene())
		{
			App.Init();
			User.SetData("gold", 123456789);
			User.Init();
			User.chip = 7;
			App.score = 42;
			// Trace: %gold% 123456789 gives 1億2345万6789, %0% 100000005 drops its empty 万 group to
			// 1億5, and %1% 2.7 truncates to 2. The unknown %x% is left as is.
			Assert.Equal("a" + Environment.NewLine + "b,7 42 1億2345万6789 1億5 2 %x%",
				App.Rep("a%newline%b%conma%%chip% %score% %gold% %0% %1% %x%", new BigDecimal[] { 100000005, 2.7 }));
		}
	}

	[Fact]
	public void LangAndBindTables()
	{
		using (var s = new Scene())
		{
			App.Init();
			Assert.Equal("通信エラー", App.GetLang("server_error_title"));
			Assert.Equal("", App.GetLang("no_such_key"));

			// Clearing the private bind table makes GetBind return "" until SetBind reloads.
			typeof(Server).GetField("bind", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			// For a duplicate "a" the first line wins, and "b" without a value reads as "". The
			// blank line is skipped, and "c,3,4" yields its second field, "3".
			Base64.WriteAllText(App.confPath, "a,1\r\nb\na,2\n\nc,3,4");
			Assert.Equal("", Server.GetBind("a"));
			Server.SetBind();
			Assert.Equal("1", Server.GetBind("a"));
			Assert.Equal("", Server.GetBind("b"));
			Assert.Equal("3", Server.GetBind("c"));
		}
	}

	/// <summary>
	/// Compares through the invariant-culture decimal string, so the BigDecimal value is not cast
	/// directly.
	/// </summary>
	static double D(BigDecimal b)
	{
		return double.Parse(b.ToString(), CultureInfo.InvariantCulture);
	}

	[Fact]
	public void CalcFormulas()
	{
		using (var s = new Scene())
		{
			Assert.Equal(10 * Math.Pow(1.05, 10), D(Calc.GetTapDamage(10)), 9);
			Assert.Equal(10 * 1.075 * 1.075 * 0.904 * 0.981 * 1.333, D(Calc.GetCharaDamage(1, 2, 10)), 9);
			Assert.Equal(Math.Pow(0.715, 16) * 1.333, D(Calc.GetCharaDamage(16, 1, 1)), 12);
			Assert.Equal(2.5, D(Calc.CostChara(2.5, 1)));
			Assert.Equal(2.5 * 1.075, D(Calc.CostItem(2.5, 2)), 12);
			// ReturnDebt yields 100 at 9 and 0.1 at 12.
			Assert.Equal(100, D(Calc.ReturnDebt(9)));
			Assert.Equal(0.1, D(Calc.ReturnDebt(12)));
		}
	}
}
