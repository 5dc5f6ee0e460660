/*
 * Checks two calculations against the sample database that Sample.Open supplies: the area subsidy
 * of PublicDefine, and the sort numbering of PXBH. PXBH.SetRYPX reports success as a bool and
 * writes the same sort number into both employeefix and employeeunfix.
 */
using Salary.Common.Context;
using Xunit;

namespace Special.Lanlefen.Tests
{
	public class CoreTests
	{
		[Fact]
		public void DistSubsidyIsSalaryTimesAreaCoefficientRoundedToHalves()
		{
			Context context = Sample.Open();
			// 523 * 0.15 = 78.45, to the nearest half: 78.5
			Assert.Equal(78.5m, PublicDefine.ComputeDistSubsidy(523m, "2", context));
			// 510 * 0.1 = 51.0 stays
			Assert.Equal(51m, PublicDefine.ComputeDistSubsidy(510m, "1", context));
		}

		[Fact]
		public void SetRYPXTakesTheNumberAndMovesTheOthersBack()
		{
			Context context = Sample.Open();
			// Moving 103 to position 1 pushes 101 and 102 back one place each, to 01100002 and
			// 01100003.
			Assert.True(new PXBH(context).SetRYPX(103, 1));
			Assert.Equal("01100001", context.ExecuteScalar("select efc11 from employeefix where emp_id=103"));
			Assert.Equal("01100001", context.ExecuteScalar("select euc11 from employeeunfix where emp_id=103"));
			Assert.Equal("01100002", context.ExecuteScalar("select efc11 from employeefix where emp_id=101"));
			Assert.Equal("01100003", context.ExecuteScalar("select euc11 from employeeunfix where emp_id=102"));
			// another section keeps its numbers
			Assert.Equal("02200001", context.ExecuteScalar("select efc11 from employeefix where emp_id=201"));
			// an employee with no 身份 is numbered as 身份 0
			context.ExecuteNonQuery("update employeefix set efc00=null where emp_id=104");
			// With efc00 cleared, 104 still goes to position 1; only the third digit of its number
			// differs from the one 103 got above.
			Assert.True(new PXBH(context).SetRYPX(104, 1));
			Assert.Equal("01000001", context.ExecuteScalar("select efc11 from employeefix where emp_id=104"));
		}

		[Fact]
		public void SetRYPXOfAnUnknownEmployeeIsFalse()
		{
			Assert.False(new PXBH(Sample.Open()).SetRYPX(999, 1));
		}
	}
}
