/*
 * Builds salary step events for one employee. GenerateSJ runs SimulateDuty, then calls SJ99 for
 * each 身份 code found in 事业身份历史记录, and SJ99 runs the SJ rule methods in a fixed order. Each rule
 * reads one of the employee's history properties and filters it by the confirmation date
 * ZuanZenSiJian, the work start CanJiaGongZuoSiJian, the entry date JinRuDanWeiSiJian or the
 * department's 工改职务确定时间. It then passes a date, a two-digit code and a number to AddSJ. SJ05
 * queues October steps that are not yet due through AddFutureTask, and the rules share the fields
 * HGYear and YXYear and the per-identity lists GLSJ, ZYSJ, JGSJ and PGSJ.
 */
using System;
using System.Collections.Specialized;
using System.Collections;
using System.Data;
using Fetch.Common;
using Salary.Common;
using Salary.Common.Time;
using Salary.DataAccess;
using Salary.DataConfig;
using Salary.Rule;
using Salary.Rule.Parameter;

namespace Special.Lanlefen
{
	/// <summary>
	/// SYRule 额外变数计算规则。
	/// </summary>
	public partial class SYRule : ICommandCaller
	{
		#region 身份最终确定
		/// <summary>
		/// 07晋升02<br></br>
		/// 管理身份：一种职员（没下限）
		/// </summary>
		/// <param name="strShenFen"></param>
		void SJ05(string strShenFen)
		{
			if( ZuanZenSiJian < CanJiaGongZuoSiJian && CanJiaGongZuoSiJian >= new DateTime(1993, 10, 1))
				return;

			DateTime now = TimeController.CurrentDate(_Context);
			ExtProperty ExpHisPro = emp.GetExtPorperty("考核结果历史记录");
			// Without braces the else pairs with the inner if, so for JinRuDanWeiYuanYin "2"
			// HGYear and YXYear keep the values they already hold. Otherwise both start at 1993
			// when confirmation is before 1993-10-01 and not before work start, and at the
			// confirmation year in every other case.
			if (JinRuDanWeiYuanYin != "2")
				if (ZuanZenSiJian < new DateTime(1993, 10, 1) && ZuanZenSiJian >= CanJiaGongZuoSiJian)
				{
					HGYear = 1993;
					YXYear = 1993;
				}
				else
				{
					HGYear = ZuanZenSiJian.Year;
					YXYear = HGYear;
				}
			
			// Years are kept as offsets from 1992. Offset 3 is assessment year 1995, and a current
			// year of 2000 gives currY 8, so the loops below cover 1995 through 1999 and never the
			// running year.
			int iHGForY = (HGYear-1992);//中间变量，代表符合标准的考核年度
			int lastHGYear = HGYear;//代表最后符合标准的考核年度
			int cHGForTimes = 0;//当前符合的年度
			DateTime tempPD = ZuanZenSiJian;//转正时间
			int currY = TimeController.CurrentDate(_Context).Year - 1992;
			string r = "";

			#region 锁定考核变成优秀即合格，合格变成基本合格①~②
			if (tempPD >= new DateTime(1994, 1, 1) && iHGForY < currY && JinRuDanWeiYuanYin != "2")//这条件保证初次锁定
			{
				// The else below pairs with the month test, so both branches run only for
				// strShenFen "3" whose work start is at least two years before confirmation.
				// Confirmation 2002-08 writes a "20" step dated 2002-09-01 once 2002-10-01 has
				// passed and sets lastHGYear to 2003. Confirmation 2002-11 is moved to 2003-11,
				// written dated 2003-10-01 once 2003-11-01 has passed, and sets lastHGYear to
				// 2004.
				if (strShenFen == "3" && CanJiaGongZuoSiJian <= tempPD.AddYears(-2))
				if (tempPD.Month <= 9)//比如2002－8，那么要把锁定考核变成优秀的最后锁定年度应该为2003年，即2002＋1
				{
					if (new DateTime(tempPD.Year, 10, 1) <= TimeController.CurrentDate(_Context))//为了不给将来表演
					{
						//把考核锁定变成优秀晋升记录
						AddSJ("3", new DateTime(tempPD.Year, 9, 1), "20", 1);
						
						lastHGYear = tempPD.Year + 1;
					}
				}
				else//比如2002－9就要应该为2003；转正时间的年头在这里很重要
				{
					tempPD = tempPD.AddYears(1);//为了幅动转固定
					if (new DateTime(tempPD.Year, tempPD.Month, 1) <= TimeController.CurrentDate(_Context))
					{
					//把考核锁定变成优秀晋升记录
						AddSJ("3", new DateTime(tempPD.Year, tempPD.Month-1, 1), "20", 1);

						lastHGYear = tempPD.Year + 1;
					}
					// Restores the confirmation date, because the two-year work test below reads
					// tempPD again.
					tempPD = tempPD.AddYears(-1);
				}

				// Reads the result for the first assessment year, HGYear. A result of 1, 2 or 3
				// there is enough on its own: the "05" step is dated October 1 of the year after
				// confirmation at 12:00, or is queued through AddFutureTask when that date has not
				// passed, and counting then restarts from the next year.
				ExpHisPro.Select("khnd="+(iHGForY+1992));
				ExpHisPro.First();
				r = (string)ExpHisPro["考核结果代码"];
				if (r == "1" || r == "2" || r == "3")
				{
					//利用10月1日前＋12小时里面10月1前12小时否则2天去掉美化
					if (new DateTime(1993 + iHGForY, 10, 1) < now)
					{
						// For strShenFen "3" the step is written only when work start is at least
						// two years before confirmation; the future task in the else branch is
						// queued regardless.
						if (strShenFen != "3" || CanJiaGongZuoSiJian <= tempPD.AddYears(-2))
							AddSJ(strShenFen, new DateTime(ZuanZenSiJian.Year+1, 10, 1, 12, 0, 0), "05", 1);
					}
					else
						AddFutureTask(new DateTime(ZuanZenSiJian.Year + 1, 10, 1), "十月晋升");
					
					lastHGYear = iHGForY + 1993;
					HGYear = lastHGYear;
					iHGForY++;
				}
			}
			#endregion
			
			//以前写有误，控制如果是内转就不用再考虑优秀改合格
			iHGForY = lastHGYear - 1992;
			//开始记录连续2次优秀或合格
			//根据考核变动原因计算考核连续情况
			for (; iHGForY < currY; iHGForY++)
			{
				// Two qualifying years (1, 2 or 3) give one "05" step; result 4 or 6 resets the
				// count, while 5 and other codes neither count nor break the run. Example: 1995
				// and 1996 both rated 2 give a step on 1997-10-01 at 12:00.
				ExpHisPro.Select("khnd="+(iHGForY+1992));
				ExpHisPro.First();
				r = (string)ExpHisPro["考核结果代码"];
				if (r == "1" || r == "2" || r == "3")
				{
					cHGForTimes++;
					lastHGYear = (iHGForY+1992);
				}
				if (r == "4" || r == "6")
				{
					cHGForTimes = 0;
					lastHGYear = iHGForY + 1993;
				}
				if (cHGForTimes == 2)
				{
					// The due test and the step date both name October 1 of the year after the
					// second qualifying year; a date not yet reached goes to AddFutureTask
					// instead.
					if (new DateTime(1993 + iHGForY, 10, 1) < now)
						AddSJ(strShenFen, new DateTime(lastHGYear + 1, 10, 1, 12, 0, 0), "05", 1);
					else
						AddFutureTask(new DateTime(lastHGYear + 1, 10, 1), "十月晋升");

					cHGForTimes = 0;
					lastHGYear = iHGForY + 1993;
				}
				// lastHGYear ends each pass one past the year it points to. A qualifying year y
				// leaves y+1, while a 4, a 6 or a granted step leaves y+2; the final value becomes
				// HGYear.
				lastHGYear++;
			}
			HGYear = lastHGYear;
			//2001-12-13把出错代码放到这里去了，因为当前考核年度和优秀考核年度开始循环时的
			//年度是不同的。
			cHGForTimes = 0;
			#region 以下代码为优秀计算
			//-------------------优秀计算----------------
			iHGForY = YXYear - 1992;
			lastHGYear = YXYear;
			// Starting at 1991 makes the first gap test always pass; afterwards lastSJYear holds
			// the assessment year of the last "06" step.
			int lastSJYear = 1991;
			
			//开始记录连续2次优秀或合格
			//根据考核变动原因计算考核连续情况
			int y1=lastHGYear;
			for (; iHGForY < currY; iHGForY++)
			{
				y1=lastHGYear;
				ExpHisPro.Select("khnd="+(iHGForY+1992));
				ExpHisPro.First();
				r = (string)ExpHisPro["考核结果代码"];

				// Only result 1 counts toward the run here. Result 5 leaves the count as it is,
				// and any other code resets it and advances the YXYear field.
				if (r == "1")
					cHGForTimes++;
				else if (r != "5")
				{
					cHGForTimes = 0;
					lastHGYear = iHGForY + 1993;
					YXYear++;
				}
				y1=1992+iHGForY;
				// Two excellent years before 2003 give a "06" step only when the gap since
				// lastSJYear reaches 2 years (before 1999) or 4 years (from 1999); otherwise the
				// count drops to 1 so the next excellent year tries again. Example: with
				// lastSJYear 1998 and 1999 to 2002 all excellent, there is no step in 2000 (gap 2)
				// or 2001 (gap 3), but 2002 gives one dated 2003-01-01.
				if (cHGForTimes == 2 && y1 < 2003)
				{
					//计满4年<--1998-ok,1999之后<1年
					if (((iHGForY+1992)>=1999) && ((iHGForY + 1992 - lastSJYear) < 4)) 
					{
						cHGForTimes = 1;
						lastHGYear = iHGForY + 1992;
					}
					else if (((iHGForY+1992)<1999) && ((iHGForY + 1992 - lastSJYear) < 2)) 
					{
						cHGForTimes = 1;
						lastHGYear = iHGForY + 1992;
					}
						//计满两年<--1998-ok,1999之后<1年--02年开始一年晋升一级--并且连续两年优秀才计算一级
					else
					{
						int mdResult = 0;
						DateTime sjDate = new DateTime(iHGForY + 1993, 1, 1);
						// Steps falling due in 1994 to 1996, that is excellent years 1993 to 1995,
						// are all dated 1995-10-01 with 4 as the last argument; later ones keep
						// January 1 of the next year and 0.
						if((sjDate.Year > 1993) && (sjDate.Year <= 1996))
						{
							sjDate = new DateTime(1995, 10, 1);
							mdResult = 4;
						}
						AddSJ(strShenFen, sjDate, "06", mdResult);
						cHGForTimes = 0;
						lastHGYear = iHGForY + 1993;
						lastSJYear = iHGForY + 1992;
					}
				}
				else
				{//一年优小于2年直接晋升
					// A year listed in 一年优晋升历史记录 with a result of 3 or lower can give a step by
					// itself, under the same gap rule as above.
					ExtProperty dyytemp=emp.GetExtPorperty("一年优晋升历史记录");
					if ((dyytemp.Select("nf="+(iHGForY+1992))> 0)&&(int.Parse(r)<=3))
					{
						if (((iHGForY+1992)>=1999) && ((iHGForY + 1992 - lastSJYear) < 4)) 
						{
							cHGForTimes = 1;
							lastHGYear = iHGForY + 1992;
						}
						else if (((iHGForY+1992)<1999) && ((iHGForY + 1992 - lastSJYear) < 2)) 
						{
							cHGForTimes = 1;
							lastHGYear = iHGForY + 1992;
						}
						else
						{
							int mdResult = 0;
							DateTime sjDate = new DateTime(1993 + iHGForY, 1, 1);
							// Here the 1994 to 1996 date is also 1995-10-01, but the last argument
							// is 3.
							if((sjDate.Year >= 1994) && (sjDate.Year <= 1996))
							{
								sjDate = new DateTime(1995, 10, 1);
								mdResult = 3;
							}
							// When lastHGYear is 1994 and both 1993 and 1994 are one-year records,
							// a 1995-10 "06" entry may already be present. The scan over this
							// strShenFen's SortedList, which has DateTime keys and string codes,
							// adds the step only if no such entry is found.
							if(lastHGYear==1994)
							{
								//有可能的组合1993 1994 已经在2001-16-8之前的代码计算过了
								if(dyytemp.Select("nf=1993 or nf=1994")==2)
								{
									SortedList temp=null;
									if (strShenFen == "1") temp=GLSJ;
									if (strShenFen == "2") temp=ZYSJ;
									if (strShenFen == "3") temp=JGSJ;
									if (strShenFen == "4") temp=PGSJ;
									//检查是否已经添加
									int y;
									for(y=0;y<temp.Keys.Count;y++)
										if(((DateTime)temp.GetKey(y)>=new DateTime(1995,10,1))&&((DateTime)temp.GetKey(y)<=new DateTime(1995,10,31))&&((string)temp.GetByIndex(y)=="06"))
											break;
									if(y==temp.Keys.Count)
										AddSJ(strShenFen, sjDate, "06", mdResult);
								}
								else
									AddSJ(strShenFen, sjDate, "06", mdResult);
							}
							else
							AddSJ(strShenFen, sjDate, "06", mdResult);
							cHGForTimes = 0;
							lastHGYear = iHGForY + 1993;
							lastSJYear = iHGForY + 1992;
						}
					}
				}	
			}
			#endregion
		}


		//…07晋升04……

		/// <summary>
		/// 07晋升04可以不溯及<br></br>
		/// 管理身份：一种职员（没下限）<br></br>
		/// 专业身份：初级职员（没下限）<br></br>
		/// 技工身份：一级技术工人（没下限）<br></br>
		/// 普工身份：一级技术工人（没下限）
		/// </summary>
		/// <param name="strShenFen"></param>
		void SJ07(string strShenFen)
		{
			// Three cases follow: entry reason "2" with work start after 1993-10-01; entry reason
			// "2" with an earlier work start, for strShenFen 1 and 2 only; and any other entry
			// reason when confirmation is not before work start or work starts before 1993-10-01.
			if(JinRuDanWeiYuanYin == "2" && CanJiaGongZuoSiJian > new DateTime(1993, 10, 1))
			{//现在所有的进入单位原因=2的都进入这个条件了
				if(ZuanZenSiJian >= CanJiaGongZuoSiJian)
				{
					//学历历史记录
					ExtProperty xl = emp.GetExtPorperty("学历历史记录");
					// Takes the education record that Last() lands on among those dated before
					// work start. It maps that record through the 职务学历对应职务工资及工资待遇 parameter at the
					// confirmation date to a duty value.
					if(xl.Select("rq<'" + DateFormat.Format(CanJiaGongZuoSiJian, "yyyy-MM-dd") + "'") > 0)
					{//参加工作时间
						xl.Last();
						string xueli = (string)xl["学历"];
						//确定职务
						string gznxlhdzw = (string)helper.GetValue((int)ParameterId.职务学历对应职务工资及工资待遇, ZuanZenSiJian, new string[] { xueli }, "职务工资待遇", _Context);	
						//事业行政职务
						ExtProperty xzzw = emp.GetExtPorperty("事业行政职务历史记录");
						// Single quotes in the looked-up value are doubled so the filter string
						// stays well formed, and null becomes an empty string. zw is compared to
						// it as a string, and only records dated before entry are kept.
						xzzw.Select(
							"zw<'" + (gznxlhdzw ?? "").Replace("'", "''") + "' and rq<'" 
							+ DateFormat.Format(JinRuDanWeiSiJian, "yyyy-MM-dd") + "'");
						while(xzzw.Next())
						{
							DateTime scyzwzd = (DateTime)xzzw["日期"];

							// The 4-hour offset gives these steps a time of day apart from
							// midnight entries on the same date. SJ12 uses 8 hours, SJ27 uses 3
							// hours and the October steps use 12:00.
							AddSJ(strShenFen, scyzwzd.AddHours(4), "07", 3);
						}
					}
				}
				else
					throw new Exception("转正时间（" 
						+ DateFormat.Format(ZuanZenSiJian, "yyyy-MM-dd") + "）不正确");
			}
			else if(JinRuDanWeiYuanYin == "2" && CanJiaGongZuoSiJian <= new DateTime(1993, 10, 1))
			{//1993年10月以前参加工作的要执行1993年以来的所有法规 
				//下面一行为2002年封堵事业行政职务加的话
				if(strShenFen=="1" || strShenFen=="2") 
				{
					//事业行政职务
					ExtProperty xzzw = emp.GetExtPorperty("事业行政职务历史记录");
					// Both dates are lower bounds: a record must be on or after confirmation and
					// on or after the department's 工改职务确定时间. bdyy '01' picks the change type
					// turned into "07" steps.
					if(xzzw.Select("rq>='" + DateFormat.Format(ZuanZenSiJian, "yyyy-MM-dd") + "' and rq>='" + DateFormat.Format((DateTime)((DataObject)emp.Department)["工改职务确定时间"], "yyyy-MM-dd") + "' and bdyy='01'")>0)
					while(xzzw.Next())
					{
						DateTime scyzwzd = (DateTime)xzzw["日期"];
					
						AddSJ(strShenFen, scyzwzd.AddHours(4), "07", 3);
					}
				}
			}
//ok1//下面这个地方是历史遗留问题
//ok2//下面这个控制只能是90年代中后期的
//ok3//下面这个控制只能是90年代中后期的
			else if(ZuanZenSiJian >= CanJiaGongZuoSiJian || CanJiaGongZuoSiJian < new DateTime(1993, 10, 1))
			{
				ExtProperty xzzw = null;
				if (strShenFen == "1") xzzw = emp.GetExtPorperty("事业行政职务历史记录");//160603
				if (strShenFen == "2") xzzw = emp.GetExtPorperty("事业专业技术职务历史记录");
				if (strShenFen == "3") xzzw = emp.GetExtPorperty("事业技术等级历史记录");	
				// strShenFen "4" or any other value has no history here, so the method returns
				// without steps.
				if (xzzw == null) return;
				
				if(xzzw.Select("rq>='" + DateFormat.Format(ZuanZenSiJian, "yyyy-MM-dd") + "' and rq>='" + DateFormat.Format((DateTime)((DataObject)emp.Department)["工改职务确定时间"], "yyyy-MM-dd") + "' and bdyy='01'")>0)
					while(xzzw.Next())
					{
						DateTime scyzwzd = (DateTime)xzzw["日期"];
					
						AddSJ(strShenFen, scyzwzd.AddHours(4), "07", 3);
					}
			}
			//……07晋升04结束……
		}

		//…07晋升06开始……
		/// <summary>
		/// 07晋升06可以不溯及<br></br>
		/// 管理身份：一种职员（没下限）<br></br>
		/// 专业身份：初级职员（没下限）<br></br>
		/// 技工身份：一级技术工人（没下限）<br></br>
		/// 普工身份：一级技术工人（没下限）
		/// </summary>
		/// <param name="strShenFen"></param>
		void SJ08(string strShenFen)
		{
			if(ZuanZenSiJian >= CanJiaGongZuoSiJian || CanJiaGongZuoSiJian < new DateTime(1993, 10, 1))
			{
				ExtProperty ExprofTemp = null;
				if (strShenFen == "1") ExprofTemp=emp.GetExtPorperty("事业行政职务历史记录");//0160603
				if (strShenFen == "2") ExprofTemp=emp.GetExtPorperty("事业专业技术职务历史记录");
				if (strShenFen == "3") ExprofTemp=emp.GetExtPorperty("事业技术等级历史记录");
				if (ExprofTemp == null) return;
				// Same filter as SJ07 but with bdyy '02', and the step keeps the record's own
				// time.
				if(ExprofTemp.Select("rq>='" + DateFormat.Format(ZuanZenSiJian, "yyyy-MM-dd") + "' and rq>='" + DateFormat.Format((DateTime)((DataObject)emp.Department)["工改职务确定时间"], "yyyy-MM-dd") + "' and bdyy='02'")>0)
					while(ExprofTemp.Next())
					{
						DateTime scyzwzd = (DateTime)ExprofTemp["日期"];
					
						AddSJ(strShenFen, scyzwzd, "08", 3);
					}
			}
		}
		//…07晋升06结束……

		/// <summary>
		/// 07晋升10
		/// </summary>
		/// <param name="strShenFen"></param>
		void SJ09(string strShenFen)
		{
			//下调到1993-10-1之前的事件
			if(ZuanZenSiJian < CanJiaGongZuoSiJian && CanJiaGongZuoSiJian >= new DateTime(1993, 10, 1))
				return;
			
			ExtProperty jlHistRec = emp.GetExtPorperty("奖励历史记录");
			// Every 奖励历史记录 entry dated from 1993-10-01 onward becomes a "09" step.
			jlHistRec.Select("rq>='1993-10-1'");
			while(jlHistRec.Next())
			{
				DateTime jlHistRec1 = (DateTime)jlHistRec["日期"];
				AddSJ(strShenFen, jlHistRec1, "09", 4);
			}
		}
		//……07晋升09结束…………

		//…07晋升09开始……

		/// <summary>
		/// 07晋升09可以不溯及<br></br>
		/// 管理身份：一种职员（没下限）<br></br>
		/// 专业身份：初级职员（没下限）<br></br>
		/// 技工身份：一级技术工人（没下限）<br></br>
		/// 普工身份：一级技术工人（没下限）
		/// </summary>
		/// <param name="strShenFen"></param>
		void SJ10(string strShenFen)
		{
			if(ZuanZenSiJian >= CanJiaGongZuoSiJian || CanJiaGongZuoSiJian < new DateTime(1993, 10, 1))
			{
				ExtProperty xzzw = null;
				if (strShenFen == "1") xzzw=emp.GetExtPorperty("事业行政职务历史记录");
				if (strShenFen == "2") xzzw=emp.GetExtPorperty("事业专业技术职务历史记录");
				if (strShenFen == "3") xzzw=emp.GetExtPorperty("事业技术等级历史记录");	
				if (xzzw == null) return;
				
				//下一行为2002年改的
				if(xzzw.Select("rq>='" + DateFormat.Format(ZuanZenSiJian, "yyyy-MM-dd") + "' and rq>='" + DateFormat.Format((DateTime)((DataObject)emp.Department)["工改职务确定时间"], "yyyy-MM-dd") + "' and bdyy='03'")>0)
				{
					//-------------------------------暂定-----2001-8-1-------------
					ExtProperty cfls=emp.GetExtPorperty("事业处分历史记录");
					//以下为2001年13、20、27、28日增加的为07晋升中的扣减奖励人评70事件
					while(xzzw.Next())
					{
						DateTime cfjljbrq=(DateTime)xzzw["日期"];
						// A '03' change counts only when a 事业处分历史记录 entry with cflsdm '03' exists
						// on the same date.
						if(cfls.Select("rq='" + DateFormat.Format(cfjljbrq, "yyyy-MM-dd")+"'and cflsdm='03'")>0)
						{
							AddSJ(strShenFen, cfjljbrq, "10", 3);
						}
					}	
				}
			}
		}
		//…07晋升10结束……


		//…07晋升11开始……

		/// <summary>
		/// 07晋升11可以不溯及<br></br>
		/// 管理身份：一种职员（没下限）<br></br>
		/// 专业身份：初级职员（没下限）<br></br>
		/// 技工身份：一级技术工人（没下限）<br></br>
		/// 普工身份：一级技术工人（没下限）
		/// </summary>
		/// <param name="strShenFen"></param>
		void SJ11(string strShenFen)
		{
			//历史数据
			if(ZuanZenSiJian >= CanJiaGongZuoSiJian || CanJiaGongZuoSiJian < new DateTime(1993, 10, 1))
			{
				//考核结果历史记录
				ExtProperty kh = emp.GetExtPorperty("考核结果历史记录");
				//浮动工资历史记录
				ExtProperty fdgzHist = emp.GetExtPorperty("浮动工资历史记录");
				// Select("1=1") matches every record; with none there is nothing to convert. The
				// first record's years, grade and start date drive the whole count.
				if(fdgzHist.Select("1=1")==0)
					return;
				else
					fdgzHist.First();
				//浮动转固定年限
				int fdzgdnx = (int)fdgzHist["浮动转固定年限"];
				//浮动工资档次
				int fdgzdc = (int)fdgzHist["浮动工资档次"];

				//设了断点21:16,04-5-4不用设置等于1992年    
				//浮动工资起始时间
				int fdStX = ((DateTime)fdgzHist["浮动工资起始时间"]).Year - 1992;
				DateTime fdgzqssj = (DateTime)fdgzHist["浮动工资起始时间"];
				//顺延年限
				int syDaysCount = 0;
				
				//当前考核年度
				int dqNHiYear = TimeController.CurrentDate(_Context).Year - 1992;

				//顺延年限 = 总年限 - 优秀和合格
				//优秀和合格年限 >= 浮动转固定年限
				
				//优秀和合格年数
				int HGSumYear;
				// A start in 1990 gives -2, so two years are credited as qualifying and counting
				// begins with 1993. A start in 1995 gives 3, raised to 4, so counting begins with
				// 1996.
				if(fdStX < 0)
				{
					HGSumYear = -1 * fdStX;
					fdStX = 1;
				}
				else
				{
					fdStX ++;
					HGSumYear = 0;
				}

				int iHGYear;//21:16，因要计算调出和变动年度，当前年度有问题
				// Results 1, 2 and 3 add to HGSumYear and all other results add to syDaysCount,
				// until HGSumYear reaches 浮动转固定年限.
				for(; fdStX < dqNHiYear	; fdStX++)
				{
					kh.Select("khnd=" + (1992 + fdStX));
					kh.First();
					string khjgdm = (string)kh["考核结果代码"];
					if(khjgdm == "1" || khjgdm == "2" || khjgdm == "3")
						HGSumYear ++;
					else
						syDaysCount ++;
					
					if(HGSumYear == fdzgdnx)//soDo05当前年份-当前步骤年份
					{
						HGSumYear = 0;
						iHGYear = fdStX;
						// Moves the start date to the same month and day in the year that
						// completed the count. Example: start 1995-07-01 with 3 years needed, 1996
						// and 1997 qualifying, 1998 not and 1999 qualifying. The count completes
						// in 1999 with one deferred year, and the new date is 1999-07-01.
						fdgzqssj = fdgzqssj.AddYears(1992 + iHGYear - fdgzqssj.Year);
						fdgzHist["顺延年限"] = syDaysCount;
						fdgzHist["浮动转固定时间"] = fdgzqssj;//2003-12-06
						ListDictionary listDic2 = new ListDictionary();
						listDic2["浮动转固定年限"] = fdzgdnx;
						listDic2["浮动工资档次"] = fdgzdc;
						listDic2["浮动工资起始时间"]=fdgzqssj;
						// The current record gets the deferred years and the fix date, and a
						// record with the same years, grade and new start date goes to
						// AcceptSingleListDictionary. The Select on that date plus Last() then
						// move the cursor there, so later writes and the restarted count apply to
						// it.
						fdgzHist.AcceptSingleListDictionary(listDic2, _Context);//0401-02
						// Only dates after 1993-10-01 produce an "11" step.
						if(fdgzqssj > new DateTime(1993, 10, 1))
						{
							//2002年10月-顺延年限
							AddSJ(strShenFen, fdgzqssj, "11", 4);
						}
						syDaysCount = 0;//修改到上面之后，重新计算
						fdgzHist.Select("rq='" 
							+ DateFormat.Format(fdgzqssj, "yyyy-MM-dd") + "'");
						fdgzHist.Last();
					}
				}
				// Deferred years left after the last completed count are written to the current
				// record.
				fdgzHist["顺延年限"] = syDaysCount;
				if(fdgzHist.Select("1=1")==0)
					return;
				while(fdgzHist.Next())
				{
					DateTime fdzgdsj =(DateTime)fdgzHist["浮动转固定时间"];
					
				}
			}
		}
		

		//OctoberBegin
		//…07晋升12开始……
		/// <summary>
		/// 07晋升12可以不溯及<br></br>
		/// 管理身份：一种职员（没下限）<br></br>
		/// 专业身份：初级职员（没下限）<br></br>
		/// 技工身份：一级技术工人（没下限）<br></br>
		/// 普工身份：一级技术工人（没下限）
		/// </summary>
		/// <param name="strShenFen"></param>
		void SJ12(string strShenFen)
		{
			ExtProperty xl = emp.GetExtPorperty("学历历史记录");
			// Every education record dated on or after both lower bounds gives a "12" step at
			// 08:00, whatever strShenFen is.
			if(xl.Select("rq>='" + DateFormat.Format(ZuanZenSiJian, "yyyy-MM-dd") + "' and rq>='" + DateFormat.Format((DateTime)((DataObject)emp.Department)["工改职务确定时间"], "yyyy-MM-dd") + "'")>0)
				while(xl.Next())
				{
					DateTime scyzwzd = (DateTime)xl["日期"];

					AddSJ(strShenFen, scyzwzd.AddHours(8), "12", 3);
				}
		}
		//…07晋升12结束……
		//OctoberEnd

		/// <summary>
		/// 07晋升14
		/// </summary>
		/// <param name="strShenFen"></param>
		void SJ14(string strShenFen)
		{
			//下调到1993-10-1之前的事件--OK
			if (CanJiaGongZuoSiJian >= new DateTime(1993, 10, 1))
				AddSJ(strShenFen, CanJiaGongZuoSiJian, "14", 0);
		}
		//……07晋升14结束…………

		/// <summary>
		/// 07晋升15//由校内转入20071204
		/// </summary>
		/// <param name="strShenFen"></param>
		void SJ15(string strShenFen)
		{
			//“新单位工作开始”是校内转入<br></br>
			//可以不下调到1993-10-1之前
			if (JinRuDanWeiYuanYin != "3")
				return;

			// Applies to entry reason "3" only. strShenFen 3 and 4 also get a "15" step at the
			// entry date.
			if(strShenFen == "3" || strShenFen == "4")
				AddSJ(strShenFen, JinRuDanWeiSiJian,"15",3);
			// Every year from the one after work start up to the year before entry counts as
			// qualifying, with no assessment read. Work start 1994 and entry 2000 give offsets 3
			// to 7 (1995 to 1999), with steps on 1997-10-01 and 1999-10-01 at 12:00, each only if
			// already past. A work start before 1992 is clamped to offset 1, that is 1993.
			int iHGForY = (CanJiaGongZuoSiJian.Year - 1992) + 1;
			if(iHGForY <= 0)
				iHGForY = 1;
			int iJSYear = (JinRuDanWeiSiJian.Year-1992);
			int cHGForTimes = 0;
			for (; iHGForY < iJSYear; iHGForY++)
			{
				cHGForTimes++;
				if (cHGForTimes == 2)
				{
					
					//Steady similar to manual0
					if(new DateTime(1993 + iHGForY,10,1) < TimeController.CurrentDate(_Context))
						AddSJ(strShenFen, 
							new DateTime(1993 + iHGForY,10,1,12,0,0),
							"05", 0);
					
					cHGForTimes = 0;
				}
			}
			// Sets the start-year fields shared with SJ05 to the entry year.
			HGYear = iJSYear + 1992;
			YXYear = iJSYear + 1992;
		}
		//……07晋升15结束…………

		/// <summary>
		/// 07晋升16<br></br>
		/// 管理身份:‘行政’职务<br></br>
		/// ·专业身份：‘职称’（没下限）<br></br>
		/// ·技工身份：技术等级（没下限）<br></br>
		/// ·普工身份：技术等级（没下限）
		/// </summary>
		/// <param name="strShenFen"></param>
		void SJ16(string strShenFen)
		{
			ExtProperty sytsgzbd = emp.GetExtPorperty("事业特殊工资变动历史记录");
			// Every 事业特殊工资变动历史记录 entry from 1993-10-01 onward gives a "16" step.
			if(sytsgzbd.Select("rq>='1993-10-1'")>0)
				while(sytsgzbd.Next())
				{
					DateTime scyzwzd = (DateTime)sytsgzbd["日期"];

					AddSJ(strShenFen, scyzwzd, "16", 4);
				}
		}

		/// <summary>
		///17-18-19在人社厅的降级才有效果；合理浪费；20071205
		/// </summary>
		/// <param name="strShenFen"></param>
		void SJ17(string strShenFen)
		{
			ExtProperty sydj=emp.GetExtPorperty("事业降级历史记录");
			// Demotion records on or after both lower bounds each give a "17" step with 6 as the
			// last argument.
			if(sydj.Select("rq>='" + DateFormat.Format(ZuanZenSiJian, "yyyy-MM-dd") + "' and rq>='" + DateFormat.Format((DateTime)((DataObject)emp.Department)["工改职务确定时间"], "yyyy-MM-dd") + "'")>0)
			while(sydj.Next())
			{
				DateTime jjrq=(DateTime)sydj["日期"];
				AddSJ(strShenFen, jjrq, "17", 6);
			}
		}

		/// <summary>
		/// Changes with bdyy '04' or '05' become "18" or "19" steps. This happens only when a
		/// 事业处分历史记录 entry on the same date carries the same code as the change's 变动原因.
		/// </summary>
		void SJ18(string strShenFen)
		{
			ExtProperty ExprofTemp = null;
			if (strShenFen == "1") ExprofTemp=emp.GetExtPorperty("事业行政职务历史记录");//0160603
			if (strShenFen == "2") ExprofTemp=emp.GetExtPorperty("事业专业技术职务历史记录");
			if (strShenFen == "3") ExprofTemp=emp.GetExtPorperty("事业技术等级历史记录");
			if (ExprofTemp == null) return;
			if(ExprofTemp.Select("rq>='" + DateFormat.Format(ZuanZenSiJian, "yyyy-MM-dd") + "' and rq>='" + DateFormat.Format((DateTime)((DataObject)emp.Department)["工改职务确定时间"], "yyyy-MM-dd") + "' and (bdyy='04' or bdyy='05') ")>0)
			{
				ExtProperty exppro = emp.GetExtPorperty("事业处分历史记录");
				while(ExprofTemp.Next())
				{
					DateTime scyzwzd = (DateTime)ExprofTemp["日期"];
					string jjyy=(string)ExprofTemp["变动原因"];
					if(exppro.Select("rq='" + DateFormat.Format(scyzwzd, "yyyy-MM-dd") + "'and cflsdm='"+jjyy+"'")>0)
					{
						#region switch
						if(jjyy=="04")
							AddSJ(strShenFen,scyzwzd,"18",5);
						else//jjyy=="05"
							AddSJ(strShenFen,scyzwzd,"19",5);
						#endregion
						
					}
						
				}
			}
		}


		/// <summary>
		/// 07晋升22外来人员可不溯<br></br>
		/// 管理身份：一种职员（没下限）<br></br>
		/// 专业身份：初级职员（没下限）<br></br>
		/// 技工身份：一级技术工人（没下限）<br></br>
		/// 普工身份：一级技术工人（没下限）
		/// </summary>
		/// <param name="strShenFen"></param>
		void SJ25(string strShenFen)
		{
			//判断人员是否要出现在统发工资里
			if(JinRuDanWeiYuanYin != "7")
				return;	

			// Entry reason "7" alone gives one "25" step at the entry date.
			AddSJ(strShenFen, JinRuDanWeiSiJian, "25", 1);
		}
		//……07晋升22结束…………
		//OctoberBegin
		void SJ27(string strShenFen)
		{
			// Walks 事业身份历史记录 backwards from the last record. Each record whose 身份 equals
			// strShenFen gives a step at its date plus 3 hours: "27" when an earlier record exists
			// and "28" when it is the first one.
			ExtProperty sfjl = emp.GetExtPorperty("事业身份历史记录");
			sfjl.Select("1=1");
			if(sfjl.Last())
				while(true)
				{
					if(strShenFen == (string)sfjl["身份"])
					{	
						DateTime xzsj = ((DateTime)sfjl["日期"]).AddHours(3);
						if(sfjl.Pre())
						{
							AddSJ(strShenFen, xzsj, "27", 2);
							// Returns the cursor to the matching record, so the Pre() at the end
							// of the pass steps back exactly once.
							sfjl.Next();
						}
						else
							AddSJ(strShenFen, xzsj, "28", 2);
					}				
					if(!sfjl.Pre())
						break;
				}
		}

		void SJ99(string strShenFen)
		{
			// Each call runs the rules for one strShenFen in this fixed order.
			SJ02(strShenFen);//决定停留在07的时间
			SJ01(strShenFen);//确定停留在08的时间
			SJ03(strShenFen);//加10级
			SJ14(strShenFen);//下调到1993-10-1之前的事件
			SJ04(strShenFen);//减10级
			
			SJ05(strShenFen);//管理身份：一种职员（没下限）
			SJ07(strShenFen);//管理身份：一种职员（没下限）;专业身份：初级职员（没下限）;技工身份：一级技术工人（没下限）;普工身份：一级技术工人（没下限）
			SJ08(strShenFen);//管理身份：一种职员（没下限）;专业身份：初级职员（没下限）;技工身份：一级技术工人（没下限）;普工身份：一级技术工人（没下限）
			
			//------------------2000-8-1----2000-8-30号以前计算-用07加换档到部分09事件-------------------
			//管理身份27,28,29,30,09；专业身份；技工身份；普工身份;
			SJ09(strShenFen);//下调到1993-10-1之前的事件

			//-----------------2000-8-1-2001-8-1----2001-20号以前部分调资也记入07-----------------------
			//管理身份10、专业身份10、技工身份10、普工身份10
			SJ10(strShenFen);//管理身份:‘行政’职务（没下限）;专业身份：‘职称’（没下限）;技工身份：技术等级（没下限）;普工身份：技术等级（没下限）
			
			//n2002-02-13:增加0313年封堵改变一般增资时间为07事件
			//管理身份11;专业身份；技工身份；普工身份;
			SJ11(strShenFen);//……07晋升11结束……

			SJ12(strShenFen);//07晋升12//n2002-02-13:OK
			SJ15(strShenFen);//07晋升15

			SJ16(strShenFen);//07晋升16
			SJ17(strShenFen);//07晋升17
			SJ18(strShenFen);//07晋升18

			//07晋升21
			//基本没有用了，转轨的时候没有一个人为此

			SJ25(strShenFen);//07晋升22

			SJ27(strShenFen);//07晋升27


		}

		/// <summary>
		/// 开始产生步骤
		/// </summary>
		void GenerateSJ()
		{
			// SimulateDuty runs before any rule.
			SimulateDuty();
			
			ExtProperty sf = emp.GetExtPorperty("事业身份历史记录");
			sf.Select("1=1");
			while(sf.Next())
			{
				string strShenFen = (string)sf["身份"];
				// SJ99 runs only while that strShenFen's list is empty, so an identity repeated in
				// the history does not repeat steps already in its list. Codes other than 1 to 4
				// run nothing.
				if(strShenFen == "1" && GLSJ.Count == 0)
					SJ99(strShenFen);
				if(strShenFen == "2" && ZYSJ.Count == 0)
					SJ99(strShenFen);
				if(strShenFen == "3" && JGSJ.Count == 0)
					SJ99(strShenFen);
				if(strShenFen == "4" && PGSJ.Count == 0)
					SJ99(strShenFen);
		  }
      }
		#endregion
 

		/// <summary>
		/// 加入一个未来要执行的任务，主要是因为会超前到未来的日期，而现在继续执行会导致所有资料
		/// 往未来跑了。那就要求做出未来的动作
		/// </summary>
		/// <param name="rq">日期</param>
		/// <param name="content">内容说明，以分号做终结分隔符</param>
		void AddFutureTask(DateTime rq, string content)
		{
			//写入预做步骤规则

			if(vars["预定任务日期"]==null)
				vars["预定任务日期"]=new DateTime(1900,1,1);

			DateTime futureDate=(DateTime)vars["预定任务日期"];

			// vars keeps only the earliest pending task date, with 1900-01-01 meaning none. A
			// later rq is ignored; an equal date, or the first date set, appends content after a
			// ';'; and an earlier rq replaces the content. Example: pending 2005-10-01 "A", then
			// 2004-10-01 "B" gives 2004-10-01 "B", and another 2004-10-01 "C" then gives "B;C".
			if(futureDate==new DateTime(1900,1,1) || futureDate >= rq)
			{
				vars["预定任务日期"]=rq;
				if(futureDate==rq || futureDate==new DateTime(1900,1,1))
				{
					string oldTask=(string)vars["预定任务内容"];
					if(!string.IsNullOrEmpty(oldTask))
						vars["预定任务内容"]=oldTask+";"+content;
					else
						vars["预定任务内容"]=content;
				}
				else
					vars["预定任务内容"]=content;
			}
		}
	}
}
