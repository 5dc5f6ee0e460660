/*
 * Computes an employee's salary placement (office grade, step, level and level offset) and the
 * matching wage amounts by replaying dated history records, then either saves the result or
 * reports how it differs from the reported values. Caculate and Compare create an instance and
 * call Init, NewEmployee and F0107A in that order. NewEmployee fixes a starting point, either by
 * converting as of 2006-07-01 or by placing someone who started later, and F0107A replays queued
 * events up to today. Events sit in sjList under date-plus-priority keys; each handler edits the
 * shared Vars* fields and AddGZList records a snapshot in GZList, which SaveToDB and CompareBase
 * then read.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Xml;
using Fetch.Common;
using Fetch.DatabaseAccess;
using QuerySchema;
using Salary.Common;
using Salary.Common.Context;
using Salary.Common.Etype;
using Salary.Common.Time;
using Salary.DataAccess;
using Salary.Rule.Parameter;

namespace Special.Lanlefen
{
    public partial class NewXZRule:ICommandCaller
    {
        /// <summary>
        /// 保存规则的开始时间
        /// </summary>
        private DateTime DteBegin;
        /// <summary>
        /// The three dates are copied from the employee in the constructor. NewEmployee_1 and G0301
        /// read a ZuanZenSiJian of 1900-01-01 as no regularization date entered.
        /// </summary>
        private DateTime ZuanZenSiJian;
        private DateTime CanJiaGongZuoSiJian;
        private DateTime JinRuDanWeiSiJian;

        /// <summary>
        /// Copied from emp["身份"]. Nearly every rule branches on it being "1", "4" or "5"; any other
        /// value skips most of those branches.
        /// </summary>
        private string SenFen;//工资系列

        /// <summary>
        /// Holds named intermediate results written by G0301 and G0303. Within this code only
        /// "第一年地区差" is read back, right after it is written.
        /// </summary>
        private HybridDictionary vars;
        /// <summary>
        /// Set by G0107 when no education record dated on or before SJDate exists; G0107 then
        /// returns false instead of throwing.
        /// </summary>
        public String ErrorMessage;

        #region 中间变量
        Salary.Common.Context.Context _Context;
        Employee emp;
        /// <summary>
        /// Date of the event being handled. Almost every rule stamps it as the change date and uses
        /// it as the lookup date, so it must be set through SetSJDate before a rule runs.
        /// </summary>
        DateTime SJDate;
        /// <summary>
        /// Copy of DteBegin taken on the first F0107A call; it is the lower bound of every history
        /// query made there.
        /// </summary>
        private DateTime dtmBegin;
        /// <summary>
        /// Pending events, keyed as "yyyyMMdd" plus a two-digit priority (see AddSJ) and valued by
        /// event code. The SortedList's string ordering is what puts events in date order, then
        /// priority order.
        /// </summary>
        SortedList sjList;
        /// <summary>
        /// Index of the last processed entry of sjList, where -1 means none. F0107A advances it, so
        /// a later call resumes where the previous one stopped.
        /// </summary>
        int sjIndex;
        /// <summary>
        /// GZItem snapshots appended by AddGZList in processing order. CompareBase uses the last
        /// one and SaveToDB walks all of them.
        /// </summary>
        ArrayList GZList;
        string strXueLi;
        int intGongLing;
        /// <summary>
        /// Becomes true once F0107A has gathered the history events. A second call, as from G0108,
        /// then only continues through sjList.
        /// </summary>
        private bool blnSJ;

        public String Message;
        public XmlElement exeInfoContainer;
        #endregion

        #region 规则变量
        /// <summary>
        /// Starts as emp["中断工作年限"]. Init adds one for each assessment row with kaohe=6 before 2006,
        /// and the total is subtracted in the service-year formulas of Init and F0101.
        /// </summary>
        private int VarsZhongDuanGongLin;
        /// <summary>
        /// Count of assessment rows with kaohe 4 or 5 before 2006. Init sets it and F0101 subtracts
        /// it from intGongLing.
        /// </summary>
        private int VarsBuKaoHe;
        private string VarsZhiWuGongZiDaiYu;
        private int VarsNinDao;
        /// <summary>
        /// VarsJiBie, VarsZhiWuGongZiDanCi and VarsDaoJiCa are the working level number, step and
        /// level offset. The rules change them and AddGZList copies them into each GZItem.
        /// </summary>
        private int VarsJiBie;
        private int VarsZhiWuGongZiDanCi;
        private int VarsFuDongDanCi;
        private int VarsDaoJiCa;
        /// <summary>
        /// VarsYuDingRenWuRiQi and VarsYuDingRenWuLeiRong hold the earliest pending future task and
        /// its text. AddFutureTask maintains them, and 1900-01-01 means no task.
        /// </summary>
        private DateTime VarsYuDingRenWuRiQi;
        private string VarsYuDingRenWuLeiRong;
        /// <summary>
        /// Change date and effective date of the latest change. AddGZList records nothing while
        /// either of them is still 1900-01-01.
        /// </summary>
        private DateTime VarsGongZiBIanDongSiJian;
        private DateTime VarsGongZiBiaoZunZiXinSiJian;
        /// <summary>
        /// Reason code of the latest change, such as "02" from G0102 or "15" from TaoGaiWanCheng.
        /// AddGZList records nothing while it is empty.
        /// </summary>
        private string VarsGongZiBianDongYuanyin;
        /// <summary>
        /// Five-character detail code set by G0112, G0113 and G0114. AddGZList keeps it only on
        /// items with reason "01".
        /// </summary>
        private string VarsZhenCanJinSenXianXiYuanYin;
        /// <summary>
        /// Copied to GZItem.GangZi. G0115 sets it to 0 and every other writer sets it to 1.
        /// </summary>
        private int VarsGangZiYouXiaoFou;
        /// <summary>
        /// These four fields are the start years of four counting windows. G0101 compares the
        /// GanWei and JiBie ChengZi years with the previous assessment year for its two-year and
        /// five-year rules, and G0115 resets all four to the demotion year.
        /// </summary>
        private int VarsJiBieGongZiYouXiuYouXiaQiSiNianFen;
        private int VarsGanWeiGongZiYouXiuYouXiaoQiSiNianFen;
        private int VarsJiBieGongZiChengZiYouXiaoQiSiNianFen;
        private int VarsGanWeiGongZiChengZiYouXiaoQiSiNianFen;
        /// <summary>
        /// Year of the latest assessment that G0101 read; NewEmployee and NewEmployee_1 initialise
        /// it to 2005.
        /// </summary>
        private int VarsZuiXinKaoHeJieGuoNianfen;
        /// <summary>
        /// Service years, computed by Init from the first assessment row. G0303 adds VarsXueLin to
        /// it to form a lookup key.
        /// </summary>
        private int VarsGongLin;
        /// <summary>
        /// Sum of the years from education rows with code 9 or higher that are excluded from
        /// service. F0101 and F0107A compute it, and G0202 adds it to intGongLing.
        /// </summary>
        private int VarsXueLin;
        private int VarsZuiJinYouXiuJinSenGongZiDanCiNianFen;
        private string VarsXueLi;
        private DateTime VarsXueLiQuDeSiJian;
        /// <summary>
        /// Regional subsidy returned by PublicDefine.ComputeDistSubsidy; set by G0107 and G0301.
        /// </summary>
        private decimal VarsDiQuCa;
        /// <summary>
        /// VarsFuDongDanCiSunYanNianXiang counts the years added to the floating-step wait, one for
        /// each negative G0101 result. VarsFuDongZhangGuDingNianXiang is the base wait read from
        /// the floating record. G0106 needs their sum in whole years since
        /// VarsFuDongGongZiQiSiSiJian.
        /// </summary>
        private int VarsFuDongDanCiSunYanNianXiang;
        private int VarsFuDongZhangGuDingNianXiang;
        private DateTime VarsFuDongGongZiQiSiSiJian;
        /// <summary>
        /// Office and leader flag saved as 职务工资执行职务 and 是否领导职务. G0102 and F0101A_2_x set them, and
        /// SaveToDB fills them from the current office when still empty.
        /// </summary>
        private string varsZiWuGongZiZiXinZiWu;
        private int varsZiWuGongZiZiXinNingDao;
        #endregion

        #region 外部注入资源
        /// <summary>
        /// Shared by every instance built in Caculate and Compare. It is created on first use and
        /// handed to each instance through helper.
        /// </summary>
        private static ParameterHelper s_helper = null;
        /// <summary>新参加工作人员试用期地区差</summary>
        public static decimal XinCanJiaDiQiCha;
        ParameterHelper _helper;
        /// <summary>
        /// Creates its own ParameterHelper when none was assigned, so an instance built outside
        /// Caculate or Compare still has one.
        /// </summary>
        public ParameterHelper helper
        {
            get
            {
                if (_helper == null)
                    _helper = new ParameterHelper();
                return _helper;
            }
            set
            {
                _helper = value;
            }
        }
        #endregion

        #region 为 规则调试提供方便
        /// <summary>
        /// Sets the date every rule uses as its change date and lookup date. NewEmployee,
        /// NewEmployee_1, G0302 and F0107A call it before running rules.
        /// </summary>
        public void SetSJDate(DateTime time)
        {
            SJDate = time;
        }
        #endregion

        #region 单人工资核算入口
        /// <summary>
        /// Computes and saves one employee's placement. It returns false only when SetEnv fails; an
        /// employee whose 人员类型ID is not 1 is skipped and true is still returned. Init, NewEmployee,
        /// F0107A and SaveToDB must run in this order, because each reads state the previous one
        /// set. Any exception is rethrown wrapped with the employee's name and id.
        /// </summary>
        public static bool Caculate(int empid, Salary.Common.Context.Context context, XmlElement exeInfoContainer)
        {
            if (s_helper == null)
                s_helper = new ParameterHelper();
            Employee emp = new Employee(empid);                                                 /*取员工*/
            if (emp.SetEnv(context, new TimeScope(context)) == false)                           /*为员工设置历史记录环境*/
                return false;
            if ((int)emp["人员类型ID"] == 1)
            {
                try
                {
                    NewXZRule cl = new NewXZRule(emp, context);         /*新建员工变动规则*/
                    cl.exeInfoContainer = exeInfoContainer;
                    cl.helper = s_helper;
                    cl.Init();
                    cl.NewEmployee();/*按规则处理*/
                    // Passing today as the end date turns every event dated after today into a
                    // future task instead of applying it.
                    cl.F0107A(TimeController.CurrentDate(context));
                    cl.SaveToDB();
                }
                catch (Exception exp)
                {
                    throw new Exception("核算" + emp["姓名"] + "(" + emp.EmpID + ")工资信息出现错误", exp);
                }
            }
            return true;
        }
        #endregion

        #region 构造
        /// <summary>
        /// Reads the employee's category, key dates and interrupted years with direct casts, so a
        /// missing or differently typed value throws here. Text fields start empty, and the three
        /// change-tracking dates start at 1900-01-01, the value that AddGZList and AddFutureTask
        /// treat as unset.
        /// </summary>
        public NewXZRule(Employee emp, Salary.Common.Context.Context context)
        {
            this.emp = emp;
            this._Context = context;
            vars = new HybridDictionary();
            sjList = new SortedList();
            // Set to -1 so the first F0107A pass starts at index 0.
            sjIndex = -1;
            GZList = new ArrayList();
            SenFen = (string)emp["身份"];
            CanJiaGongZuoSiJian = (DateTime)emp["参加工作时间"];
            JinRuDanWeiSiJian = (DateTime)emp["进入单位时间"];
            ZuanZenSiJian = (DateTime)emp["转正时间"];
            VarsZhongDuanGongLin = (int)emp["中断工作年限"];
            VarsZhiWuGongZiDaiYu = "";
            varsZiWuGongZiZiXinZiWu = "";
            VarsGongZiBianDongYuanyin = "";
            VarsYuDingRenWuLeiRong = "";
            VarsYuDingRenWuRiQi = new DateTime(1900, 1, 1);
            VarsGongZiBIanDongSiJian = new DateTime(1900, 1, 1);
            VarsGongZiBiaoZunZiXinSiJian = new DateTime(1900, 1, 1);
        }
        #endregion

        #region 检查核定结果
        /// <summary>
        /// Runs the same calculation as Caculate without SaveToDB and returns CompareBase's
        /// mismatch text. It returns an empty string when SetEnv fails or 人员类型ID is not 1. A full
        /// match also returns an empty string, so an empty result covers all three cases.
        /// </summary>
        public static string Compare(int empid, Salary.Common.Context.Context context, XmlElement exeInfoContainer)
        {
            if (s_helper == null)
                s_helper = new ParameterHelper();
            Employee emp = new Employee(empid);
            if (emp.SetEnv(context, new TimeScope(context)) == false)
                return "";
            if ((int)emp["人员类型ID"] != 1)
                return "";
            NewXZRule cl = new NewXZRule(emp, context);
            try
            {
                cl.exeInfoContainer = exeInfoContainer;
                cl.helper = s_helper;
                cl.Init();
                cl.NewEmployee();
                cl.F0107A(TimeController.CurrentDate(context));
            }
            catch (Exception exp)
            {
                throw new Exception("比较" + emp["姓名"] + "(" + emp.EmpID + ")工资信息出现错误", exp);
            }
            return cl.CompareBase();
        }

        /// <summary>
        /// Compares the reported values on emp with the computed ones: office, step and level from
        /// the Vars fields, and the two wage amounts from the last GZItem. Each mismatch appends a
        /// sentence with both values, for example 新档次 reported as 5 against a computed 6. A
        /// non-empty result is prefixed with the name. With no GZItem, nothing is compared and ""
        /// is returned.
        /// </summary>
        private string CompareBase()
        {
            string err = "";
            if (GZList.Count == 0)
                return err;
            GZItem gzTemp = (GZItem)GZList[GZList.Count - 1];
            if ((string)emp["职务工资待遇"] != VarsZhiWuGongZiDaiYu)
                err = err + "“职务工资待遇”不匹配，上报为" + emp["职务工资待遇"] + "，系统核算为" + VarsZhiWuGongZiDaiYu + "。";
            if ((int)emp["新档次"] != VarsZhiWuGongZiDanCi)
                err = err + "“档次”不匹配，上报为" + emp["新档次"] + "，系统核算为" + VarsZhiWuGongZiDanCi + "。";
            if ((int)emp["新级别"] != VarsJiBie)
                err = err + "“级别”不匹配，上报为" + emp["新级别"] + "，系统核算为" + VarsJiBie + "。";
            if ((decimal)emp["新职务工资"] != gzTemp.ZiWuGongZi)
                err = err + "“职务工资”不匹配，上报为" + emp["新职务工资"] + "，系统核算为" + gzTemp.ZiWuGongZi + "。";
            if ((decimal)emp["新级别工资"] != gzTemp.JiBieGongZi)
                err = err + "“级别工资”不匹配，上报为" + emp["新级别工资"] + "，系统核算为" + gzTemp.JiBieGongZi + "。";
            if (err != "")
                err = (string)emp["姓名"] + err;
            return err;
        }
        #endregion

        #region NewEmployee
        /// <summary>
        /// Chooses the starting point. For SenFen "1", ZiWuQingLi runs first so later office
        /// lookups see only codes "00" to "10". Anyone who started before 2006-07-01 is converted
        /// as of that date by F0101 and recorded with AddGZList. The counting windows then start at
        /// 2006 and the latest assessment year at 2005. DteBegin becomes 2006-07-01 so F0107A
        /// replays only later events. Later starters go through NewEmployee_1 instead.
        /// </summary>
        internal void NewEmployee()
        {
            ZiWuQingLi();
            if (CanJiaGongZuoSiJian >= new DateTime(2006, 7, 1))    /*工改后参加工作*/
            {
                NewEmployee_1();
                return;
            }
            SetSJDate(new DateTime(2006, 7, 1));                     /*工改前参加工作，按2006-7-1套改*/
            F0101();
            AddGZList();
            VarsJiBieGongZiYouXiuYouXiaQiSiNianFen = 2006;
            VarsGanWeiGongZiYouXiuYouXiaoQiSiNianFen = 2006;
            VarsJiBieGongZiChengZiYouXiaoQiSiNianFen = 2006;
            VarsGanWeiGongZiChengZiYouXiaoQiSiNianFen = 2006;
            VarsZuiXinKaoHeJieGuoNianfen = 2005;
            DteBegin = SJDate;
        }

        /// <summary>
        /// Places someone who started on or after 2006-07-01, with G0301 setting probation values
        /// as of the start date. If the regularization date is on or before today, G0107 places the
        /// person and the windows restart from that year; SenFen "4" also gets G0109's first step.
        /// A regularization date after today becomes a future task. Without a date, the task is set
        /// 试用期限 months after the start: a start of 2010-03-15 with 12 months gives 2011-03-15.
        /// </summary>
        internal void NewEmployee_1()
        {
            VarsJiBieGongZiYouXiuYouXiaQiSiNianFen = 2006;
            VarsGanWeiGongZiYouXiuYouXiaoQiSiNianFen = 2006;
            VarsJiBieGongZiChengZiYouXiaoQiSiNianFen = 2006;
            VarsGanWeiGongZiChengZiYouXiaoQiSiNianFen = 2006;
            VarsZuiXinKaoHeJieGuoNianfen = 2005;
            SetSJDate(CanJiaGongZuoSiJian);
            G0301();
            AddGZList();
            if (ZuanZenSiJian != new DateTime(1900, 1, 1))    //有转正时间
            {
                DteBegin = ZuanZenSiJian;
                if (ZuanZenSiJian <= TimeController.CurrentDate(_Context))  /*转正完了，或者转正日期就是今天*/
                {
                    SetSJDate(ZuanZenSiJian);
                    G0107();
                    AddGZList();
                    VarsJiBieGongZiYouXiuYouXiaQiSiNianFen = ZuanZenSiJian.Year;
                    VarsGanWeiGongZiYouXiuYouXiaoQiSiNianFen = ZuanZenSiJian.Year;
                    VarsJiBieGongZiChengZiYouXiaoQiSiNianFen = ZuanZenSiJian.Year;
                    // Example: for ZuanZenSiJian 2012-08-01, the JiBie windows start in 2012 while
                    // the GanWei ChengZi window and the latest assessment year are 2011. The
                    // 2013-01-01 assessment event (khnd 2012) then gives 2012 - 2011 + 1 = 2,
                    // which meets G0101's two-year rule.
                    VarsGanWeiGongZiChengZiYouXiaoQiSiNianFen = ZuanZenSiJian.Year - 1;
                    VarsZuiXinKaoHeJieGuoNianfen = ZuanZenSiJian.Year - 1;
                    if (SenFen == "4")
                    {
                        G0109();
                        AddGZList();
                    }
                }
                else
                    AddFutureTask(ZuanZenSiJian, "转正");
            }
            else    //计算应转正时间
            {
                // 试用期限 may already have been filled in by G0301 above, if it was 0.
                AddFutureTask(CanJiaGongZuoSiJian.AddMonths((int)emp["试用期限"]), "转正");
            }
        }

        #endregion
        #region F01工资套改
        #region G0102
        /// <summary>
        /// Moves the person to NewOffice. F0107A calls it when it sees a numerically smaller office
        /// code, and G0105 calls it when new education qualifies for a better office. It returns
        /// false at once if NewOffice is already held. For SenFen "1", the level moves toward the
        /// limits in table 116 and JiuGao on table 115 re-picks the step from the old level wage.
        /// For SenFen "4", the step is re-picked on table 117. Either way the change takes effect
        /// on the first of the month after SJDate, with reason "02".
        /// </summary>
        public bool G0102(string OldOffice, string NewOffice)
        {
            if (VarsZhiWuGongZiDaiYu == NewOffice)
                return false;
            int intZwDc=VarsZhiWuGongZiDanCi;
            int intJiBie=VarsJiBie;
            int intDaoJi=VarsDaoJiCa;
            int newZwDc=intZwDc;
            int newJiBie=intJiBie;
            int newDaoJi=intDaoJi;
            bool succ = false;
            #region 规定
            if (SenFen == "1")
            {
                //取他新职务能够达到的最高级别
                succ = true;
                int newZuiGaoJiBie = (int)helper.GetValue(116, TimeController.CurrentDate(_Context), new string[] { NewOffice }, "最高级别", _Context);
                int newZuiDiJiBie = (int)helper.GetValue(116, TimeController.CurrentDate(_Context), new string[] { NewOffice }, "最低级别", _Context);
                string[] para = new string[2];
                decimal levelwage;
                decimal levelwageo;
                decimal levelwagef;
                decimal levelwagel;

                // A level number above the new office's 最低级别 is brought down to that value;
                // otherwise, one below 最高级别 is raised by one. In both cases the old level wage at
                // the old step is passed to JiuGao to find the step at the new level.
                if (intJiBie > newZuiDiJiBie)//他的级别高，那么按后面职务最低级别的薪级套
                {
                    newJiBie = newZuiDiJiBie;
                    para[0] = intJiBie.ToString();
                    para[1] = intZwDc.ToString();
                    levelwage = (decimal)helper.GetValueEx(115, TimeController.CurrentDate(_Context), para, "级别工资", _Context);

                    para[0] = newJiBie.ToString();

                    newZwDc = (int)helper.JiuGao(115, TimeController.CurrentDate(_Context), para, "级别工资", levelwage, _Context);
                }
                else if (intJiBie < newZuiGaoJiBie)
                {
                    //他的级别低，但是最终只能按职务最高级别的档次薪级套
                    //比如，由副连职提升为正连职的情况
                    //说明，该问题的一个解决方式是给职务加入到一个级别类，并在制作绩效工资提升表的时候，录入一个级别类的级差，
                    //这样就不受级别增加的限制制
                    newJiBie = intJiBie + 1;
                    para[0] = intJiBie.ToString();
                    para[1] = intZwDc.ToString();
                    levelwage = (decimal)helper.GetValueEx(115, TimeController.CurrentDate(_Context), para, "级别工资", _Context);

                    para[0] = newJiBie.ToString();
                    newZwDc = (int)helper.JiuGao(115, TimeController.CurrentDate(_Context), para, "级别工资", levelwage, _Context);
                }

                // When the level number drops by exactly one, the window restarts only if the wage
                // gained exceeds one step width at the new level (step 2 minus step 1). Example:
                // steps of 100 and 120 give a width of 20; going from 300 to 330 gains 30, so the
                // window restarts at SJDate.Year. A rise in level number makes the difference
                // negative, and neither test applies.
                if (intJiBie - newJiBie== 1)
                {
                    levelwage = (decimal)helper.GetValue(115, TimeController.CurrentDate(_Context), new string[] { newJiBie.ToString(), "1" }, "级别工资", _Context);
                    levelwageo = (decimal)helper.GetValue(115, TimeController.CurrentDate(_Context), new string[] { newJiBie.ToString(), "2" }, "级别工资", _Context);
                    levelwagel = levelwageo - levelwage;

                    levelwagef = (decimal)helper.GetValue(115, TimeController.CurrentDate(_Context), new string[] { newJiBie.ToString(), (newZwDc).ToString() }, "级别工资", _Context);
                    levelwage = (decimal)helper.GetValue(115, TimeController.CurrentDate(_Context), new string[] { intJiBie.ToString(), intZwDc.ToString() }, "级别工资", _Context);
                    decimal levelwageDiff = levelwagef - levelwage;

                    if (levelwageDiff > levelwagel)
                     VarsJiBieGongZiChengZiYouXiaoQiSiNianFen = SJDate.Year; 

                }

                // A drop of two or more level numbers always restarts the JiBie ChengZi window.
                if (intJiBie - newJiBie >= 2)
                    VarsJiBieGongZiChengZiYouXiaoQiSiNianFen = SJDate.Year; 


                VarsGangZiYouXiaoFou = 1;
                VarsGongZiBIanDongSiJian = SJDate;
                // The change takes effect on the first of the following month, so SJDate
                // 2015-03-10 gives 2015-04-01.
                VarsGongZiBiaoZunZiXinSiJian = PowerTools.FirstDayOfMonth(PowerTools.DateAdd("m", 1, SJDate));
                VarsGongZiBianDongYuanyin = "02";
                VarsZhiWuGongZiDaiYu = NewOffice;
                varsZiWuGongZiZiXinZiWu = NewOffice;
                VarsZhiWuGongZiDanCi = newZwDc;
                VarsJiBie = newJiBie;
                VarsDaoJiCa = newDaoJi;

                succ = true;
            }

            // Technicians keep their level and offset. The step is re-picked in table 117 from the
            // old office's wage. The GanWei window restarts when the wage gained exceeds the old
            // office's amount at the next step (intZwDc + 1).
            if (SenFen == "4")
            {
                string[] para = new string[2];
                para[0] = OldOffice;
                para[1] = intZwDc.ToString();
                decimal oldWageLevel = (decimal)helper.GetValue(117, SJDate, para, "技术工人岗位工资", _Context);
                para[0] = NewOffice;
                newZwDc = (int)helper.JiuGao(117, SJDate, para, "技术工人岗位工资", oldWageLevel, _Context);
                para[0] = NewOffice;
                para[1] = newZwDc.ToString();
                decimal newWageLevel = (decimal)helper.GetValue(117, SJDate, para, "技术工人岗位工资", _Context);
                para[0] = OldOffice;
                para[1] = (intZwDc + 1).ToString();
                decimal NewWageLevel1 = (decimal)helper.GetValue(117, SJDate, para, "技术工人岗位工资", _Context);
                if (newWageLevel - oldWageLevel > NewWageLevel1)
                    VarsGanWeiGongZiChengZiYouXiaoQiSiNianFen = SJDate.Year;

                VarsGangZiYouXiaoFou = 1;
                VarsGongZiBIanDongSiJian = SJDate;
                VarsGongZiBiaoZunZiXinSiJian = PowerTools.FirstDayOfMonth(PowerTools.DateAdd("m", 1, SJDate));
                VarsGongZiBianDongYuanyin = "02";
                VarsZhiWuGongZiDaiYu = NewOffice;
                VarsZhiWuGongZiDanCi = newZwDc;
                succ = true;
            }
            #endregion
            return succ;
        }
        #endregion

        #region G0103
        /// <summary>
        /// Applies an office change to a numerically larger code, and returns false if NewOffice is
        /// already held. For SenFen "1", a level number below table 90's 最高级别 is set to that value
        /// and the offset cleared. The step comes from JiuDi on table 1 using the old office's
        /// wage, clamped to table 98's 最高档次: a JiuDi result of 9 with a maximum of 7 becomes 7.
        /// SenFen "4" re-picks the step on table 10 only. The change takes effect on the first of
        /// the next month, with reason "03".
        /// </summary>
        public bool G0103(string OldOffice,string NewOffice)
        {
            bool succ = false;
            if (VarsZhiWuGongZiDaiYu == NewOffice)
                return false;
            int intZwDc =VarsZhiWuGongZiDanCi;
            int intJiBie =VarsJiBie;
            int intDaoJi = VarsDaoJiCa;
            int newZwDc=intZwDc;
            int newJiBie=intJiBie;
            int newDaoJi=intDaoJi;
            if (SenFen == "1")
            {
                string[] para = new string[1];
                para[0] = NewOffice;
                int ZuiGaoJiBie = (int)helper.GetValue(90, TimeController.CurrentDate(_Context), para, "最高级别", _Context);
                if (intJiBie < ZuiGaoJiBie)
                {
                    newJiBie = ZuiGaoJiBie;
                    newDaoJi = 0;
                }

                para = new string[2];
                para[0] = OldOffice;
                para[1] = intZwDc.ToString();
                decimal oldWage = (decimal)helper.GetValue(1, SJDate, para, "职务工资", _Context);
                para[0] = NewOffice;
                newZwDc = (int)helper.JiuDi(1, SJDate, para, "职务工资", oldWage, _Context);
                para = new string[1];
                para[0] = NewOffice;
                int maxDc = (int)helper.GetValue(98, SJDate, para, "最高档次", _Context);
                if (newZwDc > maxDc)
                {
                    newZwDc = maxDc;
                }

                VarsGangZiYouXiaoFou = 1;
                VarsGongZiBIanDongSiJian = SJDate;
                VarsGongZiBiaoZunZiXinSiJian = PowerTools.FirstDayOfMonth(PowerTools.DateAdd("m", 1, SJDate));
                VarsGongZiBianDongYuanyin = "03";
                VarsZhiWuGongZiDaiYu = NewOffice;
                VarsZhiWuGongZiDanCi = newZwDc;
                VarsJiBie = newJiBie;
                VarsDaoJiCa = newDaoJi;
                succ = true;
            }

            if (SenFen == "4")
            {
                string[] para = new string[2];
                para[0] = OldOffice;
                para[1] = intZwDc.ToString();
                decimal oldWageLevel = (decimal)helper.GetValue(10, SJDate, para, "职务工资", _Context);
                para[0] = NewOffice;
                newZwDc = (int)helper.JiuDi(10, SJDate, para, "职务工资", oldWageLevel, _Context);

                VarsGangZiYouXiaoFou = 1;
                VarsGongZiBIanDongSiJian = SJDate;
                VarsGongZiBiaoZunZiXinSiJian = PowerTools.FirstDayOfMonth(PowerTools.DateAdd("m", 1, SJDate));
                VarsGongZiBianDongYuanyin = "03";
                VarsZhiWuGongZiDaiYu = NewOffice;
                VarsZhiWuGongZiDanCi = newZwDc;
                succ = true;
            }
            return succ;
        }
        #endregion
        #region G0104
        /// <summary>
        /// Applies an award code. SenFen "1" accepts codes "1" to "4"; any other category accepts
        /// only "4". The step rises by table 18's 奖励对应档次 for the code, so code "2" mapped to 1
        /// turns step 5 into 6. A null lookup returns false without any change. The change takes
        /// effect on the first of the next month, with reason "04".
        /// </summary>
        public bool G0104(string jl)
        {
            if ((jl != "4") && (SenFen != "1"))
                return false;
            if (((jl != "1") && (jl != "2") && (jl != "3") && (jl != "4")) && (SenFen == "1"))
                return false;
            bool succ = true;
            string[] p = new string[1];
            p[0] = jl.ToString();
            object dc = helper.GetValue(18, TimeController.CurrentDate(_Context), p, "奖励对应档次", _Context);
            if (dc == null)
                return false;
            VarsZhiWuGongZiDanCi = VarsZhiWuGongZiDanCi + (int)dc;
            VarsGongZiBIanDongSiJian = SJDate;
            VarsGongZiBiaoZunZiXinSiJian = PowerTools.FirstDayOfMonth(PowerTools.DateAdd("m", 1, SJDate));
            VarsGongZiBianDongYuanyin = "04";
            return succ;

        }
        #endregion
        #region G0106
        /// <summary>
        /// Turns floating steps into fixed ones; nothing happens while VarsFuDongDanCi is 0 or
        /// less. Once the whole years since VarsFuDongGongZiQiSiSiJian reach the base wait plus the
        /// added years, several things happen: the floating steps are added to the step, the added
        /// years reset, the start moves to SJDate and a "浮动转固定" task is queued. Example: a 2010
        /// start, a wait of 3 and one added year apply at a "04" event in 2014 (4 &gt;= 4).
        /// VarsFuDongDanCi itself is kept, so GZItem.FuDong still holds it.
        /// </summary>
        public bool G0106()
        {
            if (VarsFuDongDanCi <= 0)
            {
                return true;
            }
            bool succ = false;
            if ((SJDate.Year - VarsFuDongGongZiQiSiSiJian.Year) >= (VarsFuDongDanCiSunYanNianXiang + VarsFuDongZhangGuDingNianXiang))
            {
                VarsZhiWuGongZiDanCi = VarsZhiWuGongZiDanCi + VarsFuDongDanCi;
                VarsFuDongDanCiSunYanNianXiang = 0;
                VarsGongZiBIanDongSiJian = SJDate;
                VarsGongZiBiaoZunZiXinSiJian = SJDate;
                VarsGongZiBianDongYuanyin = "07";
                VarsFuDongGongZiQiSiSiJian = SJDate;
                AddFutureTask(SJDate.AddYears(VarsFuDongZhangGuDingNianXiang), "浮动转固定");
            }
            return succ;
        }
        #endregion
        #region G0105(学历变动)
        /// <summary>
        /// Handles new education for SenFen "1" when both education and office are known. The
        /// office for that education comes from table 3, or table 96 when 硕博高定一级职务 is 1. It is
        /// applied through G0102 only when its code is numerically smaller than the current one,
        /// for example current "07" and table "06". Both codes go through Int32.Parse.
        /// </summary>
        public bool G0105()
        {
            /*新学历对应的定级职务高于现职务时，按职务变动套入*/
            if ((SenFen != "1") || (VarsXueLi == null) || (VarsXueLi == "") || (VarsZhiWuGongZiDaiYu == ""))
                return false;
            int tableId = 3;
            if ((int)emp["硕博高定一级职务"] == 1)
                tableId = 96;
            object zwdy = helper.GetValue(tableId, SJDate, new string[] { VarsXueLi }, "职务工资待遇", _Context);
            if ((zwdy == null) || (Int32.Parse((string)zwdy) >= Int32.Parse(VarsZhiWuGongZiDaiYu)))
                return false;
            return G0102(VarsZhiWuGongZiDaiYu, (string)zwdy);
        }
        #endregion
        #region F0107(转正)
        /// <summary>
        /// Places the person at regularization, using the first education row returned for dates on
        /// or before SJDate; without one it sets ErrorMessage and returns false. Each category
        /// reads its own table (3 or 96, 15, 16) keyed by education, and the offset is cleared. The
        /// regional subsidy is the table value divided by 0.1043, passed with the department's
        /// 地区工资类别 to ComputeDistSubsidy. The change takes effect on SJDate itself, with reason
        /// "08".
        /// </summary>
        public bool G0107()
        {
            bool succ = false;
            ExtProperty xlHistory = emp.GetExtPorperty("学历历史记录");
            if (xlHistory.Select("rq<='" + DateFormat.Format(SJDate, "yyyy-MM-dd") + "'") > 0)
            {
                xlHistory.First();
                VarsXueLi = (string)xlHistory["学历"];
                VarsXueLiQuDeSiJian= (DateTime) xlHistory["日期"];
            }
            else
            {
                ErrorMessage = "必须提供 " + (string)emp["姓名"] + " 转正定级学历记录！";
                return false;
            }
            if (SenFen == "1")
            {
                int tableId = 3;
                int gaoDing = (int)emp["硕博高定一级职务"];
                if (gaoDing == 1)
                    tableId = 96;
                string[] para = new string[1];
                para[0] = VarsXueLi;
                VarsZhiWuGongZiDaiYu = ((string)helper.GetValue(tableId, SJDate, para, "职务工资待遇", _Context));
                VarsZhiWuGongZiDanCi = ((int)helper.GetValue(tableId, SJDate, para, "职务工资档次", _Context));
                VarsJiBie = ((int)helper.GetValue(tableId, SJDate, para, "工资级别", _Context));

                VarsDaoJiCa = 0;
                decimal t = (decimal)helper.GetValue(tableId, SJDate, para, "地区差", _Context);
                VarsDiQuCa = (PublicDefine.ComputeDistSubsidy(t / 0.1043m,
                    emp.Department["地区工资类别"].ToString(), _Context));
                // The department's 所在地类型 adds steps: "2" adds one and "3" adds two, so a table
                // step of 3 becomes 5 under "3".
                string dqLb = (string)emp.Department["所在地类型"];
                if (dqLb == "2")
                    VarsZhiWuGongZiDanCi = VarsZhiWuGongZiDanCi + 1;
                if (dqLb == "3")
                    VarsZhiWuGongZiDanCi = VarsZhiWuGongZiDanCi + 2;
            }
            if (SenFen == "4")
            {
                int tableId = 15;
                string[] para = new string[1];
                para[0] = VarsXueLi;
                VarsZhiWuGongZiDaiYu = helper.GetValue(tableId, SJDate, para, "技术等级", _Context).ToString();

                VarsZhiWuGongZiDanCi = ((int)helper.GetValue(tableId, SJDate, para, "岗位工资档次", _Context));
                VarsJiBie = 0;

                VarsDaoJiCa = 0;
                decimal t = (decimal)helper.GetValue(tableId, SJDate, para, "地区差", _Context);
                VarsDiQuCa = (PublicDefine.ComputeDistSubsidy(t / 0.1043m,
                    emp.Department["地区工资类别"].ToString(), _Context));
            }
            if (SenFen == "5")
            {
                int tableId = 16;
                string[] para = new string[1];
                para[0] = VarsXueLi;
                VarsZhiWuGongZiDaiYu = "";
                VarsZhiWuGongZiDanCi = ((int)helper.GetValue(tableId, SJDate, para, "岗位工资档次", _Context));

                VarsJiBie = 0;

                VarsDaoJiCa = 0;
                decimal t = (decimal)helper.GetValue(tableId, SJDate, para, "地区差", _Context);
                VarsDiQuCa = (PublicDefine.ComputeDistSubsidy(t / 0.1043m,
                    emp.Department["地区工资类别"].ToString(), _Context));
            }
            VarsGongZiBIanDongSiJian = SJDate;
            VarsGongZiBiaoZunZiXinSiJian = SJDate;
            VarsGongZiBianDongYuanyin = "08";
            return succ;
        }
        #endregion
        #region F0108(试用期后转正)
        /// <summary>
        /// Regularization after a probation counted from the entry date. It returns false while
        /// JinRuDanWeiSiJian plus 试用期限 months is after SJDate. Office, level and step come from
        /// tables 124 and 125, keyed by the last education row up to SJDate. It then writes a
        /// 考核结果代码 "2" record for every year from the entry year to the year before SJDate, queues
        /// an "01" event on the following 1 January for each, and replays up to SJDate through
        /// F0107A. Example: entry in 2010 with SJDate 2013-05-01 gives records for 2010-2012 and
        /// events on 1 January of 2011, 2012 and 2013.
        /// </summary>
        public bool G0108()
        {
            bool succ = false;
            if (PowerTools.DateAdd("m", (int)emp["试用期限"], JinRuDanWeiSiJian) > SJDate)
                return false;
            Employee curEmp = this.emp;
            curEmp.SetEnv(_Context, new Salary.Common.Time.TimeScope(_Context));
            ExtProperty xlHistory = curEmp.GetExtPorperty("学历历史记录");
            if (xlHistory.Select("rq<='" + DateFormat.Format(SJDate, "yyyy-MM-dd") + "'") > 0)
            {
                xlHistory.Last();
                VarsXueLi = (string)xlHistory["学历"];
                VarsZhiWuGongZiDaiYu = ((string)helper.GetValueEx(124, TimeController.CurrentDate(_Context), new string[] { VarsXueLi }, "试用期后职务", _Context));
                VarsJiBie = ((int)helper.GetValueEx(125, TimeController.CurrentDate(_Context), new string[] { VarsXueLi }, "级别", _Context));
                VarsZhiWuGongZiDanCi = ((int)helper.GetValueEx(125, TimeController.CurrentDate(_Context), new string[] { VarsXueLi }, "档次", _Context));
            }
            // Extra steps for 所在地类型 "2" or "3" require an education code of 9 or more. VarsXueLi
            // must hold a numeric code here, or Int32.Parse throws.
            string dqLb = (string)curEmp.Department["所在地类型"];
            if ((dqLb == "2") || (dqLb == "3"))
                if (Int32.Parse(VarsXueLi) >= 9)
                {
                    if (dqLb == "2")
                        VarsZhiWuGongZiDanCi = VarsZhiWuGongZiDanCi + 1;
                    if (dqLb == "3")
                        VarsZhiWuGongZiDanCi = VarsZhiWuGongZiDanCi + 2;
                }
            ExtProperty kh = curEmp.GetExtPorperty("考核结果历史记录");
            int bSJ= ((DateTime)curEmp["进入单位时间"]).Year;
            int endYear = (SJDate.Year - 1);
            for (int i = bSJ; i <= endYear; i++)
            {
                ListDictionary record = new ListDictionary();
                record["考核结果代码"] = "2";
                record["考核年度"] = i;
                record["备注"] = "";
                kh.AcceptSingleListDictionary(record, _Context);
                AddSJ(sjList, new DateTime(i + 1, 1, 1), "01");
            }
            F0107A(SJDate);
            return succ;
        }
        #endregion
        #region G0109(首次晋升本档)
        /// <summary>
        /// Sets the date of the first step increase after regularization. With under 24 months of
        /// probation it is 1 October of the following year. Otherwise it is 1 October of the same
        /// year when regularization falls in January to September, or else the first of the next
        /// month (2012-11-20 gives 2012-12-01). A date after today becomes a future task; otherwise
        /// the step rises by one with reason "12" and the GanWei window restarts that year.
        /// DteBegin is set to this date either way.
        /// </summary>
        public bool G0109()
        {
            DateTime nf;
            if ((int)emp["试用期限"] < 24)
            {
                nf = new DateTime(ZuanZenSiJian.Year + 1, 10, 1);
            }
            else if (ZuanZenSiJian.Month <= 9)
            {
                nf = new DateTime(ZuanZenSiJian.Year, 10, 1);
            }
            else
            {
                nf = PowerTools.FirstDayOfMonth(PowerTools.DateAdd("m", 1, ZuanZenSiJian));
            }
            if (nf > TimeController.CurrentDate(_Context))  /*首次晋升时间超出今天*/
                AddFutureTask(nf, "首次晋升");
            else                                            /*在今天之前首次晋升*/
            {
                VarsZhiWuGongZiDanCi = VarsZhiWuGongZiDanCi + 1;
                VarsGongZiBIanDongSiJian = nf;
                VarsGanWeiGongZiChengZiYouXiaoQiSiNianFen = VarsGongZiBIanDongSiJian.Year;
                VarsGongZiBiaoZunZiXinSiJian = VarsGongZiBIanDongSiJian;
                VarsGongZiBianDongYuanyin = "12";
 
            }
            DteBegin = nf;
            return true;
        }
        #endregion
        #region 工资待遇调整-职务工资
        /// <summary>
        /// Special change taken from 特殊工资变动历史记录. It adds bd, which may be negative, to the step,
        /// effective on SJDate with reason "99".
        /// </summary>
        public bool G0110(int bd)
        {
            VarsZhiWuGongZiDanCi = VarsZhiWuGongZiDanCi + bd;
            VarsGongZiBIanDongSiJian = SJDate;
            VarsGongZiBiaoZunZiXinSiJian = VarsGongZiBIanDongSiJian;
            VarsGongZiBianDongYuanyin = "99";
            return true;
        }
        #endregion
        #region 工资待遇调整-级别工资
        public bool G0111()
        {
            bool succ = false;
            return succ;
        }
        #endregion

        #region 年度考核
        #region G0101(考核结果)
        /// <summary>
        /// Reads the assessment for the year before SJDate. For codes other than 4, 5 and 6, the
        /// result gets +2 when the GanWei window spans two years and +4 when the JiBie window spans
        /// five; each window then restarts the next year, and code "1" adds 1 if anything was
        /// added. Example: khnd 2014 with a GanWei start of 2013 gives 2 (+2, start becomes 2015);
        /// a JiBie start of 2011 gives 4, below 5; code "1" makes the result 3. No record, or no
        /// window reached, returns 1.
        /// </summary>
        public int G0101()
        {
            /*按上年度考核结果计算称职年限：1 无晋升，2/3 晋升档次，4/5 晋升级别，6/7 两者都晋升（单数为优秀）；负数不计年限*/
            int khnd = SJDate.Year - 1;
            ExtProperty khHistory = emp.GetExtPorperty("考核结果历史记录");
            if (khHistory.Select("khnd=" + khnd) == 0)
                return 1;
            khHistory.First();
            string kh = khHistory["考核结果代码"].ToString();
            VarsZuiXinKaoHeJieGuoNianfen = khnd;
            if (kh == "6")  /*不称职，称职年限重新计算*/
            {
                VarsGanWeiGongZiChengZiYouXiaoQiSiNianFen = khnd + 1;
                VarsJiBieGongZiChengZiYouXiaoQiSiNianFen = khnd + 1;
                return -1;
            }
            if ((kh == "4") || (kh == "5"))  /*不定等次、不参加考核，当年不计*/
            {
                VarsGanWeiGongZiChengZiYouXiaoQiSiNianFen = VarsGanWeiGongZiChengZiYouXiaoQiSiNianFen + 1;
                VarsJiBieGongZiChengZiYouXiaoQiSiNianFen = VarsJiBieGongZiChengZiYouXiaoQiSiNianFen + 1;
                return kh == "4" ? -2 : -3;
            }
            int result = 0;
            if (khnd - VarsGanWeiGongZiChengZiYouXiaoQiSiNianFen + 1 >= 2)  /*两年称职晋升一档*/
            {
                result = result + 2;
                VarsGanWeiGongZiChengZiYouXiaoQiSiNianFen = khnd + 1;
            }
            if (khnd - VarsJiBieGongZiChengZiYouXiaoQiSiNianFen + 1 >= 5)  /*五年称职晋升一级*/
            {
                result = result + 4;
                VarsJiBieGongZiChengZiYouXiaoQiSiNianFen = khnd + 1;
            }
            if (result == 0)
                return 1;
            if (kh == "1")
                result = result + 1;
            return result;
        }
        #endregion
        #region G0112(优秀)
        /// <summary>
        /// Applies the October promotion for an excellent year: step +1, the GanWei excellence
        /// window moves to year + 1, detail "00010", reason "01", effective SJDate. F0107A calls it
        /// on the October pass of a "07" event.
        /// </summary>
        public bool G0112(int year)
        {
            VarsZhiWuGongZiDanCi++;
            VarsGanWeiGongZiYouXiuYouXiaoQiSiNianFen = year + 1;
            VarsZuiJinYouXiuJinSenGongZiDanCiNianFen = year;
            VarsGongZiBIanDongSiJian = SJDate;
            VarsGongZiBiaoZunZiXinSiJian = VarsGongZiBIanDongSiJian;
            VarsGongZiBianDongYuanyin = "01";
            VarsZhenCanJinSenXianXiYuanYin = "00010";
            return true;
        }
        #endregion
        #region G0113(基本合格)
        /// <summary>
        /// Adds one step for the "06" event that F0107A queues on 1 October when G0101 returns 2,
        /// 3, 6 or 7. It sets detail "00001" and reason "01".
        /// </summary>
        public bool G0113()
        {
            bool succ = true;
            VarsZhiWuGongZiDanCi++;
            VarsGongZiBIanDongSiJian = SJDate;
            VarsGongZiBiaoZunZiXinSiJian = SJDate;
            VarsGongZiBianDongYuanyin = "01";
            VarsZhenCanJinSenXianXiYuanYin = "00001";
            return succ;
        }
        #endregion
        #region G0114(晋升级别)
        /// <summary>
        /// Level promotion for the "08" event queued on 2 October. It returns false when the level
        /// number is already at or below table 116's 最高级别 for the current office. Otherwise the
        /// current level wage from table 115 is kept, the level number drops by one, and JiuGao on
        /// table 115 with an empty step key picks the new step. It sets detail "00100" and reason
        /// "01".
        /// </summary>
        public bool G0114()
        {
            int highest = (int)helper.GetValue(116, TimeController.CurrentDate(_Context), new string[] { VarsZhiWuGongZiDaiYu }, "最高级别", _Context);
            if (VarsJiBie <= highest)   /*已到职务的最高级别*/
                return false;
            decimal levelwage = (decimal)helper.GetValueEx(115, SJDate, new string[] { VarsJiBie.ToString(), VarsZhiWuGongZiDanCi.ToString() }, "级别工资", _Context);
            VarsJiBie = VarsJiBie - 1;
            VarsZhiWuGongZiDanCi = (int)helper.JiuGao(115, SJDate, new string[] { VarsJiBie.ToString(), "" }, "级别工资", levelwage, _Context);
            VarsGongZiBIanDongSiJian = SJDate;
            VarsGongZiBiaoZunZiXinSiJian = SJDate;
            VarsGongZiBianDongYuanyin = "01";
            VarsZhenCanJinSenXianXiYuanYin = "00100";
            return true;
        }
        #endregion
        #endregion
        #region G0115(降级)
        /// <summary>
        /// Demotes by jb levels, acting only when level - offset + jb - (step - 1) does not exceed
        /// table 90's 最低级别. If level - offset + jb is still within that value, the offset absorbs
        /// jb when jb &lt;= offset; otherwise the level becomes that value. If not, the level is
        /// set to the lowest and the excess comes off the step. Example: level 21, offset 0, step
        /// 5, jb 2, lowest 22: 23 &gt; 22, so step = 5 + 1 + 0 - 2 = 4 and level = 22. All four
        /// windows restart and GangZi becomes 0, with reason "18".
        /// </summary>
        public bool G0115(int jb)
        {
            bool succ = false;
            
            int ZuiDiJiBie = (int)helper.GetValue(90, TimeController.CurrentDate(_Context), new string[] { VarsZhiWuGongZiDaiYu }, "最低级别", _Context);
            int jiangjibijiao = VarsJiBie - VarsDaoJiCa - (VarsZhiWuGongZiDanCi - 1) + jb;
            if (jiangjibijiao <= ZuiDiJiBie)
            {
                succ = true;
                if ((jiangjibijiao + (VarsZhiWuGongZiDanCi - 1)) <= ZuiDiJiBie)
                {
                    jiangjibijiao = jiangjibijiao + VarsZhiWuGongZiDanCi - 1;
                    if (jb <= VarsDaoJiCa)
                        VarsDaoJiCa = VarsDaoJiCa - jb;
                    else
                    {
                        VarsJiBie = jiangjibijiao;
                        VarsDaoJiCa = 0;
                    }
                }
                else
                {
                    VarsZhiWuGongZiDanCi = VarsZhiWuGongZiDanCi + (ZuiDiJiBie - VarsJiBie) + VarsDaoJiCa - jb;
                    VarsJiBie = ZuiDiJiBie;
                    VarsDaoJiCa = 0;
                }
                VarsJiBieGongZiYouXiuYouXiaQiSiNianFen = SJDate.Year;
                VarsGanWeiGongZiYouXiuYouXiaoQiSiNianFen = SJDate.Year;
                VarsJiBieGongZiChengZiYouXiaoQiSiNianFen = SJDate.Year;
                VarsGanWeiGongZiChengZiYouXiaoQiSiNianFen = SJDate.Year;
                VarsGangZiYouXiaoFou = 0;
                VarsGongZiBIanDongSiJian = SJDate;
                VarsGongZiBiaoZunZiXinSiJian = PowerTools.FirstDayOfMonth(PowerTools.DateAdd("m", 1, SJDate));
                VarsGongZiBianDongYuanyin = "18";
            }
            return succ;
        }
        #endregion
        #endregion


        #region F03职工档案信息处理过程
        #region G0301 职工学历历史记录
        /// <summary>
        /// Sets probation values as of SJDate. Education comes from the first row returned for
        /// dates on or before SJDate. Failing that, a row is created from emp["学历"], dated the day
        /// before entry; with neither available, the method throws. Each category then reads its
        /// own table (3 or 96, 15, 16) keyed by education and stores probation wages and regional
        /// subsidies in vars.
        /// </summary>
        public bool G0301()
        {
            ExtProperty xlHistory = emp.GetExtPorperty("学历历史记录");
            if (xlHistory.Select("rq<='" + DateFormat.Format(SJDate, "yyyy-MM-dd") + "'") > 0)
            {
                xlHistory.First();
                VarsXueLi = (string)xlHistory["学历"];
                VarsXueLiQuDeSiJian = (DateTime)xlHistory["日期"];
            }
            else if ((string)emp["学历"]!="")
            {
                ListDictionary record = new ListDictionary();
                record["学历"]=emp["学历"];
                record["日期"] = ((DateTime)emp["进入单位时间"]).AddDays(-1);
                record["不计入工龄的年限"] = 0;
                xlHistory.AcceptSingleListDictionary(record, _Context);
                VarsXueLi = (string)record["学历"];
            }
            else
            {
                throw new Exception("必须提供 " + (string)emp["姓名"] + " 参加工作前学历记录！");
            }
            if (SenFen == "1")
            {
                #region 取参加工作时工资
                int tableId = 3;
                int gaoDing = (int)emp["硕博高定一级职务"];
                if (gaoDing == 1)
                    tableId = 96;
                string[] p = new string[1];
                p[0] = VarsXueLi;
                string dqLb = (string)emp.Department["所在地类型"];
                decimal t;
                VarsZhiWuGongZiDanCi = 0;
                VarsJiBie = 0;
                VarsZhiWuGongZiDaiYu = "";
                VarsDaoJiCa = 0;
                // 试用期限 is filled from the table only when neither a regularization date nor a
                // period was given, so NewEmployee_1 can schedule from it.
                if (ZuanZenSiJian == new DateTime(1900, 1, 1) && (int)emp["试用期限"] == 0)
                    emp["试用期限"] = helper.GetValue(tableId, SJDate, p, "试用期期限", _Context);
                // For 所在地类型 "1", office, step and level stay empty or 0, so AddGZList computes no
                // SenFen "1" wage until regularization. Other types take these values from the
                // table at once.
                if (dqLb == "1")
                {
                    t = (decimal)helper.GetValue(tableId, SJDate, p, "试用期地区差", _Context) / 0.1043m;
                    vars["试用期工资"] = helper.GetValue(tableId, SJDate, p, "试用期工资", _Context);
                }
                else
                {
                    VarsZhiWuGongZiDaiYu = (string)helper.GetValue(tableId, SJDate, p, "职务工资待遇", _Context);
                    VarsZhiWuGongZiDanCi = (int)helper.GetValue(tableId, SJDate, p, "职务工资档次", _Context);
                    VarsJiBie = (int)helper.GetValue(tableId, SJDate, p, "工资级别", _Context);
                    t = (decimal)helper.GetValue(tableId, SJDate, p, "试用期地区差", _Context) / 0.1043m;
                }
                vars["第一年地区差"] =
                   PublicDefine.ComputeDistSubsidy(t,
                   emp.Department["地区工资类别"].ToString(), _Context);
                VarsDiQuCa = (decimal)vars["第一年地区差"];
                // Also published through the static XinCanJiaDiQiCha, which all instances share
                // and which holds the value from the most recent call.
                XinCanJiaDiQiCha = VarsDiQuCa;
                #endregion
            }
            if (SenFen == "4")
            {
                int tableId = 15;
                string[] p = new string[1];
                p[0] = VarsXueLi;
                vars["第一年试用期工资"] = helper.GetValue(tableId, SJDate, p, "第一年工资", _Context);
                decimal t = (decimal)helper.GetValue(tableId, SJDate, p, "第一年地区差", _Context) / 0.1043m;
                vars["第一年地区差"] =
                    PublicDefine.ComputeDistSubsidy(t,
                    emp.Department["地区工资类别"].ToString(), _Context);
                vars["第二年试用期工资"] = helper.GetValue(tableId, SJDate, p, "第二年工资", _Context);
                t = (decimal)helper.GetValue(tableId, SJDate, p, "第一年地区差", _Context) / 0.1043m;
                vars["第二年地区差"] =
                    PublicDefine.ComputeDistSubsidy(t,
                    emp.Department["地区工资类别"].ToString(), _Context);
                VarsZhiWuGongZiDaiYu = "";
                VarsZhiWuGongZiDanCi = 0;
                VarsJiBie = 0;
                VarsDaoJiCa = 0;
            }
            if (SenFen == "5")
            {
                int tableId = 16;
                string[] p = new string[1];
                p[0] = VarsXueLi;
                VarsZhiWuGongZiDaiYu = "";
                VarsZhiWuGongZiDanCi = 0;
                VarsJiBie = 0;

                VarsDaoJiCa = 0;
                vars["试用期工资"] = helper.GetValue(tableId, SJDate, p, "试用期工资", _Context);
                decimal t = (decimal)helper.GetValue(tableId, SJDate, p, "试用期地区差", _Context) / 0.1043m;
                vars["第一年地区差"] =
                   PublicDefine.ComputeDistSubsidy(t,
                   emp.Department["地区工资类别"].ToString(), _Context);
                VarsDiQuCa = (decimal)vars["第一年地区差"];
            }
            return true;
        }

        #endregion
        #region G0302 军转干你的职率级历史记录
        /// <summary>
        /// Adjusts a transferred officer's placement. The level number rises by one unless it
        /// already equals table 90's 最高级别, the offset is cleared, and a step above 1 drops by one.
        /// If education is known, SJDate moves to the entry date and G0105 may raise the office
        /// from the last education row there; the JiBie window year is preserved around that call.
        /// It returns false if the office code ends numerically below the one held on entry.
        /// </summary>
        private bool G0302()
        {
            int dc = VarsZhiWuGongZiDanCi;
            int jb = VarsJiBie;
            string ZhiWuDaiYu=VarsZhiWuGongZiDaiYu;
            int ZuiGaoJiBie = (int)helper.GetValue(90, SJDate, new string[] { VarsZhiWuGongZiDaiYu }, "最高级别", _Context);
            if (jb != ZuiGaoJiBie)
                jb = VarsJiBie + 1;

            VarsDaoJiCa = 0;
            if (dc > 1)
                dc = VarsZhiWuGongZiDanCi - 1;
            VarsZhiWuGongZiDanCi = dc;
            VarsJiBie = jb;


            if (VarsXueLi != null)
            {
                SetSJDate(JinRuDanWeiSiJian);
                ExtProperty xlHistory = emp.GetExtPorperty("学历历史记录");
                xlHistory.Select("rq<='" + DateFormat.Format(SJDate, "yyyy-MM-dd") + "'");
                xlHistory.Last();
                VarsXueLi = (string)xlHistory["学历"];
                VarsXueLiQuDeSiJian = (DateTime) xlHistory["日期"];
                int jiBieNianFen = VarsJiBieGongZiChengZiYouXiaoQiSiNianFen;
                G0105();
                VarsJiBieGongZiChengZiYouXiaoQiSiNianFen = jiBieNianFen;
            }
            if(Int32.Parse(VarsZhiWuGongZiDaiYu)< Int32.Parse(ZhiWuDaiYu))
                return false;
            return true;
        }
        #endregion
        #region G0303 军转干，行政职务历史记录
        /// <summary>
        /// Places a military transferee. The grade code is taken from the last record's 军官等级, else
        /// 专业技术等级, else 文职干部等级, with empty values read as "00"; no grade returns false. Tables 97,
        /// 46, 44 and 90 give the local office, the amount, the level (keyed by VarsGongLin +
        /// VarsXueLin) and the level limits. The level is adjusted for tenure and capped at the
        /// level number held on entry, and the step comes from 80% of the amount. The change has
        /// reason "14" and takes effect on the entry date.
        /// </summary>
        private bool G0303()
        {
            string ZhengGan = "00";
            string JiShu = "00";
            string WenZhi = "00";
            string jguan = "00";
            int dc = 1;
            int dc1 = VarsZhiWuGongZiDanCi;
            int jb = VarsJiBie;
            DateTime jinRuTime = JinRuDanWeiSiJian;
            ExtProperty junDuiHis = emp.GetExtPorperty("军队转业人员职务历史记录");

            if (junDuiHis.Select("1=1") == 0)
                return false;
            junDuiHis.Last();
            ZhengGan = (string)junDuiHis["军官等级"];
            JiShu = (string)junDuiHis["专业技术等级"];
            WenZhi = (string)junDuiHis["文职干部等级"];
            if (ZhengGan == "")
                ZhengGan = "00";
            if (JiShu == "")
                JiShu = "00";
            if (WenZhi == "")
                WenZhi = "00";
            if ((ZhengGan == "00") && (JiShu == "00"))
                jguan = WenZhi;
            else if (ZhengGan == "00")
                jguan = JiShu;
            else
                jguan = ZhengGan;
            if (jguan == "00")
                return false;

            string zwdy = (string)helper.GetValue(97, jinRuTime, new string[] { jguan }, "地方职务", _Context);
            dc = (int)junDuiHis["转业职务工资档次"];
            decimal price = (decimal)helper.GetValue(46, jinRuTime, new string[] { jguan, dc.ToString() }, "金额", _Context);
            VarsJiBie = (int)helper.GetValueEx(44, TimeController.CurrentDate(_Context), new string[] { zwdy, (VarsGongLin + VarsXueLin).ToString() }, "级别", _Context);
            int ZuiDiJiBie = (int)helper.GetValue(90, TimeController.CurrentDate(_Context), new string[] { zwdy }, "最低级别", _Context);
            int ZuiGaoJiBie = (int)helper.GetValue(90, TimeController.CurrentDate(_Context), new string[] { zwdy }, "最高级别", _Context);
            ExtProperty zhiWuHis = emp.GetExtPorperty("职务历史记录");
            zhiWuHis.Select("rq<='" + DateFormat.Format(jinRuTime, "yyyy-MM-dd") + "'");
            zhiWuHis.Last();
            string dfDycode = (string)zhiWuHis["职务待遇"];
            junDuiHis.Last();
            DateTime lastAssignDate=jinRuTime;
            // Walks back from the last record until a numerically greater grade appears;
            // lastAssignDate ends as the 任职时间 of the earliest record in that run with the same
            // grade. Example: grades 05, 04, 04 from oldest to latest with jguan 04 stop at 05 and
            // keep the middle record's date.
            do
            {
                ZhengGan = (string)junDuiHis["军官等级"];
                JiShu = (string)junDuiHis["专业技术等级"];
                WenZhi = (string)junDuiHis["文职干部等级"];
                if (ZhengGan == "")
                    ZhengGan = "00";
                if (JiShu == "")
                    JiShu = "00";
                if (WenZhi == "")
                    WenZhi = "00";
                string code;
                if ((ZhengGan == "00") && (JiShu == "00"))
                    code = WenZhi;
                else if (ZhengGan == "00")
                    code = JiShu;
                else
                    code = ZhengGan;
                if (Int32.Parse(code) > Int32.Parse(jguan)) //新的现在任命高于以前任命，则退出
                {
                    break;
                }
                if (Int32.Parse(code) == Int32.Parse(jguan)) //新的现在任命等于以前任命，则取其职务任命时间
                    lastAssignDate = (DateTime)junDuiHis["任职时间"];
            }
            while (junDuiHis.Pre());
            int dateYears = jinRuTime.Year - lastAssignDate.Year;
            // With more than five years between that date and the entry year, and entry in 1998 or
            // later, two cases apply. A level number equal to the lowest drops by one; one equal
            // to the highest gets an offset of 1.
            if ((ZuiDiJiBie == VarsJiBie) && (dateYears > 5))
            {
                if (jinRuTime.Year >= 1998)
                    VarsJiBie--; //如果当前级别是相应政务级别的最低级别，并且任职时间超过5年(1998年后)，则升一级
            }
            else if ((ZuiGaoJiBie == VarsJiBie) && (dateYears > 5) && (jinRuTime.Year >= 1998))
                VarsDaoJiCa = 1;    //如果当前级别是相应政务级别的最高级别，并且任职时间超过5年(1998年后)，则升一级
            VarsJiBie = VarsJiBie < jb ? VarsJiBie : jb;
            decimal dfWage = price * 0.8m; //对应于地方的套改军官工资

            string[] para = new string[2];
            para[0] = dfDycode;
            para[1] = "0";
            DateTime wageDate;
            // The wage table is read at SJDate, except that in 2001 the 2006-07-01 table is used.
            if (SJDate.Year != 2001)
            {
                wageDate = SJDate;
            }
            else
            {
                wageDate = new DateTime(2006, 7, 1);
            }

            decimal basewageTemp2 = (decimal)helper.GetValue(1, wageDate, new string[] { dfDycode, "2" }, "职务工资", _Context);
            decimal basewageTemp1 = (decimal)helper.GetValue(1, wageDate, new string[] { dfDycode, "1" }, "职务工资", _Context);
            decimal basewageTemp3 = basewageTemp2 - basewageTemp1;
            // JiuGao receives the local amount minus half the width between steps 2 and 1. The
            // result may be at most 4 steps above the step held on entry: 3 on entry and 9 found
            // gives 7. vars["高出地方档次"] records the final difference.
            VarsZhiWuGongZiDanCi = (int)helper.JiuGao(1, wageDate, para, "职务工资", dfWage - basewageTemp3 / 2, _Context);
            if ((VarsZhiWuGongZiDanCi - dc1) > 4)
                VarsZhiWuGongZiDanCi = dc1 + 4;
            vars["高出地方档次"] = VarsZhiWuGongZiDanCi - dc1;
            vars["转业对应地方职务"] = dfDycode;
            VarsGanWeiGongZiYouXiuYouXiaoQiSiNianFen = jinRuTime.Year;
            VarsGanWeiGongZiChengZiYouXiaoQiSiNianFen = jinRuTime.Year;
            VarsGongZiBIanDongSiJian = jinRuTime;
            VarsGongZiBiaoZunZiXinSiJian = jinRuTime;
            VarsGongZiBianDongYuanyin = "14";
            return true;
        }
        #endregion
        #region G0305 清理职务历史纪录
        /// <summary>
        /// For SenFen "1", deletes every office history row whose 职务待遇 is not "00" to "10", so
        /// later office comparisons parse only those codes. After each deletion the cursor is moved
        /// back with Pre, or the select is re-run when there is no previous row, before the loop's
        /// next Next.
        /// </summary>
        public void ZiWuQingLi()
        {
            ExtProperty zhiWuHis = emp.GetExtPorperty("职务历史记录");
            zhiWuHis.Select("1=1");
            if (SenFen == "1")
                while (zhiWuHis.Next())
                {
                    string s = (string)zhiWuHis["职务待遇"];
                    bool blnFind = false;
                    switch (s)
                    {
                        case "00":
                        case "01":
                        case "02":
                        case "03":
                        case "04":
                        case "05":
                        case "06":
                        case "07":
                        case "08":
                        case "09":
                        case "10":
                            blnFind = true;
                            break;
                        default:
                            break;
                    }
                    if (!blnFind)
                    {
                        zhiWuHis.Delete(-1);
                        if (!zhiWuHis.Pre())
                            zhiWuHis.Select("1=1");
                    }
                }
        }
        #endregion
        #region G0304 调入人员职务记录
        /// <summary>
        /// Requires an office row on the exact entry date (a technical grade row for SenFen "4")
        /// and throws otherwise; SenFen "5" returns at once. Walking earlier rows from the latest
        /// backward, each numerically smaller code is raised to the entry code, and the first equal
        /// code ends the walk. Example: entry "05" with earlier rows "05", "03" (oldest to latest):
        /// "03" becomes "05", then the "05" row stops the walk.
        /// </summary>
        private void DiaoRuZiWu()
        {
            if (SenFen == "5")
                return;
            DateTime jinRuTime = JinRuDanWeiSiJian;
            ExtProperty zhiWuHis = null;
            if(SenFen=="4")
                zhiWuHis = emp.GetExtPorperty("行政技术工人技术等级历史记录");
            else
                zhiWuHis = emp.GetExtPorperty("职务历史记录");
            if (zhiWuHis.Select("rq='" + DateFormat.Format(jinRuTime, "yyyy-MM-dd") + "'") == 0)
                throw new Exception("行政职务历史纪录有错误！缺少" + emp["姓名"] + "的进入单位时职务记录");
            zhiWuHis.First();
            string dj = "";
            if(SenFen=="4")
                dj = (string)zhiWuHis["技术等级"];
            else
                dj = (string)zhiWuHis["职务待遇"];
            if (zhiWuHis.Select("rq<'" + DateFormat.Format(jinRuTime, "yyyy-MM-dd") + "'") > 0)
            {
                zhiWuHis.Last();
                do
                {
                    string djtemp;
                    if(SenFen=="4")
                        djtemp = (string)zhiWuHis["技术等级"];
                    else
                        djtemp = (string)zhiWuHis["职务待遇"];
                    if(SenFen=="4")
                    {
                        if (Int32.Parse(djtemp) < Int32.Parse(dj))
                            zhiWuHis["技术等级"] = dj; 
                    }
                    else
                    {
                        if (Int32.Parse(djtemp) < Int32.Parse(dj))
                            zhiWuHis["职务待遇"] = dj;
                    }
                    if(Int32.Parse(djtemp)==Int32.Parse(dj))
                        return;
                } while (zhiWuHis.Pre());
            }
        }
        #endregion
        #region G0305 职务历史纪录
        /// <summary>
        /// Replaces office history before the entry date with rows built from the military record.
        /// Existing earlier rows are deleted, and each military record becomes a row dated its
        /// 任职时间, with a code from ConvertZhiWu, added only if not already present. DiaoRuZiWu then
        /// lifts earlier codes to the entry code.
        /// </summary>
        private void AddJDZWList()
        {
            DateTime jinRuTime = JinRuDanWeiSiJian;
            ExtProperty zhiWuHis = emp.GetExtPorperty("职务历史记录");
            zhiWuHis.Select("rq<'" + DateFormat.Format(jinRuTime, "yyyy-MM-dd") + "'");
            while (zhiWuHis.First())
                zhiWuHis.Delete(-1);
            ExtProperty junDuiHis = emp.GetExtPorperty("军队转业人员职务历史记录");
            junDuiHis.Select("1=1");
            while (junDuiHis.Next())
            {
                ListDictionary record = new ListDictionary();
                record["日期"] = junDuiHis["任职时间"];
                record["职务名称"] = "";
                record["职务待遇"] = ConvertZhiWu((string)junDuiHis["军官等级"], (string)junDuiHis["专业技术等级"], (string)junDuiHis["文职干部等级"]);
                record["备注"] = junDuiHis["职务变动原因"];
                zhiWuHis.AcceptSingleListDictionaryIfNotExist(record, _Context);
            }
            DiaoRuZiWu();
        }
        #endregion
        /// <summary>
        /// Picks strJ1 if it is not "00", else strJ2 if it is not "00", else strJ3. It then maps
        /// "10" to "09" and "11" to "10", so ("00", "11", "05") gives "10".
        /// </summary>
        private string ConvertZhiWu(string strJ1, string strJ2, string strJ3)
        {
            string result;
            if ((strJ1 == "00") && (strJ2 == "00"))
                result = strJ3;
            else if (strJ1 == "00")
                result = strJ2;
            else
                result = strJ1;
            if (result == "10")
                result = "09";
            if (result == "11")
                result = "10";
            return result;
        }
        #region 事记录
        /// <summary>
        /// Queues an event under its date plus a priority suffix. Because SortedList compares the
        /// string keys, events on one day run in this code order: unlisted codes such as "99", "08"
        /// and "18" (suffix 00), then "01", "07", "06", "04", "02", "03", "05". An assessment on
        /// 2015-01-01 ("2015010101") runs before its floating check ("2015010104"). A repeated key
        /// has its code replaced. Every key F0107A adds while replaying sorts after the current
        /// one, which keeps sjIndex valid.
        /// </summary>
        private void AddSJ(SortedList sl, DateTime date, string SJCode)
        {
            string t = DateFormat.Format(date, "yyyyMMdd");
            switch (SJCode)
            {
                case "01":
                    t = t + "01";   //考核 
                    break;
                case "02":
                    t = t + "05";   /*职务历史记录 06工资变动标准的生效和失效时间*/
                    break;
                case "03":
                    t = t + "06";   /*学历历史记录*/
                    break;
                case "04":
                    t = t + "04";   /*浮动工资变动记录起始时间 工资变动标准生效失效时间*/
                    break;
                case "05":
                    t = t + "07";   /*奖励历史记录*/
                    break;
                case "06":
                    t = t + "03";   /*国家标准工资变动时间*/
                    break;
                case "07":
                    t = t + "02";   /*十月晋升本档*/
                    break;
                default:
                    t = t + "00";
                    break;
            }
            if (!sl.Contains(t))
                sl.Add(t, SJCode);
            else
                sl[t] = SJCode;
        }
        #endregion
        #region 初始化
        /// <summary>
        /// Prepares service counts from the assessment history. Rows with kaohe=6 before 2006 add
        /// to VarsZhongDuanGongLin, and rows with kaohe 4 or 5 before 2006 set VarsBuKaoHe; both
        /// are later subtracted in F0101. VarsGongLin = first-row year - start year + 参加工作前工龄 -
        /// interrupted years + 1, for example 2008 - 2005 + 2 - 1 + 1 = 5.
        /// </summary>
        private bool Init()
        {
            VarsGangZiYouXiaoFou = 1;
            ExtProperty khHistory = emp.GetExtPorperty("考核结果历史记录");
            int bkh = 0;
            // Each count is obtained by stepping Next through the selected rows.
            if (khHistory.Select("( kaohe=6 ) and khnd<2006") > 0)
            {
                while (khHistory.Next())
                    bkh++;
                VarsZhongDuanGongLin = VarsZhongDuanGongLin + bkh;
            }
            bkh = 0;
            if (khHistory.Select("( kaohe=4 or kaohe =5 ) and khnd<2006") > 0)
            {
                while (khHistory.Next())
                    bkh++;
                VarsBuKaoHe = bkh;
            }
            if (khHistory.Select("1=1") > 0)
            {
                khHistory.First();
                int khnd = (int)khHistory["考核年度"];
                VarsGongLin = khnd - CanJiaGongZuoSiJian.Year + (int)emp["参加工作前工龄"] - VarsZhongDuanGongLin + 1;
                return false;
            }
            return false;
        }
        #endregion
        #region 重座事记录顺序
        /// <summary>
        /// Replays queued events up to dtmEnd. The first call collects events dated from DteBegin
        /// to today from each history, recomputes VarsXueLin from earlier education and reads the
        /// floating-wage record; later calls skip this. Each event sets SJDate, runs its rule and
        /// ends with AddGZList. The loop stops at the first event after dtmEnd and steps sjIndex
        /// back so a later call resumes there. If that event is also after today, it becomes a
        /// future task.
        /// </summary>
        private bool F0107A(DateTime dtmEnd)
        {
            SortedList sl = sjList;
            ExtProperty zhiWuHis = null;
            if(SenFen=="4")
                zhiWuHis=emp.GetExtPorperty("行政技术工人技术等级历史记录");
            else
                zhiWuHis=emp.GetExtPorperty("职务历史记录");
            ExtProperty jlHistory = emp.GetExtPorperty("奖励历史记录");
            ExtProperty xlHistory = emp.GetExtPorperty("学历历史记录");
            ExtProperty khHistory = emp.GetExtPorperty("考核结果历史记录");
            ExtProperty tsHistory = emp.GetExtPorperty("特殊工资变动历史记录");
            ExtProperty shiyuejj = emp.GetExtPorperty("一年优晋升历史记录");
            ExtProperty jcHistory = emp.GetExtPorperty("降级处分历史记录");
            ExtProperty fdgz = emp.GetExtPorperty("浮动工资历史记录");
            DateTime dtmToday = TimeController.CurrentDate(_Context);

            string dtmKey, strSJCode, strBz;
            int intNjYear;
            if (blnSJ == false)
            {
                dtmBegin = DteBegin;  //如果转正没录，则这儿仍然会录入开始日期。
                if (zhiWuHis.Select("rq>='" + DateFormat.Format(dtmBegin, "yyyy-MM-dd") + "' and rq<='" + DateFormat.Format(dtmToday, "yyyy-MM-dd") + "'") > 0)
                    while (zhiWuHis.Next())
                        AddSJ(sl, (DateTime)zhiWuHis["日期"], "02");
                if ((jlHistory.Select("rq>='" + DateFormat.Format(dtmBegin, "yyyy-MM-dd") + "' and rq<='" + DateFormat.Format(dtmToday, "yyyy-MM-dd") + "'") > 0))
                    while (jlHistory.Next())
                        AddSJ(sl, (DateTime)jlHistory["日期"], "05");
                // Only education before dtmBegin is summed here. Education on or after that date
                // is added when its "03" event runs.
                xlHistory.Select("rq<'" + DateFormat.Format(dtmBegin, "yyyy-MM-dd") + "'");
                VarsXueLin = 0;
                while (xlHistory.Next())
                    if (Int32.Parse((string)xlHistory["学历"]) >= 9)
                        if ((int)xlHistory["不计入工龄的年限"] > 0)
                            VarsXueLin += (int)xlHistory["不计入工龄的年限"];
                if ((xlHistory.Select("rq>='" + DateFormat.Format(dtmBegin, "yyyy-MM-dd") + "' and rq<='" + DateFormat.Format(dtmToday, "yyyy-MM-dd") + "'") > 0))
                    while (xlHistory.Next())
                        AddSJ(sl, (DateTime)xlHistory["日期"], "03");
                if ((khHistory.Select("khnd>=" + dtmBegin.Year + " and khnd<=" + dtmToday.Year) > 0))
                {
                    int cjgzYear = CanJiaGongZuoSiJian.Year;
                    while (khHistory.Next())
                    {
                        // Assessment years before the start year are skipped. The rest are queued
                        // on 1 January of the following year, so 2014 runs at 2015-01-01.
                        if ((int)khHistory["考核年度"] < cjgzYear)
                            continue;
                        AddSJ(sl, new DateTime((int)khHistory["考核年度"] + 1, 1, 1), "01");
                    }
                }

                if ((tsHistory.Select("rq>='" + DateFormat.Format(dtmBegin, "yyyy-MM-dd") + "' and rq<='" + DateFormat.Format(dtmToday, "yyyy-MM-dd") + "'") > 0))
                    while (tsHistory.Next())
                        AddSJ(sl, (DateTime)tsHistory["日期"], "99");
                if ((shiyuejj.Select("nf>=" + dtmBegin.Year + " and nf<=" + dtmToday.Year) > 0))
                    while (shiyuejj.Next())
                        AddSJ(sl, new DateTime((int)shiyuejj["年份"], 1, 1), "07");
                if ((jcHistory.Select("rq>='" + DateFormat.Format(dtmBegin, "yyyy-MM-dd") + "' and rq<='" + DateFormat.Format(dtmToday, "yyyy-MM-dd") + "'") > 0))
                    while (jcHistory.Next())
                        AddSJ(sl, (DateTime)jcHistory["日期"], "18");

                if ((fdgz.Select("rq>='" + DateFormat.Format(dtmBegin, "yyyy-MM-dd") + "' and rq<='" + DateFormat.Format(dtmToday, "yyyy-MM-dd") + "'") > 0))
                {
                    // Only the first floating-wage record in the range is used.
                    fdgz.First();
                    VarsFuDongGongZiQiSiSiJian = (DateTime)fdgz["浮动工资起始时间"];
                    VarsFuDongDanCi = (int)fdgz["浮动工资档次"];
                    VarsFuDongZhangGuDingNianXiang = (int)fdgz["浮动转固定年限"];
                }
                blnSJ = true;
            }
            while (sjIndex < (sjList.Count-1))
            {
                sjIndex++;
                dtmKey = (string)sl.GetKey(sjIndex);
                dtmKey = dtmKey.Substring(0, 8);
                SetSJDate(DateFormat.Format(dtmKey, "yyyyMMdd"));
                strSJCode = (string)sl.GetByIndex(sjIndex);
                // Codes without a label below, such as "07", "08" and "18", get an empty task
                // text.
                if (SJDate > dtmEnd)
                {
                    if (SJDate > dtmToday)
                    {
                        switch (strSJCode)
                        {
                            case "99":
                                strBz = "特殊变动";
                                break;
                            case "01":
                                strBz = "正常晋升";
                                break;
                            case "02":
                                strBz = "职务变动";
                                break;
                            case "03":
                                strBz = "学历变动";
                                break;
                            case "04":
                                strBz = "浮动转固定";
                                break;
                            case "05":
                                strBz = "奖励";
                                break;
                            case "06":
                                strBz = "十月晋升";
                                break;
                            default:
                                strBz = "";
                                break;
                        }
                        AddFutureTask(SJDate, strBz);
                    }
                    // Stepping back leaves this event unprocessed for a later call.
                    sjIndex--;
                    break;
                }
                switch (strSJCode)
                {
                    case "99":
                        tsHistory.Select("rq='" + DateFormat.Format(SJDate, "yyyy-MM-dd") + "'");
                        tsHistory.First();
                        G0110((int)tsHistory["职务工资变动档次"]);
                        break;
                    case "02":
                        zhiWuHis.Select("rq='" + DateFormat.Format(SJDate, "yyyy-MM-dd") + "'");
                        zhiWuHis.First();
                        // Rows with 变动原因 "2" are ignored, as are non-technician codes above 10. A
                        // numerically smaller new code goes to G0102 and a larger one to G0103, so
                        // "07" to "06" calls G0102. An equal code, or no current office, changes
                        // nothing.
                        if ((string)zhiWuHis["变动原因"] != "2")
                        {
                            string newOff="";

                            if (SenFen == "4")
                                newOff=(string)zhiWuHis["技术等级"];
                            else
                                newOff=(string)zhiWuHis["职务待遇"];
                               
                            if (SenFen != "4" && Int32.Parse(newOff) > 10)
                                break;
                            string oldOff = VarsZhiWuGongZiDaiYu;
                            if (oldOff != "" && Int32.Parse(newOff) < Int32.Parse(oldOff))
                                G0102(oldOff, newOff);
                            if (oldOff != "" && Int32.Parse(newOff) > Int32.Parse(oldOff))
                                G0103(oldOff, newOff);
                        }
                        break;
                    case "03":
                        xlHistory.Select("rq='" + DateFormat.Format(SJDate, "yyyy-MM-dd") + "'");
                        xlHistory.First();
                        VarsXueLi = (string)xlHistory["学历"];
                        VarsXueLiQuDeSiJian= (DateTime) xlHistory["日期"];
                        // The excluded years of the new education are added to VarsXueLin before
                        // G0105 checks for a better office.
                        VarsXueLin = VarsXueLin + (int)xlHistory["不计入工龄的年限"];
                        G0105();
                        break;
                    case "04":
                        G0106();
                        break;
                    case "05":
                        jlHistory.Select("rq='" + DateFormat.Format(SJDate, "yyyy-MM-dd") + "'");
                        jlHistory.First();
                        G0104((string)jlHistory["奖励代码"]);
                        break;
                    case "06":
                        G0113();
                        break;
                    case "07":
                        // A "07" event is handled twice. On 1 January it re-queues itself for 2
                        // October of the following year, or 1995-10-02 for 1994 and 1995. The
                        // October pass then calls G0112 with 年份 from the row left current by the
                        // latest January select of shiyuejj.
                        if (SJDate.Month == 1)
                        {
                            shiyuejj.Select("nf=" + SJDate.Year);
                            shiyuejj.First();
                            intNjYear = (int)shiyuejj["年份"];
                            if (intNjYear == 1994 || intNjYear == 1995)
                                // 执行了此段表示优秀记录可能是94,95年的，他们是算95年10月2日晋升的
                                AddSJ(sl, (new DateTime(1995, 10, 2)), "07");
                            else
                                AddSJ(sl, (new DateTime(intNjYear + 1, 10, 2)), "07");
                        }
                        else
                        {
                            intNjYear = (int)shiyuejj["年份"];
                            G0112(intNjYear);
                        }
                        break;
                    case "08":
                        G0114();
                        break;
                    case "01":
                        khHistory.Select("khnd=" + (SJDate.Year - 1));
                        khHistory.First();
                        // G0101's result decides the follow-ups. Negative results add a year to
                        // the floating wait; 2 or 3 queue a step on 1 October ("06"); 4 or 5 queue
                        // a level on 2 October ("08"); 6 or 7 queue both; 1 queues nothing.
                        switch (G0101())
                        {
                            case -3:
                                VarsFuDongDanCiSunYanNianXiang = VarsFuDongDanCiSunYanNianXiang + 1;
                                break;
                            case -2:
                                VarsFuDongDanCiSunYanNianXiang = VarsFuDongDanCiSunYanNianXiang + 1;
                                break;
                            case -1:
                                VarsFuDongDanCiSunYanNianXiang = VarsFuDongDanCiSunYanNianXiang + 1;
                                break;
                            case 1:
                                break;
                            case 2:
                                AddSJ(sl, new DateTime(SJDate.Year, 10, 1), "06");
                                break;
                            case 3:
                                AddSJ(sl, new DateTime(SJDate.Year, 10, 1), "06");
                                break;
                            case 4:
                                AddSJ(sl, new DateTime(SJDate.Year, 10, 2), "08");
                                break;
                            case 5:
                                AddSJ(sl, new DateTime(SJDate.Year, 10, 2), "08");
                                break;
                            case 6:
                                AddSJ(sl, new DateTime(SJDate.Year, 10, 1), "06");
                                AddSJ(sl, new DateTime(SJDate.Year, 10, 2), "08");
                                break;
                            case 7:
                                AddSJ(sl, new DateTime(SJDate.Year, 10, 1), "06");
                                AddSJ(sl, new DateTime(SJDate.Year, 10, 2), "08");
                                break;
                        }
                        // Every assessment also queues a floating-step check on the same day; its
                        // suffix "04" places it after the assessment.
                        AddSJ(sl, new DateTime(SJDate.Year, 1, 1), "04");
                        break;
                    case "18":
                        jcHistory.Select("rq='" + DateFormat.Format(SJDate, "yyyy-MM-dd") + "'");
                        jcHistory.First();
                        G0115((int)jcHistory["降低级别数"]);
                        break;
                }
                AddGZList();
            }
            return true;
        }
        #endregion
        #region AddGZList
        /// <summary>
        /// Records the current state as a GZItem. Nothing is recorded while the change reason is
        /// empty or null, or while either change date is 1900-01-01. Wage amounts are read at the
        /// item's effective date from the category's tables: 114 and 115 for SenFen "1", 117 and
        /// 118 for "4", and 119 for "5" with no level wage. They are read only when the step is
        /// positive and, for "1" and "4", the office is set.
        /// </summary>
        public void AddGZList()
        {
            GZItem gzTemp = new GZItem();
            gzTemp.Bdyy = this.VarsGongZiBianDongYuanyin;
            if ((gzTemp.Bdyy != "") && (!((VarsGongZiBIanDongSiJian == new DateTime(1900, 1, 1)) || (VarsGongZiBiaoZunZiXinSiJian == new DateTime(1900, 1, 1)) || (VarsGongZiBianDongYuanyin == null))))
            {
                #region 处理前一时间的重复变动
                gzTemp.BDDate = VarsGongZiBIanDongSiJian;
                gzTemp.ZXDate = VarsGongZiBiaoZunZiXinSiJian;
                gzTemp.JiBie = VarsJiBie;
                gzTemp.DaoJi = VarsDaoJiCa;
                gzTemp.DanCi = VarsZhiWuGongZiDanCi;
                gzTemp.Zwdy = VarsZhiWuGongZiDaiYu;
                gzTemp.ZcbdXXYY = VarsZhenCanJinSenXianXiYuanYin;
                gzTemp.GangZi=VarsGangZiYouXiaoFou;
                gzTemp.FuDong=VarsFuDongDanCi;
                gzTemp.NinDao = VarsNinDao;
                #region VarsZhenCanJinSenXianXiYuanYin
                // Items with reason "01" carry the detail code, defaulting to "00000"; items with
                // any other reason carry an empty one.
                if (gzTemp.Bdyy == "01")
                {
                    if ((gzTemp.ZcbdXXYY == null) || (gzTemp.ZcbdXXYY == ""))
                        gzTemp.ZcbdXXYY = "00000";
                }
                else
                    gzTemp.ZcbdXXYY = "";
                #endregion
                // Except for the first item, items effective on the entry date and reason "09", an
                // item is dropped when it equals the previous one in office, step, level, offset,
                // GangZi and floating steps. The Vars fields keep their last reason, so repeated
                // calls without a change add nothing.
                if ((GZList.Count > 0) && (gzTemp.ZXDate != JinRuDanWeiSiJian) && (gzTemp.Bdyy != "09"))
                {
                    bool equal = true;
                    GZItem lastgzTemp = (GZItem)this.GZList[GZList.Count - 1];
                    if (lastgzTemp.Zwdy != gzTemp.Zwdy)
                        equal = false;
                    if (lastgzTemp.DanCi != gzTemp.DanCi)
                        equal = false;
                    if (lastgzTemp.JiBie != gzTemp.JiBie)
                        equal = false;
                    if (lastgzTemp.DaoJi != gzTemp.DaoJi)
                        equal = false;
                    if (lastgzTemp.GangZi!=gzTemp.GangZi)
                        equal = false;
                    if (lastgzTemp.FuDong != gzTemp.FuDong)
                        equal = false;
                    if (equal) //无变动
                        return;
                    // A changed item that is not effective after the previous one, and has a
                    // different reason, is moved to the day after it. For example, a previous item
                    // on 2015-04-01 with reason "02" and a new one on 2015-04-01 with reason "01"
                    // give 2015-04-02.
                    if ((!equal) && (lastgzTemp.ZXDate >= gzTemp.ZXDate) && (lastgzTemp.Bdyy != gzTemp.Bdyy))
                        gzTemp.ZXDate = lastgzTemp.ZXDate.AddDays(1);
                }
                #endregion
                #region 确定工资
                if ((SenFen == "1") && (gzTemp.DanCi > 0) && ((gzTemp.Zwdy != "")))
                {
                    gzTemp.ZiWuGongZi = (decimal)helper.GetValueEx(114, gzTemp.ZXDate, new string[] { gzTemp.Zwdy, gzTemp.NinDao.ToString() }, "职务工资", _Context);
                    gzTemp.JiBieGongZi = (decimal)helper.GetValueEx(115, gzTemp.ZXDate, new string[] { gzTemp.JiBie.ToString(), gzTemp.DanCi.ToString() }, "级别工资", _Context);
                }
                if ((SenFen == "4") && (gzTemp.DanCi > 0) && ((gzTemp.Zwdy != "")))
                {
                    gzTemp.ZiWuGongZi = (decimal)helper.GetValueEx(117, gzTemp.ZXDate, new string[] { gzTemp.Zwdy, (gzTemp.DanCi + gzTemp.FuDong).ToString() }, "技术工人岗位工资", _Context);
                    gzTemp.JiBieGongZi = (decimal)helper.GetValueEx(118, gzTemp.ZXDate, new string[] { gzTemp.Zwdy }, "技术等级工资", _Context);
                }
                if ((SenFen == "5") && (gzTemp.DanCi > 0))
                {
                    gzTemp.ZiWuGongZi = (decimal)helper.GetValueEx(119, gzTemp.ZXDate, new string[] { "01", (gzTemp.DanCi + gzTemp.FuDong).ToString() }, "普通工人岗位工资", _Context);
                    gzTemp.JiBieGongZi = 0.0M;
                }
                #endregion
                GZList.Add(gzTemp);
            }
        }
        /// <summary>
        /// One recorded state: change and effective dates, placement values, reason, detail code,
        /// leader flag, and the two wage amounts AddGZList looked up for it.
        /// </summary>
        private class GZItem
        {
            public DateTime ZXDate;
            public DateTime BDDate;
            public string Zwdy;
            public int DanCi;
            public int JiBie;
            public int DaoJi;
            public int GangZi;
            public string Bdyy;
            public int FuDong;
            public decimal ZiWuGongZi;
            public decimal JiBieGongZi;
            public string ZcbdXXYY = "00000";
            public int NinDao = 0;
        }
        #endregion
        #region AddFutureTask
        /// <summary>
        /// Keeps only the earliest pending task. A date later than the stored one is ignored, an
        /// earlier one replaces both date and text, and an equal one appends its text with ";". For
        /// example, "首次晋升" then "转正" on the same date gives "首次晋升;转正". While the stored date is
        /// 1900-01-01, the text is appended to any existing text, which starts empty.
        /// </summary>
        private void AddFutureTask(DateTime rq, string content)
        {
            DateTime reDate = VarsYuDingRenWuRiQi;
            if ((reDate == new DateTime(1900, 1, 1)) || (reDate >= rq))
            {
                VarsYuDingRenWuRiQi = rq;
                if ((reDate == rq) || (reDate == new DateTime(1900, 1, 1)))
                {
                    string txt = VarsYuDingRenWuLeiRong;
                    if (txt != "")
                        VarsYuDingRenWuLeiRong = txt + ";" + content;
                    else
                        VarsYuDingRenWuLeiRong = content;
                }
                else
                    VarsYuDingRenWuLeiRong = content;
            }
        }
        #endregion
        /// <summary>
        /// Wraps all writes in one Update: BeginUpdate, the per-item writes, then EndUpdate. Any
        /// exception cancels the update and is rethrown with the employee's name and id.
        /// </summary>
        private void SaveToDB()
        {
            Update update = new Update(_Context, new EtypeSelection("*1").AllEtypes);
            try
            {
                update.BeginUpdate();
                SaveToDB(update);
                update.EndUpdate();
            }
            catch (Exception e)
            {
                update.CancelUpdate();
                throw new Exception("保存" + (string)emp["姓名"] + "(" + emp.EmpID + ")工资核算信息出现错误", e);
            }
        }
        /// <summary>
        /// For each GZItem in order, creates a new Employee, passes this instance and the update to
        /// SetEnv, and writes the final Vars values together with that item's two wage amounts. The
        /// Vars values are the same on every pass; only the amounts differ. An empty 执行职务 is first
        /// filled from the current office and leader flag.
        /// </summary>
        private void SaveToDB(Update update)
        {
            for (int i = 0; i < this.GZList.Count; i++)
            {
                GZItem gzTemp = (GZItem)this.GZList[i];
                if (varsZiWuGongZiZiXinZiWu == "")
                {
                    varsZiWuGongZiZiXinZiWu = VarsZhiWuGongZiDaiYu;
                    varsZiWuGongZiZiXinNingDao = VarsNinDao;
                }
                Employee tmpEmp = new Employee(emp.EmpID);
                tmpEmp.SetEnv(this, update, new Salary.Common.Time.TimeScope(_Context));
                tmpEmp.BeginUpdate();
                tmpEmp["新档次"] = VarsZhiWuGongZiDanCi;
                tmpEmp["新级别"] = VarsJiBie;
                tmpEmp["职务工资执行职务"] = varsZiWuGongZiZiXinZiWu;
                tmpEmp["职务工资待遇"] = VarsZhiWuGongZiDaiYu;
                tmpEmp["是否领导职务"] = varsZiWuGongZiZiXinNingDao;
                tmpEmp["新职务工资"] = gzTemp.ZiWuGongZi;
                tmpEmp["新级别工资"] = gzTemp.JiBieGongZi;
                tmpEmp.EndUpdate();
            }
        }

        #region F0101老工资转入新工资规定
        /// <summary>
        /// Converts someone who started before 2006-07-01. VarsXueLin sums the excluded years of
        /// education before that date with code 9 or more. intGongLing = 2006 - start year +
        /// 参加工作前工龄 - interrupted years + 1 - not-assessed years, so a 1990 start with 0, 1 and 2
        /// gives 14. It dispatches by SenFen; any other category returns false and sets nothing.
        /// </summary>
        public bool F0101()
        {
            ExtProperty xlHistory = emp.GetExtPorperty("学历历史记录");
            xlHistory.Select("rq<'2006-07-01'");
            VarsXueLin = 0;
            while (xlHistory.Next())
                if (Int32.Parse((string)xlHistory["学历"]) >= 9)
                    if ((int)xlHistory["不计入工龄的年限"] > 0)
                        VarsXueLin += (int)xlHistory["不计入工龄的年限"];
            intGongLing = 2006 - ((DateTime)emp["参加工作时间"]).Year + (int)emp["参加工作前工龄"] - VarsZhongDuanGongLin + 1 - VarsBuKaoHe;
            if (SenFen == "1")
                return F0101A();
            else if (SenFen == "4")
                return F0101B();
            else if (SenFen == "5")
                return F0101C();
            return false;
        }
        #endregion
        #region F0101A
        public bool F0101A()
        {
            return F0101A_2_x(true);
        }
        #endregion
        #region F0101C
        public bool F0101C()
        {
            return F0101C_2();
        }
        #endregion
        #region F0101B 工改前专业技术人员
        public bool F0101B()
        {
            return F0101B_2();
        }
        #endregion
        #region F0101D
        public bool F0101D()
        {
            return F0101A_2_x(false);
        }
        #endregion
        #region F0101A_2_x
        /// <summary>
        /// Converts from the last office before 2006-07-01 and the one before it, counting years
        /// held inclusively (2003 gives 4). Education comes from the last row before that date, or
        /// from emp["学历"] when blnXueLi is false. G0202 sets level and step, the office becomes
        /// both the held and the executing office, and TaoGaiWanCheng stamps the change. It throws
        /// when no office row exists before 2006-07-01.
        /// </summary>
        private bool F0101A_2_x(bool blnXueLi)
        {/*按2006-7-1时的职务、任职年限及工龄套改*/
            string strOffice2 = "";
            int iOfficeYear2 = 0;
            ExtProperty zhiWuHis = emp.GetExtPorperty("职务历史记录");
            if (zhiWuHis.Select("rq<'2006-07-01'") == 0)
                throw new Exception("必须提供 " + (string)emp["姓名"] + " 2006年7月1日前的职务记录！");
            zhiWuHis.Last();
            string strOffice = (string)zhiWuHis["职务待遇"];
            int iOfficeYear = 2006 - ((DateTime)zhiWuHis["日期"]).Year + 1;
            VarsNinDao = (int)zhiWuHis["是否领导职务"];
            if (zhiWuHis.Pre())
            {
                strOffice2 = (string)zhiWuHis["职务待遇"];
                iOfficeYear2 = 2006 - ((DateTime)zhiWuHis["日期"]).Year + 1;
            }
            if (blnXueLi)
            {
                ExtProperty xlHistory = emp.GetExtPorperty("学历历史记录");
                if (xlHistory.Select("rq<'2006-07-01'") > 0)
                {
                    xlHistory.Last();
                    VarsXueLi = (string)xlHistory["学历"];
                    VarsXueLiQuDeSiJian = (DateTime)xlHistory["日期"];
                }
            }
            else
                VarsXueLi = (string)emp["学历"];
            G0202(strOffice, strOffice2, iOfficeYear, iOfficeYear2);
            VarsZhiWuGongZiDaiYu = strOffice;
            varsZiWuGongZiZiXinZiWu = strOffice;
            varsZiWuGongZiZiXinNingDao = VarsNinDao;
            return TaoGaiWanCheng();
        }
        #endregion
        #region 套改完成
        /// <summary>
        /// Stamps the conversion: the offset is cleared, GangZi becomes 1, the reason is "15", and
        /// both dates become SJDate, which NewEmployee sets to 2006-07-01.
        /// </summary>
        private bool TaoGaiWanCheng()
        {/*套改完成：2006-7-1起执行*/
            VarsDaoJiCa = 0;
            VarsGangZiYouXiaoFou = 1;
            VarsGongZiBIanDongSiJian = SJDate;
            VarsGongZiBiaoZunZiXinSiJian = SJDate;
            VarsGongZiBianDongYuanyin = "15";
            return true;
        }
        #endregion
        #region F0101B_2
        /// <summary>
        /// Technicians convert from the last technical grade before 2006-07-01, with its years
        /// counted inclusively. There is no second grade, and the grade is stored as the office
        /// with level 0.
        /// </summary>
        private bool F0101B_2()
        {/*技术工人按2006-7-1时的技术等级套改*/
            ExtProperty djHistory = emp.GetExtPorperty("行政技术工人技术等级历史记录");
            if (djHistory.Select("rq<'2006-07-01'") == 0)
                throw new Exception("必须提供 " + (string)emp["姓名"] + " 2006年7月1日前的技术等级记录！");
            djHistory.Last();
            string strGrade = (string)djHistory["技术等级"];
            G0202(strGrade, "", 2006 - ((DateTime)djHistory["日期"]).Year + 1, 0);
            VarsZhiWuGongZiDaiYu = strGrade;
            VarsJiBie = 0;
            return TaoGaiWanCheng();
        }
        #endregion
        #region F0101C_2
        /// <summary>
        /// Ordinary workers convert by service years only, using key "01"; the stored office stays
        /// empty and the level is 0.
        /// </summary>
        private bool F0101C_2()
        {/*普通工人按工龄套改*/
            G0202("01", "", 0, 0);
            VarsZhiWuGongZiDaiYu = "";
            VarsJiBie = 0;
            return TaoGaiWanCheng();
        }
        #endregion
        #region F0101C_1
        private bool F0101C_1()
        {/*征求意见工资待遇起始时间 2006-7-1*/
            G0201("","");
            return true;
        }
        #endregion
        #region G0201
        /// <summary>
        /// Stores emp["93工改前工资额"] from table 11, keyed by office ("16" or "17" for SenFen "4" or
        /// "5") and a start-year bucket from "1" to "8"; 1985 falls in "7". For SenFen "1" with
        /// education 10 or more and a start year from 1983 to 1987, the bucket drops by one when
        /// the office matches the table value for that education. Codes "11" to "15" are compared
        /// with table 95 after subtracting 10, and codes "01" to "10" with table 3. Office "12"
        /// with table 95 giving "2" turns "7" into "6".
        /// </summary>
        public bool G0201(string Office, string XueLi)
        {  /*征求意见工资待遇起始时间 2006-7-1*/
	        #region 参加工作年月 --> 新工资待遇方案中确定的工龄级档
            int year = ((DateTime)emp["参加工作时间"]).Year;
            string[] p = new string[2];
            if (year <= 1956)
                p[1] = "1";
            if ((year >= 1957) && (year <= 1960))
                p[1] = "2";
            if ((year >= 1961) && (year <= 1966))
                p[1] = "3";
            if ((year >= 1967) && (year <= 1972))
                p[1] = "4";
            if ((year >= 1973) && (year <= 1978))
                p[1] = "5";
            if ((year >= 1979) && (year <= 1982))
                p[1] = "6";
            if ((year >= 1983) && (year <= 1988))
                p[1] = "7";
            if ((year >= 1989))
                p[1] = "8";
            if (SenFen == "1")
                p[0] = Office;
            if (SenFen == "4")
                p[0] = "16";
            if (SenFen == "5")
                p[0] = "17";
            if (SenFen == "1")
                if (Int32.Parse(XueLi) >= 10)
                    if ((year > 1982) && (year < 1988))
                        switch (Office)
                        {
                            case "11":
                            case "12":
                            case "13":
                            case "14":
                            case "15":
                                int oldOfficeID = Int32.Parse((string)helper.GetValue(95, new DateTime(2006, 7, 1), new string[] { XueLi }, "专业技术职务等级", _Context));
                                if ((Int32.Parse(Office) - 10) == oldOfficeID)
                                    if ((year > 1982) && (year < 1988))
                                        if (Int32.Parse(p[1]) > 1)
                                            p[1] = (Int32.Parse(p[1]) - 1).ToString();
                                break;
                            case "01":
                            case "02":
                            case "03":
                            case "04":
                            case "05":
                            case "06":
                            case "07":
                            case "08":
                            case "09":
                            case "10":
                                int officeID = Int32.Parse((string)helper.GetValue(3, new DateTime(2006, 7, 1), new string[] { XueLi }, "职务工资待遇", _Context));
                                if (Int32.Parse(Office) == officeID)
                                    if ((year > 1982) && (year < 1988))
                                        if (Int32.Parse(p[1]) > 1)
                                            p[1] = (Int32.Parse(p[1]) - 1).ToString();
                                break;
                            default:
                                break;
                        }
            emp["93工改前工资额"] = (decimal)helper.GetValue(11, TimeController.CurrentDate(_Context), p, "金额", _Context);
            return true;
            #endregion
        }
        #endregion
        #region G0202
        /// <summary>
        /// Sets the converted step from service years, LastYears = intGongLing + VarsXueLin, and
        /// years in office; for SenFen "1" it also sets the level. SenFen "1" reads level and step
        /// from table 120, and the level wage from table 115, for each office. If the second office
        /// was held 11 or more years, a level number not below the second's becomes one less than
        /// it, and JiuGao re-picks the step at the higher wage; otherwise the step is re-picked
        /// only when the second wage is higher. Levels 20 and 19 give 18.
        /// </summary>
        public bool G0202(string Office1, string Office2, int OfficeYear1, int OfficeYear2)
        {
            int LastYears = 0;
            LastYears = intGongLing + VarsXueLin;

            #region 专家技术工人
            if (SenFen == "1")
            {
                string[] p = new string[3];
                p[0] = Office1;
                p[1] = LastYears.ToString();
                p[2] = OfficeYear1.ToString();
                int levelA = (int)helper.GetValueEx(120, TimeController.CurrentDate(_Context), p, "级别", _Context);
                int wageLevelA = (int)helper.GetValue(120, TimeController.CurrentDate(_Context), p, "档次", _Context);
                p = new string[2];
                p[0] = levelA.ToString();
                p[1] = wageLevelA.ToString();
                decimal oldWageLevelA = (decimal)helper.GetValueEx(115, TimeController.CurrentDate(_Context), p, "级别工资", _Context);
                if (Office2 != "")
                {
                    p = new string[3];
                    p[0] = Office2;
                    p[1] = LastYears.ToString();
                    p[2] = OfficeYear2.ToString();
                    int levelB = (int)helper.GetValueEx(120, TimeController.CurrentDate(_Context), p, "级别", _Context);
                    int wageLevelB = (int)helper.GetValue(120, TimeController.CurrentDate(_Context), p, "档次", _Context);
                    p = new string[2];
                    p[0] = levelB.ToString();
                    p[1] = wageLevelB.ToString();
                    decimal oldWageLevelB = (decimal)helper.GetValueEx(115, TimeController.CurrentDate(_Context), p, "级别工资", _Context);
                    if (OfficeYear2 >= 11)
                        if (levelA >= levelB)
                        {
                            levelA = levelB - 1;
                            if (oldWageLevelA < oldWageLevelB)
                                oldWageLevelA = oldWageLevelB;
                            p = new string[2];
                            p[0] = levelA.ToString();
                            p[1] = wageLevelA.ToString();
                            wageLevelA = (int)helper.JiuGao(115, TimeController.CurrentDate(_Context), p, "级别工资", oldWageLevelA, _Context);
                        }
                        else
                            if (oldWageLevelB > oldWageLevelA)
                            {
                                oldWageLevelA = oldWageLevelB;
                                p = new string[2];
                                p[0] = levelA.ToString();
                                p[1] = wageLevelA.ToString();
                                wageLevelA = (int)helper.JiuGao(115, TimeController.CurrentDate(_Context), p, "级别工资", oldWageLevelA, _Context);
                            }
                }
                VarsZhiWuGongZiDanCi = wageLevelA;
                VarsJiBie = levelA;
            }
            #endregion

            #region 技术工人
            // Technicians read the step from table 121. JiuGao on table 117 re-picks it when the
            // second grade pays more; there is no 11-year condition here.
            if (SenFen == "4")
            {
                string[] p = new string[3];
                p[0] = Office1;
                p[1] = LastYears.ToString();
                p[2] = OfficeYear1.ToString();
                int wageLevelA = (int)helper.GetValueEx(121, TimeController.CurrentDate(_Context), p, "档次", _Context);
                if (Office2 != "")
                {
                    p = new string[2];
                    p[0] = Office1.ToString();
                    p[1] = wageLevelA.ToString();
                    decimal oldWageLevelA = (decimal)helper.GetValueEx(117, TimeController.CurrentDate(_Context), p, "技术工人岗位工资", _Context);
                    p = new string[3];
                    p[0] = Office2;
                    p[1] = LastYears.ToString();
                    p[2] = OfficeYear2.ToString();
                    int wageLevelB = (int)helper.GetValueEx(121, TimeController.CurrentDate(_Context), p, "档次", _Context);
                    p = new string[2];
                    p[0] = Office2.ToString();
                    p[1] = wageLevelB.ToString();
                    decimal oldWageLevelB = (decimal)helper.GetValueEx(117, TimeController.CurrentDate(_Context), p, "技术工人岗位工资", _Context);

                    if (oldWageLevelB > oldWageLevelA)
                    {
                        p = new string[2];
                        p[0] = Office1;
                        p[1] = wageLevelA.ToString();
                        wageLevelA = (int)helper.JiuGao(117, TimeController.CurrentDate(_Context), p, "技术工人岗位工资", oldWageLevelB, _Context);
                    }
                }
                VarsZhiWuGongZiDanCi = wageLevelA;
            }
            #endregion

            #region 普通工人
            // Ordinary workers read the step from table 122 using the office key and service years
            // only.
            if (SenFen == "5")
            {
                string[] p = new string[2];
                p[0] = Office1;
                p[1] = LastYears.ToString();
                int wageLevelA = (int)helper.GetValueEx(122, TimeController.CurrentDate(_Context), p, "档次", _Context);
                VarsZhiWuGongZiDanCi = wageLevelA;
            }
            #endregion
            return true;
        }
        #endregion
        #region G0203 93工改前工资额
        /// <summary>
        /// Raises emp["93工改前工资额"] to at least table 11's amount for Office2 in bucket "8". When the
        /// office codes and intGongLing meet one of the listed thresholds, for example "09" with 8
        /// or more years, it searches buckets upward from 2 until table 11's amount is no longer
        /// below the stored one. The stored amount then becomes oldWageNum.
        /// </summary>
        public bool G0203(string Office1, string Office2)
        {
            string[] p = new string[2];
            int dianji;
            int nianDuan = 2;
            p[0] = Office2;
            p[1] = "8";
            decimal oldWageNum = (decimal)helper.GetValue(11, TimeController.CurrentDate(_Context), p, "金额", _Context);
            if ((decimal)emp["93工改前工资额"] < oldWageNum)
                emp["93工改前工资额"] = oldWageNum;
            dianji = intGongLing;
            if (((Office2 == "09") && (dianji >= 8)) || ((Office2 == "08") && (dianji >= 12)) || ((Office1 == "08") && (Office2 == "07") && (dianji >= 12)) || ((Office2 == "06") && (dianji >= 16)) || ((Office1 == "06") && (Office2 == "05") && (dianji >= 16)) || ((Office2 == "04") && (dianji >= 20)) || ((Office1 == "04") && (Office2 == "03") && (dianji >= 20)))
            {
                p[1] = nianDuan.ToString();
                oldWageNum = (decimal)helper.GetValue(11, TimeController.CurrentDate(_Context), p, "金额", _Context);
                while ((decimal)emp["93工改前工资额"] < oldWageNum)
                {
                    nianDuan = nianDuan + 1;
                    p[1] = nianDuan.ToString();
                    oldWageNum = (decimal)helper.GetValue(11, TimeController.CurrentDate(_Context), p, "金额", _Context);
                }
                nianDuan = nianDuan - 1;
                p[1] = nianDuan.ToString();
            }
            emp["93工改前工资额"] = oldWageNum;
            return true;
        }
        #endregion
        #endregion

        /// <summary>
        /// These members implement ICommandCaller. SaveToDB passes this instance to SetEnv, and
        /// ExeInfoContainer returns the container set by Caculate or Compare.
        /// </summary>
        public string CallerDescription { get { return "行政核定工资"; } }
        public ICommandCallerStyle CallerStyle { get { return ICommandCallerStyle.Rule; } }
        public string CallerID { get { return ""; } }
        public System.Xml.XmlElement ExeInfoContainer { get { return exeInfoContainer; } }
    }
}
