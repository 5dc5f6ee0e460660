using System;
using System.Collections;
using System.Collections.Specialized;
using System.Xml;
using Fetch.Common;
using Salary.Common.Enum;
using Salary.Common.Etype;
using Salary.Common.Option;
using Salary.DataAccess;
using Salary.Rule.Parameter;
using Salary.Common.Time;
using Salary.Common.Context;
using Salary.Common.XmlRegister;

namespace Special.Lanlefen
{
    /// <summary>
    /// 老工资套改规则
    /// </summary>
	public partial class PlayerRule : ICommandCaller
	{
        /// <summary>
        /// One row of the trial-period history. SaveToDB writes SxqGZList into "06工资制度试用期历史记录", but
        /// only BDDate, ZXDate, SXQMingCi and SxqSalary reach that table; the level, grade and
        /// reason fields are not written.
        /// </summary>
        private class SXQGZItem
        {
            public DateTime ZXDate;//执行日期
            public DateTime BDDate;//变动日期
            public string SXQMingCi;//名次
            public string SXQCengCi;//层次
            public string SXQDangCi;//档次
            public decimal SxqSalary;//工资
            public string SXQBDYY;//变动原因
        }
        /// <summary>
        /// One row of the athlete wage history. AddGZList and AddDSGZList build it from vars and
        /// the current Vars* fields. SaveToDB maps every field except Zxgzsf to a column, and may
        /// move ZXDate one day later when it collides with the previous row's date.
        /// </summary>
        private class GZItem
        {
            public DateTime ZXDate;//执行日期
            public DateTime BDDate;//变动日期
            public string Zxgzsf;//执行工资身份
            public string Cjjt;//成绩津贴比赛层次信息
            public string Cjmc;//成绩津贴比赛名次信息
            public int Jtdc;//基础津贴档次
            public string Bdyy;//变动原因
            public string BaseOnFileNo;//依据文件号
        }
        /// <summary>
        /// One comparison row. SaveToDB writes strMingCi as "岗位" and MingCiJinTie as "基本工资金额" into
        /// "工资比较"; strCengCi is not written.
        /// </summary>
        private class GZBJXM
        {
            public string strCengCi;
            public string strMingCi;
            public decimal MingCiJinTie;
        }
        /// <summary>
        /// One free-text description of a wage change. AddBDYYList appends it, and SaveToDB writes
        /// each one as a "详细原因" row.
        /// </summary>
        private class GZBDXXYY
        {
            public string Desc;
        }


        /// <summary>
        /// Shared by every rule built through Caculate or Compare. It is created on first use there
        /// and injected through the helper setter, so one ParameterHelper serves all employees in
        /// the process.
        /// </summary>
        static ParameterHelper s_helper = null;
        /// <summary>
        /// Parameter-table lookup used by every standard and grade query. The getter builds a
        /// private instance only when nothing was assigned, so a rule built outside
        /// Caculate/Compare still works without the shared static one.
        /// </summary>
        public ParameterHelper helper
        {
            get
            {
                if (_helper == null)
                {
                    _helper = new ParameterHelper();
                }
                return _helper;
            }
            set
            {
                _helper = value;
            }
        }

        /// <summary>
        /// Scratchpad keyed by Chinese column names. Handlers set the keys for one change and then
        /// call AddGZList/AddDSGZList, which read them back. A key never set reads as null, and
        /// AddGZList treats a null date or reason as "nothing to record".
        /// </summary>
        HybridDictionary vars;
        #region 新增加变量
        public string VarsJiChuJinTie;//基础津贴标准
        public string VarsChengJiJinTie;//成绩津贴标准
        public string VarsDSChengJiJinTie;//登山成绩津贴标准
        public int VarsYunLing;//运龄
        public string VarsJiTieDangCi;//基础津贴档次
        public string VarsDSJiTieDangCi;//登山基础津贴档次
        public string VarsWeiCanJiaBiSai;//未参加比赛的信息
        /// <summary>
        /// Two-digit level code of the best competition result. GetChengJi sets it to "00" together
        /// with VarsBiSaiMingCi "00" and VarsWeiCanJiaBiSai "未参加比赛" when no result exists.
        /// </summary>
        public string VarsBiSaiCengCi;//比赛层次
        /// <summary>
        /// Two-digit mountaineering level code. "11" (with rank "11") is the value used when there
        /// is no climbing record, and ChengJiBianDong rejects "11" when it appears on a real
        /// record.
        /// </summary>
        public string VarsDSBiSaiCengCi;//登山比赛层次
        public string VarsBiSaiMingCi;//比赛名次
        public string VarsDSBiSaiMingCi;//登山比赛名次
        public string CJInfoCengCi;//历史比赛层次
        public int CJInfoMingCi;//历史比赛名次
        /// <summary>
        /// Base allowance grade from the conversion table, stored before the LaoMoXJ and GuangJunXJ
        /// award additions, so the memo text can show each addition separately.
        /// </summary>
        public int TGGDHouDangCi;//套改过程中高定后的档次
        public bool IsGJChengJi;//标志冠军成绩
        public DateTime VarsGJBiSaiRiQi;//如果是冠军记录冠军变动日期
        public string VarsGJCengCi;//如果是冠军记录冠军层次
        public string VarsGJMingCi;//如果是冠军记录冠军名次
        public DateTime Vars2No1Date;//记录倒级差二次及以后的时间
        public string Vars2No1CengCi;//记录倒级差二次及以后的冠军层次
        public string Vars2No1MingCi;//记录倒级差二次及以后的冠军名次
        public DateTime VarsBiSaiRiQi;//比赛成绩
        public DateTime VarsDSBiSaiRiQi;//比赛成绩
        public decimal varsShiXunQiGongZi;//临时变量，保存试用期工资
        #endregion
        #region 套改使用的变量
        /// <summary>
        /// Date gate shared by GetChengJi and GetDSChengJi. Each of them resets it to its own first
        /// record's date, so the later of the two calls decides its value.
        /// </summary>
        public DateTime TGCJDateTime;//记录上次成绩
        public string TGCJCengCi;//套改成绩层次
        public string TGDSCJCengCi;//套改成绩层次
        public string TGCJMingCi;//套改成绩名次
        public string TGDSCJMingCi;//套改成绩名次
        /// <summary>
        /// Extra grades granted for an award of item "4", set by GaoDingDangCi. It is added on top
        /// of the table grade in TaoGaiGongZiBase and in the "30"/"31" branches of AddGZList.
        /// </summary>
        int LaoMoXJ;//套改过程中记录先进表彰的高定折档数
        /// <summary>
        /// Extra grades granted for an award of item "5", set by GaoDingDangCi and added only in
        /// the conversion grade of TaoGaiGongZiBase.
        /// </summary>
        int GuangJunXJ;//套改过程中记录光荣表彰的高定折档数
        /// <summary>
        /// Repeat-champion counters, indexed by a competition level code parsed as an integer;
        /// sixteen slots, so the level codes counted must stay below 16. ChengJiBianDong increments
        /// them, and both it and SaveToDB read the first slot that reaches a threshold.
        /// </summary>
        public int[] intDaoJiCha;//记录倒级差的数组
        #endregion
        /// <summary>
        /// Name of the stage currently running. Most steps overwrite it first, and Caculate's catch
        /// places it into the thrown message, so the error names the last stage entered.
        /// </summary>
        public string ErrorMessage;

        Context _Context;

		/// <summary>
		/// 当前的人员对象
		/// </summary>
		Employee emp;

        DateTime SJDate;
        DateTime ZuanZenSiJian;
        DateTime CanJiaGongZuoSiJian;
        DateTime JinRuDanWeiSiJian;
        string JinRuDanWeiYuanYin;
        SortedList GongZi94;
        DateTime dtmFuDong;
        DateTime LastKH;
        int HGYear;
        int YXYear;
        public string Message;
        string strDiQu;
        string strDiQuGongZi;
        string strFenLei;
        ParameterHelper _helper;
        SortedList YDYSJ;

        ArrayList BiJiaoList;
        ArrayList BDXXYYList;
        ArrayList DengShangList;
        ArrayList YDYList;
        decimal varsShiYongQiGongZi;
        ArrayList SxqGZList;

        static Context _context;


        int DWFDDC;
        int TaoGaiNianXian;

        string TGMC;
        int TGYL;
        int TGXL;
        int TGZDGL;
        int TGNX;

        string TGXRZW;
        int TGXRNX;

        /// <summary>
        /// Alias of YDYSJ that Run iterates. Both names refer to the same SortedList, so events
        /// added while iterating would show up in the loop.
        /// </summary>
        SortedList RunSL;
        public XmlElement exeInfoContainer;

        /// <summary>
        /// 增加一笔工资变动详细原因
        /// </summary>
        public void AddBDYYList()
        {
            // Reads whatever description the caller put into vars["工资变动详细原因"] just before. Callers
            // must therefore set the text first; the entry is appended even when the text is null.
            GZBDXXYY item = new GZBDXXYY();
            item.Desc = (string)vars["工资变动详细原因"];
            BDXXYYList.Add(item);
        }

        #region public function Caculate
        /// <summary>
        /// 
        /// </summary>
        /// <param name="empid"></param>
        /// <param name="context"></param>
        /// <param name="exeInfoContainer"></param>
        /// <returns></returns>
        public static bool Caculate(int empid, Context context, XmlElement exeInfoContainer)
        {
            // Lazily creates the shared helper on the first call. Later calls reuse it for every
            // employee.
            if (s_helper == null)
            {
                s_helper = new ParameterHelper();
            }
            Employee emp = new Employee(empid);
            // If the employee cannot be bound to the context, the method returns false without
            // touching any data.
            if (!emp.SetEnv(context, new TimeScope(context)))
            {
                return false;
            }
            // Stored in the static field for any static use; each rule still receives the context
            // through Init, which stores it in the instance field _Context.
            _context = context;
            // Only personnel type 2 is processed. Any other type returns true without computing or
            // saving anything.
            if ((int)emp["人员类型ID"] == 2)
            {
                PlayerRule Rule = null;
                try
                {
                    // The order matters: Init loads the dates Run relies on, Run(false) replays
                    // all events including the "01" conversion, and SaveToDB must finish before
                    // CreateReporter, which reads the tables SaveToDB has just written.
                    Rule = new PlayerRule();
                    Rule.Init(emp, context);
                    Rule.exeInfoContainer = exeInfoContainer;
                    Rule.helper = s_helper;
                    Rule.Run(false);
                    Rule.SaveToDB();
                    Rule.CreateReporter();
                }
                catch (Exception ex)
                {
                    //出错信息更新进入数据库，再重新抛出异常
                    //注意！！！计算工资没有放在事物处理中
                    Update upd = new Update(context.Clone(), new EtypeSelection("*2").AllEtypes);
                    // Opens a separate update on a cloned context, only to write an error task
                    // onto the employee. No result of the failed calculation is rolled back here.
                    upd.BeginUpdate();
                    Employee errorEmp = new Employee(empid);
                    // Rule is still null if the constructor itself threw. A fresh rule is made so
                    // that SetEnv has a caller object and Rule.ErrorMessage can be read, which is
                    // null in that case.
                    if (Rule == null)
                    {
                        Rule = new PlayerRule();

                    }
                    errorEmp.SetEnv(Rule, upd, new TimeScope(context));
                    errorEmp.BeginUpdate();
                    // Records the failure as a scheduled task dated today, telling the user to
                    // correct this employee's wage data and recalculate.
                    errorEmp["预定任务日期"] = TimeController.CurrentDate(context);
                    errorEmp["预定任务内容"] = "核算" + (string)errorEmp["姓名"] + "(" + errorEmp.EmpID + ")过程失败，请将该人员的工资信息修改正确后重新核定工资。";
                    errorEmp.EndUpdate();
                    upd.EndUpdate();
                    // Rethrows with the stage name from ErrorMessage and the original message. The
                    // original exception object is not kept as an inner exception, so its stack
                    // trace is lost.
                    throw new Salary.SystemFramework.ApplicationException("核算" + (string)errorEmp["姓名"] + "(" + errorEmp.EmpID + ")工资信息失败，" + Rule.ErrorMessage + "中出现错误：\n" + ex.Message + "。\n");
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Runs the same pipeline as Caculate but saves nothing. It returns the mismatch text from
        /// CompareBase, or "" when SetEnv fails, the employee is not type 2, or nothing differs.
        /// </summary>
        public static string Compare(int empid, Context context, XmlElement exeInfoContainer)
        {
            if (s_helper == null)
            {
                s_helper = new ParameterHelper();
            }
            Employee emp = new Employee(empid);
            if (!emp.SetEnv(context, new TimeScope(context)))
            {
                return "";
            }
            _context = context;
            string ErrInfo;
            if ((int)emp["人员类型ID"] == 2)
            {
                PlayerRule Rule = null;
                try
                {
                    Rule = new PlayerRule();
                    Rule.Init(emp, context);
                    Rule.exeInfoContainer = exeInfoContainer;
                    Rule.helper = s_helper;
                    Rule.Run(false);
                    // CompareBase reads the vars and fields that Run(false) has just filled, so
                    // the call order here cannot be swapped.
                    ErrInfo = Rule.CompareBase();
                }
                catch (ApplicationException e)
                {
                    // Only ApplicationException is wrapped with the employee's name; exceptions of
                    // other types propagate unchanged.
                    throw new Salary.SystemFramework.ApplicationException("比较" + (string)emp["姓名"] + "(" + emp.EmpID + ")工资变动过程中发生错误。具体错误发生在:" + e.Message);
                }
            }
            else
            {
                return "";
            }
            return ErrInfo;
        }

        private string CompareBase()
        {
            // Binds a fresh Employee copy to an update object without beginning the update; it is
            // only read here, to get the stored values.
            Employee emp = new Employee(this.emp.EmpID);
            Update upd = new Update(_Context.Clone(), new EtypeSelection("*2").AllEtypes);
            emp.SetEnv(this, upd, new TimeScope(_Context));
            string ErrString = "";
            object jcjtdc = vars["基础津贴档次"];
            object jcjt = vars["成绩名次"];
            // Without a computed "基础津贴档次" there is nothing to compare, so an empty string is
            // returned.
            if (jcjtdc == null)
            {
                return ErrString;
            }
            // Compares the stored post treatment code with the computed rank, and shows both as
            // enum names resolved through the employee's post code.
            if ((string)emp["岗位工资待遇"] != (string)vars["成绩名次"])
            {
                ErrString = ErrString + "运动员成绩名次不匹配,上报信息为" + GetEnumName((string)emp["岗位"], (string)emp["岗位工资待遇"]) + "，系统核算信息为" + GetEnumName((string)emp["岗位"], (string)vars["成绩名次"]) + "";
            }
            // Returns what has been collected so far, without the name prefix added at the end of
            // the method.
            if (jcjt == null)
            {
                return ErrString;
            }
            if ((int)emp["薪级"] != (int)vars["基础津贴档次"])
            {
                ErrString = ErrString + "运动员“基础津贴档次”信息不匹配，上报基础津贴档次为" + (int)emp["薪级"] + "，系统核算薪级为" + (int)vars["基础津贴档次"] + "。";
            }
            if ((decimal)emp["试用期工资"] != varsShiXunQiGongZi)
            {
                ErrString = ErrString + "运动员“试训期工资”信息不匹配，上报“试训期工资”为" + (decimal)emp["试用期工资"] + "，系统核算为" + varsShiXunQiGongZi + "。";
            }
            // The employee's name is prefixed only when at least one mismatch was found, so a
            // clean comparison still returns "".
            if (ErrString != "")
            {
                ErrString = (string)this.emp["姓名"] + ErrString;
            }
            return ErrString;
        }
        public void SaveToDB()
        {
            // Uses the rule's own context, not a clone, so the save joins whatever that context is
            // part of.
            Update upd = new Update(_Context, new EtypeSelection("*2").AllEtypes);
            try
            {
                upd.BeginUpdate();
                SaveToDB(upd);
                upd.EndUpdate();
            }
            catch (ApplicationException e)
            {
                // Only ApplicationException cancels the update. Any other exception leaves the
                // update neither ended nor cancelled and propagates.
                upd.CancelUpdate();
                throw new ApplicationException("保存" + (string)emp["姓名"] + "(" + emp.EmpID + ")工资核算信息出现错误:\n" + e.Message);
            }
        }

        public void SaveToDB(Update update)
        {
            // Writes go through this fresh Employee bound to the given update, while history
            // tables are read and saved through this.emp, which was bound during Caculate.
            Employee emp = new Employee(this.emp.EmpID);
            emp.SetEnv(this, update, new TimeScope(_Context));
            emp.BeginUpdate();

            // The final allowance grade that the last handler left in vars is what is stored as
            // 薪级.
            emp["薪级"] = vars["工资薪级"];

            #region 更新学历
            ExtProperty extEdu = this.emp.GetExtPorperty("学历历史记录");
            string strEducation;
            // With no education history at all, the education field is set to a string holding a
            // single NUL character.
            if (extEdu.Select("1=1") == 0)
            {
                strEducation = "\0";
                emp["学历"] = strEducation;
            }
            else
            {
                // Otherwise the last education record selected is taken as the current education.
                extEdu.Last();
                emp["学历"] = extEdu["学历"];
            }
            #endregion

            //保存成绩倒级差
            int YDYLeiXing = YDYType();
            // Competition stream (type 8). It writes the best level and rank, a fixed post name,
            // and the stream marker "8".
            if (YDYLeiXing == 8)
            {
                emp["运动员比赛级别"] = VarsBiSaiCengCi;
                emp["运动员比赛名次"] = VarsBiSaiMingCi;
                emp["职务名称"] = "普工";
                emp["运动员类型"] = "8";
                // Finds the first level slot with at least one title and stores count − 1;
                // assigning 15 to i ends the loop. For example, intDaoJiCha[1] = 3 gives 成绩倒级差 2.
                // With no slot reaching 1, the value is 0.
                for (int i = 0; i <= 15; i++)
                {
                    if (intDaoJiCha[i] >= 1)
                    {
                        vars["成绩倒级差"] = (intDaoJiCha[i] - 1);
                        i = 15;
                    }
                    else
                    {
                        vars["成绩倒级差"] = 0;
                    }
                }
            }
            // For type 9 nothing above sets this key, so whatever ChengJiBianDong or an earlier
            // step left in vars is written, possibly null.
            emp["成绩倒级差"] = vars["成绩倒级差"];
            emp["倒级差成绩津贴"] = vars["倒级差成绩津贴"];
            if (YDYLeiXing == 9)
            {
                emp["运动员比赛级别"] = VarsDSBiSaiCengCi;
                emp["运动员比赛名次"] = VarsDSBiSaiMingCi;
                emp["职务名称"] = "普工";
                emp["运动员类型"] = "9";
            }

            // Trial-period wage and floating grade come from the rule's state. Init sets 浮动薪级 to
            // 0, and nothing shown changes it.
            emp["试用期工资"] = varsShiYongQiGongZi;
            emp["浮动工资薪级"] = vars["浮动薪级"];
            // Post wage and grade wage are zeroed for athletes, whose pay is made of the
            // allowances recorded in the history tables instead.
            emp["岗位工资"] = 0;
            emp["薪级工资"] = 0;

            if (YDYLeiXing == 8)
            {
                ArrayList SingleListDictionaryArray = new ArrayList();
                ExtProperty SingleExtProperty = null;

                if (YDYList.Count > 0)
                {
                    SingleListDictionaryArray = YDYList;
                }

                SingleExtProperty = this.emp.GetExtPorperty("06工资制度事业运动员工资历史记录");
                ListDictionary[] SingleArr = new ListDictionary[SingleListDictionaryArray.Count];
                // Converts each GZItem into a row of the history table. When a row's execution day
                // equals the previous row's, it is moved one day later, and the GZItem itself is
                // changed too.
                for (int j = 0; j < SingleListDictionaryArray.Count; j++)
                {
                    ListDictionary SingleListDictionary = new ListDictionary();
                    GZItem item = (GZItem)SingleListDictionaryArray[j];
                    SingleListDictionary["变动日期"] = item.BDDate;
                    if (j > 0)
                    {
                        DateTime temp = (DateTime)SingleArr[j - 1]["执行日期"];
                        // Only adjacent rows are compared, and the previous row may already have
                        // been shifted. Three rows all on Jan 1 become Jan 1, Jan 2, Jan 1,
                        // because the third row is compared with the shifted Jan 2.
                        if (temp.Year == item.ZXDate.Year && temp.Month == item.ZXDate.Month && temp.Day == item.ZXDate.Day)
                        {
                            item.ZXDate = item.ZXDate.AddDays(1);
                        }
                    }
                    SingleListDictionary["执行日期"] = item.ZXDate;
                    SingleListDictionary["执行比赛成绩名次"] = item.Cjmc;
                    SingleListDictionary["执行比赛成绩级别"] = item.Cjjt;
                    SingleListDictionary["依据文件号"] = item.BaseOnFileNo;
                    SingleListDictionary["基础津贴档次"] = item.Jtdc;
                    SingleListDictionary["变动原因"] = item.Bdyy;
                    SingleArr[j] = SingleListDictionary;
                }
                // The whole array is handed to the extended property and saved directly, so the
                // table receives exactly the rows built in this run.
                SingleExtProperty.AcceptListDictionaryArray(SingleArr, _Context);
                SingleExtProperty.SaveDirect(_Context);

            }
            // Mountaineering stream (type 9). Same conversion as above, but from DengShangList and
            // into the mountaineering columns.
            if (YDYLeiXing == 9)
            {
                ArrayList SingleListDictionaryArray = new ArrayList();
                ExtProperty SingleExtProperty = null;

                if (DengShangList.Count > 0)
                {
                    SingleListDictionaryArray = DengShangList;
                }

                SingleExtProperty = this.emp.GetExtPorperty("06工资制度事业登山运动员工资历史记录");
                ListDictionary[] SingleArr = new ListDictionary[SingleListDictionaryArray.Count];
                for (int j = 0; j < SingleListDictionaryArray.Count; j++)
                {
                    ListDictionary SingleListDictionary = new ListDictionary();
                    GZItem item = (GZItem)SingleListDictionaryArray[j];
                    SingleListDictionary["变动日期"] = item.BDDate;
                    if (j > 0)
                    {
                        DateTime temp = (DateTime)SingleArr[j-1]["执行日期"];
                        if (temp.Year == item.ZXDate.Year && temp.Month == item.ZXDate.Month && temp.Day == item.ZXDate.Day)
                        {
                            item.ZXDate = item.ZXDate.AddDays(1);
                        }
                    }
                    SingleListDictionary["执行日期"] = item.ZXDate;
                    SingleListDictionary["执行登山成绩名次"] = item.Cjmc;
                    SingleListDictionary["执行登山成绩级别"] = item.Cjjt;
                    SingleListDictionary["依据文件号"] = item.BaseOnFileNo;
                    SingleListDictionary["基础津贴档次"] = item.Jtdc;
                    SingleListDictionary["变动原因"] = item.Bdyy;
                    SingleArr[j] = SingleListDictionary;
                }
                SingleExtProperty.AcceptListDictionaryArray(SingleArr, _Context);
                SingleExtProperty.SaveDirect(_Context);
            }

            #region 变动详细代码记入历史记录。
            // Writes every description collected by AddBDYYList, in the order the handlers
            // produced them.
            ListDictionary[] BDYYarr = new ListDictionary[BDXXYYList.Count];
            ExtProperty BDYYEP = this.emp.GetExtPorperty("06工资制度历史变动详细信息");
            for (int j = 0; j < BDXXYYList.Count; j++)
            {
                ListDictionary SingleListDictionary = new ListDictionary();
                GZBDXXYY item = (GZBDXXYY)BDXXYYList[j];
                SingleListDictionary["详细原因"] = item.Desc;
                BDYYarr[j] = SingleListDictionary;
            }
            BDYYEP.AcceptListDictionaryArray(BDYYarr, _Context);
            BDYYEP.SaveDirect(_Context);
            #endregion

            #region 保存比较标准
            // Writes the comparison rows, using the rank name as 岗位 and the allowance amount as
            // the base wage.
            ListDictionary[] BJarr = new ListDictionary[BiJiaoList.Count];
            ExtProperty BJEP = this.emp.GetExtPorperty("工资比较");
            for (int j = 0; j < BiJiaoList.Count; j++)
            {
                ListDictionary SingleListDictionary = new ListDictionary();
                GZBJXM item = (GZBJXM)BiJiaoList[j];
                SingleListDictionary["岗位"] = item.strMingCi;
                SingleListDictionary["基本工资金额"] = item.MingCiJinTie;
                BJarr[j] = SingleListDictionary;
            }
            BJEP.AcceptListDictionaryArray(BJarr, _Context);
            BJEP.SaveDirect(_Context);
            #endregion

            // Writes the trial-period rows from SxqGZList, which is empty unless something fills
            // it before saving.
            ListDictionary[] SXqarr = new ListDictionary[SxqGZList.Count];
            ExtProperty SXqEP = this.emp.GetExtPorperty("06工资制度试用期历史记录");
            for (int j = 0; j < SxqGZList.Count; j++)
            {
                SXQGZItem item = (SXQGZItem)SxqGZList[j];
                ListDictionary SingleListDictionary = new ListDictionary();
                SingleListDictionary["变动日期"] = item.BDDate;
                SingleListDictionary["执行日期"] = item.ZXDate;
                SingleListDictionary["岗位"] = item.SXQMingCi;
                SingleListDictionary["试用期工资"] = item.SxqSalary;
                SXqarr[j] = SingleListDictionary;
            }
            SXqEP.AcceptListDictionaryArray(SXqarr, _Context);
            SXqEP.SaveDirect(_Context);
            emp["93工改前工资额"] = vars["93工改前工资额"];
            // The regional difference is reset to 0 just before it is written, so the amount Run
            // computed for "地区差" is not what gets stored.
            vars["地区差"] = 0;
            emp["地区差"] = vars["地区差"];
            // Stores the pending task that AddFutureTask collected, for example the expected
            // regularisation date from Run.
            emp["预定任务日期"] = vars["预定任务日期"];
            emp["预定任务内容"] = vars["预定任务内容"];
            emp.EndUpdate();
        }
        public void CreateReporter()
        {
            // Builds approval-sheet data. Every ReportDataProvider builder shares the list arr
            // through SPBList, so their rows pile up into one list that is saved once at the end.
            ErrorMessage = "审批表生成处理";
            ArrayList arr = new ArrayList();
            ExtProperty YDYep = null;
            // Chooses the history table written by SaveToDB for this stream: type 8 uses the
            // competition table, type 9 the mountaineering table.
            int YDYLeiXing = YDYType();
            if (YDYLeiXing == 8)
            {
                YDYep = this.emp.GetExtPorperty("06工资制度事业运动员工资历史记录");
            }
            if (YDYLeiXing == 9)
            {
                YDYep = this.emp.GetExtPorperty("06工资制度事业登山运动员工资历史记录");
            }
            ExtProperty SXQep = this.emp.GetExtPorperty("06工资制度试用期历史记录");
            SXQep.Select("1=1");
            // The trial-period history is turned into new-hire rows (code "14") only when the
            // reason for joining the unit is "1". The loop stops at the first record once that
            // condition fails.
            while (SXQep.Next() && JinRuDanWeiYuanYin == "1")
            {
                ReportDataProvider.Xinluyong xinruduixlyep = new ReportDataProvider.Xinluyong(_Context, this.emp.EmpID, (DateTime)SXQep["变动日期"], (DateTime)SXQep["执行日期"], "14");
                xinruduixlyep.SPBList = arr;
                xinruduixlyep.BuildData();
                // A trial record that changes exactly on the conversion date, for someone who
                // started work before it, also gets a conversion row dated the day before.
                if ((DateTime)(SXQep["变动日期"]) == new DateTime(2006, 7, 1) && CanJiaGongZuoSiJian < new DateTime(2006, 7, 1))
                {
                    ReportDataProvider.Taogai taogaiep = new ReportDataProvider.Taogai(_Context, this.emp.EmpID, new DateTime(2006, 6, 30), new DateTime(2006, 6, 30), "14");
                    taogaiep.SPBList = arr;
                    taogaiep.BuildData();
                }
            }
            // Only history rows executed on or after the date of joining the unit are reported.
            // The date is formatted as yyyy-MM-dd so that it compares with the stored column.
            if (YDYep.Select("zxrq>='" + DateFormat.Format(this.JinRuDanWeiSiJian, "yyyy-MM-dd") + "'") > 0)
            {
                while (YDYep.Next())
                {
                    // Each change reason picks a sheet builder: "01" conversion, "04"
                    // regularisation plus a general change row, "03"/"32" new hire, and
                    // "05","30","31","41" general change. Any other reason produces no row.
                    switch ((string)YDYep["变动原因"])
                    {
                        case "01":
                            ReportDataProvider.Taogai taogaiep = new ReportDataProvider.Taogai(_Context, emp.EmpID, (DateTime)YDYep["变动日期"], (DateTime)YDYep["执行日期"], "01");
                            taogaiep.SPBList = arr;
                            taogaiep.BuildData();
                            break;
                        case "04":
                            ReportDataProvider.Zhuanzheng zhuanzhengep = new ReportDataProvider.Zhuanzheng(_Context, emp.EmpID, (DateTime)YDYep["变动日期"], (DateTime)YDYep["执行日期"], "04");
                            zhuanzhengep.SPBList = arr;
                            zhuanzhengep.BuildData();
                            ReportDataProvider.Gongzibiandong gongzibiandongep1 = new ReportDataProvider.Gongzibiandong(_Context, emp.EmpID, (DateTime)YDYep["变动日期"], (DateTime)YDYep["执行日期"], (string)YDYep["变动原因"]);
                            gongzibiandongep1.SPBList = arr;
                            gongzibiandongep1.BuildData();
                            break;
                        case "03":
                        case "32":
                            ReportDataProvider.Xinluyong xinluyongep = new ReportDataProvider.Xinluyong(_Context, emp.EmpID, (DateTime)YDYep["变动日期"], (DateTime)YDYep["执行日期"], (string)YDYep["变动原因"]);
                            xinluyongep.SPBList = arr;
                            xinluyongep.BuildData();
                            break;
                        case "05":
                        case "30":
                        case "31":
                        case "41":
                            ReportDataProvider.Gongzibiandong gongzibiandongep = new ReportDataProvider.Gongzibiandong(_Context, emp.EmpID, (DateTime)YDYep["变动日期"], (DateTime)YDYep["执行日期"], (string)YDYep["变动原因"]);
                            gongzibiandongep.SPBList = arr;
                            gongzibiandongep.BuildData();
                            break;
                        default:
                            break;
                    }
                }
            }
            ExtProperty spbep = emp.GetExtPorperty("06工资审批表数据信息");
            // ToArray with a ListDictionary element type requires every builder to have added
            // ListDictionary objects to arr; any other element type makes the cast fail.
            spbep.AcceptListDictionaryArray((ListDictionary[])arr.ToArray(typeof(ListDictionary)), _Context);
            spbep.SaveDirect(_Context);
        }

        public PlayerRule()
        {
            // All collections start empty. GenerateSJ relies on YDYSJ being empty to build the
            // schedule, and intDaoJiCha gets one slot for each level code from 0 to 15.
            vars = new HybridDictionary();
            YDYSJ = new SortedList();
            BiJiaoList = new ArrayList();
            BDXXYYList = new ArrayList();
            DengShangList = new ArrayList();
            YDYList = new ArrayList();
            SxqGZList = new ArrayList();
            intDaoJiCha = new int[16];
        }

        public void Init(Employee _emp, Context context)
        {
            ErrorMessage = "人员信息初始化";
            emp = _emp;
            // Registers this rule as the employee's caller before any history table is opened
            // through emp.
            emp._Caller = this;

            // A regularisation date at or before 1900-01-01 is used throughout as the sentinel for
            // "not yet regularised".
            ZuanZenSiJian = (DateTime)emp["转正时间"];
            CanJiaGongZuoSiJian = (DateTime)emp["参加工作时间"];
            JinRuDanWeiSiJian = (DateTime)emp["进入单位时间"];
            JinRuDanWeiYuanYin = (string)emp["进入单位原因"];
            strFenLei = (string)emp["执行工资标准"];

            _Context = context;
            

            // The regional wage category is taken from the section first and, when that is empty,
            // from the department. Init throws if both are empty, because XinCanJia and the
            // regional difference step need it.
            strDiQu = emp.Section["部门地区类型"] as string;
            strDiQuGongZi = emp.Section["部门地区工资类别"].ToString();
            if (strDiQuGongZi == "" || strDiQuGongZi == null)
            {
                strDiQuGongZi = emp.Department["地区工资类别"].ToString();
            }
            if (strDiQuGongZi == "" || strDiQuGongZi == null)
            {
                throw new Salary.SystemFramework.ApplicationException("缺少“地区工资类别”的信息，请在“信息管理——>单位及部门管理”中选择“单位基本信息”，补充完整。");
            }
            // Reads the department's floating grade. Setting vars["浮动薪级"] to 0 guarantees that
            // SaveToDB has a value to write.
            DWFDDC = (int)emp.Department["浮动工资档次"];
            vars["浮动薪级"] = 0;
        }

        #region private function TaoGaiGongZiBase
        /// <summary>
        /// 着重完成套改工资额的基础津贴篇、登山成绩津贴部分、基础津贴串的事件生成
        /// </summary>
        private void TaoGaiGongZiBase(int TaoGaiNianXian)
        {
            #region 套改入口和一些准备工作
            // Converts the pre-cutover record into the new scheme. It works out the years counted,
            // the allowance grade with award additions, the best competition and climbing results,
            // and the memo text.
            ErrorMessage = "套改工资处理";

            string strMemoInfo = "";

            int xueling = GetXueLing();
            TGXL = xueling;
            // Years counted = 2006 − start year + years worked before + schooling years − failed
            // assessments before 2006 − pre-1993 interruptions + 1. For example, starting in 1996
            // with 0 years before, 0 schooling, 1 failed year and no interruption gives 10.
            TaoGaiNianXian = 2006 - this.CanJiaGongZuoSiJian.Year + (int)emp["参加工作前工龄"] + xueling - GetKHF(new DateTime(2006, 7, 1)) - get93QZDGL() + 1;
            // Interruption total = pre-1993 periods plus the 1993–2005 assessment years marked
            // '6'.
            TGZDGL = get93QZDGL() + getAfter93ZDGL();
            // The field must be set here, because GaoDingDangCi reads this.TaoGaiNianXian rather
            // than the parameter.
            TGNX = this.TaoGaiNianXian = TaoGaiNianXian;
            //设置套改初始指标
            int jtdc = 0;
            // GetJTDangCi also stores the grade string in VarsJiTieDangCi, which GetJiChuJT needs,
            // so these two calls must stay in this order.
            jtdc = GetJTDangCi(TaoGaiNianXian.ToString());
            //设置套改初始标准
            VarsJiChuJinTie = GetJiChuJT();
            GaoDingDangCi();
            // Final grade = table grade + grades added for award item "4" + grades added for award
            // item "5". For example, 10 + 1 + 2 = 13; it is copied into both the competition and
            // the mountaineering keys.
            int gzxj = jtdc + LaoMoXJ + GuangJunXJ;
            TGGDHouDangCi = jtdc;
            vars["工资薪级"] = gzxj;
            vars["登山工资薪级"] = gzxj;
            #endregion

            #region 填充成绩津贴
            DateTime TGRiQi = new DateTime(2006, 7, 1);
            // If a champion result from the first half of 2006 outranks the best earlier result,
            // the champion path fills the TGCJ fields. Otherwise the best result before 2006 is
            // used.
            if (IsZhiXingSouCiGuangJunChengJi(new DateTime(2006, 1, 1), new DateTime(2006, 7, 1)))
            {
                GetSouCiGuangJunChengJi(new DateTime(2006, 1, 1), new DateTime(2006, 7, 1));
            }
            else
            {
                GetChengJi(new DateTime(2006, 1, 1));

            }
            GetDSChengJi(TGRiQi);
            #endregion

            #region 记录工资变动文字叙述
            bool Cjflag = false;
            string BiSaiChengCi;
            // The three sentinels together mean no competition was found, and then the memo text
            // uses the "未参加比赛" marker instead of a level name.
            if (VarsBiSaiCengCi == "00" && VarsBiSaiMingCi == "00" && VarsWeiCanJiaBiSai == "未参加比赛")
            {
                Cjflag = true;
            }
            BiSaiChengCi = (Cjflag) ? VarsWeiCanJiaBiSai : GetEnumName(127, VarsBiSaiCengCi);
            vars["岗位级别"] = VarsBiSaiMingCi;
            vars["职务待遇"] = BiSaiChengCi;
            vars["依据文件号"] = "04";
            strMemoInfo += "运动员工资套改。套改年限为" + TaoGaiNianXian.ToString() + "年，套改基础津贴档次为" + TGGDHouDangCi.ToString() + "档。";

            // The award additions are written into the memo as running totals: base grade, then
            // plus the item "4" grades, then plus the item "5" grades.
            if (LaoMoXJ != 0)
            {
                strMemoInfo += "省劳模及先进,高定" + LaoMoXJ.ToString() + "个基础津贴档次,为" + (TGGDHouDangCi + LaoMoXJ).ToString() + "档。";
            }
            if (GuangJunXJ != 0)
            {
                strMemoInfo += "曾获奥运、世锦(界)杯赛,高定" + GuangJunXJ.ToString() + "个基础津贴档次,为" + (TGGDHouDangCi + LaoMoXJ + GuangJunXJ).ToString() + "档。";
            }
            vars["工资变动详细原因"] = strMemoInfo;
            #endregion

        }
        #endregion
        #region private function GaoDingDangCi
        /// <summary>
        ///GaoDingDangCi:高定档次的模块，完成高定、并取得高定次数。
        /// </summary>
        private void GaoDingDangCi()
        {
            #region 局部变量和全局赋值
            string gaoding = "";
            string strMemoInfo = "";
            #endregion
            //进行高定
            ErrorMessage = "套改处理高定及奖励记录";
            // Reads awards and disciplinary records to decide how many grades to add on top of the
            // conversion grade.
            ExtProperty JLep = this.emp.GetExtPorperty("奖励历史记录");
            ExtProperty SLSCep = this.emp.GetExtPorperty("事业处分历史记录");
            // Keeps only awards dated before the cutover, still open (jssj is null) and with grade
            // level '2' or '3'.
            if (JLep.Select("rq<'" + DateFormat.Format(new DateTime(2006, 7, 1), "yyyy-MM-dd") + "' and (jssj is null) and gddj in('2','3')") > 0)
            {
                DateTime SlShijian = new DateTime(1900, 1, 1);
                // Walks the awards from the last selected record back to the first. Because each
                // match assigns rather than adds, the earliest qualifying award of each item ends
                // up deciding the grade.
                JLep.Last();
                do
                {
                    //做省级以上的表彰
                    if (SLSCep.Select("rq>='" + DateFormat.Format((DateTime)JLep["执行时间"], "yyyy-MM-dd") + "' and rq<'" + DateFormat.Format(new DateTime(2006, 7, 1), "yyyy-MM-dd") + "'") != 0)
                    {
                        SlShijian = (DateTime)JLep["执行时间"];
                        string SlSj = DateFormat.Format(SlShijian, "yyyyMMddHH");
                        continue;
                    }
                    else
                    {
                        SlShijian = (DateTime)JLep["执行时间"];
                        string SlSj = DateFormat.Format(SlShijian, "yyyyMMddHH");
                        // Level "3" adds two grades and level "2" adds one. The value is parsed
                        // into LaoMoXJ for item "4" and into GuangJunXJ for item "5".
                        if ((string)JLep["高定档级"] == "3")
                        {
                            gaoding = "2";
                        }
                        else if ((string)JLep["高定档级"] == "2")
                        {
                            gaoding = "1";
                        }
                        if ((string)JLep["奖励项目"] == "4")
                        {
                            LaoMoXJ = Int32.Parse(gaoding);
                        }
                        if ((string)JLep["奖励项目"] == "5")
                        {
                            GuangJunXJ = Int32.Parse(gaoding);
                        }
                    }
                }
                while (JLep.Pre());
            }


            int jtdc = 0;
            jtdc = GetJTDangCi(TaoGaiNianXian.ToString());
            int gzxj = jtdc + LaoMoXJ + GuangJunXJ;
            #region 记录工资变动文字叙述
            if (LaoMoXJ != 0)
            {
                strMemoInfo = strMemoInfo + "省劳模及先进,高定" + LaoMoXJ.ToString() + "个基础津贴档次。";
            }
            if (GuangJunXJ != 0)
            {
                strMemoInfo = strMemoInfo + "曾获奥运或世锦(界)杯冠军,高定" + GuangJunXJ.ToString() + "个基础津贴档次。";
            }
            if (LaoMoXJ != 0 || GuangJunXJ != 0)
            {
                strMemoInfo = strMemoInfo + "为" + gzxj.ToString() + "档。";
            }
            #endregion
        }
        #endregion
        /// <summary>
        /// 此函数为老人规则的运行函数，所有的新方案工资调动都出此函数
        /// </summary>
        public void Run(bool blnSFChange)
        {
            // Replays the event schedule in order and then works out the regional difference and
            // the conversion summary. blnSFChange true skips the "01" conversion event.
            ErrorMessage = "事业规则执行函数";

            #region 转正处理
            bool ZhuanZhengFlag = false;
            DateTime CurTime = TimeController.CurrentDate(_Context);
            // Regularisation counts as pending when its date is today or later, or is the unset
            // sentinel.
            if (ZuanZenSiJian >= CurTime || ZuanZenSiJian <= new DateTime(1900, 1, 1))
            {
                ZhuanZhengFlag = true;
            }
            if (ZhuanZhengFlag)
            {
                // For someone who started on or after 1993-10-01 and is not regularised, a future
                // "转正" task is set at start date + trial months. An empty trial length counts as
                // 12; for example, start 2019-03-15 gives 2020-03-15.
                if (CanJiaGongZuoSiJian >= new DateTime(1993, 10, 01) && ZuanZenSiJian <= new DateTime(1900, 1, 1))
                {
                    int ShiYongQiXian = (int)emp["试用期限"];
                    if (ShiYongQiXian == 0)
                    {
                        ShiYongQiXian = 12;
                    }
                    DateTime ZhuanZhengShiJian = CanJiaGongZuoSiJian.AddMonths(ShiYongQiXian);
                    AddFutureTask(ZhuanZhengShiJian, "转正");
                }
            }
            #endregion

            #region 事件处理
            // GenerateSJ fills the schedule only when it is empty, so running Run again replays
            // the same events instead of adding new ones.
            GenerateSJ();
            RunSL = YDYSJ;
            // SortedList keys are yyyyMMddHH strings, so this index order is chronological, and
            // events on the same day follow the priority stored in the hour digits.
            for (int iSj = 0; iSj < RunSL.Count; iSj++)
            {
                DateTime Time1 = new DateTime(1900, 1, 1);
                string SJCode = " ";
                GetSJ(RunSL, iSj, ref Time1, ref SJCode);
                switch (SJCode)
                {
                    case "01":
                        if (!blnSFChange)
                        {
                            TaoGaiGongZi();
                        }
                        break;
                    case "03":
                        GongZuoDaoDong(Time1);
                        break;
                    case "04":
                        ZhuanZhengDingJi(Time1);
                        break;
                    case "05":
                        ZhengChangJinSheng(Time1);
                        break;
                    case "14":
                        XinCanJia(Time1);
                        break;
                    case "30":
                        // Result-change events are handled only after the cutover; earlier results
                        // are already covered by the conversion.
                        if (Time1 > new DateTime(2006, 7, 1))
                        {
                            ChengJiBianDong(Time1);
                        }
                        break;
                    case "41":
                        GongZiBiaoZhunTiaoZheng(Time1);
                        break;
                    default:
                        break;
                }

            }
            #endregion
            #region 地区差
            // The regional difference is worked out for anyone regularised on or after starting
            // work, or who started before 1993-10-01.
            if (ZuanZenSiJian >= CanJiaGongZuoSiJian || CanJiaGongZuoSiJian < new DateTime(1993, 10, 1))
            {
                ExtProperty xuelilishi = emp.GetExtPorperty("学历历史记录");
                vars["地区差"] = (decimal)0;
                // People regularised by 1994-02-28 take a difference derived from their recorded
                // 1993 wage; without a 1993 wage record the method throws.
                if (ZuanZenSiJian <= new DateTime(1994, 2, 28))
                {
                    decimal dqc = 0;
                    if (xuelilishi.Select("rq<='" + DateFormat.Format(new DateTime(1994, 2, 28), "yyyy-MM-dd") + "'") > 0)
                    {
                        xuelilishi.Last();
                        string xl = (string)xuelilishi["学历"];
                        if (xl == "91") { xl = "09"; }
                    }
                    ExtProperty DGEP93xinxi = emp.GetExtPorperty("93工改工资信息");
                    decimal Save93GZ = 0;
                    bool blnDGEPNo93Hasrecord = false;
                    if (DGEP93xinxi.Select("1=1") > 0)
                    {
                        DGEP93xinxi.Last();
                        if (DGEP93xinxi["93年工改前工资"] != null)
                        {
                            Save93GZ = (decimal)DGEP93xinxi["93年工改前工资"];
                        }
                        blnDGEPNo93Hasrecord = true;
                    }
                    else
                    {
                        throw new ApplicationException("93年工改以前参加工作的人员,必须录入93工资!");
                    }
                    // A zero recorded wage is replaced by the local dqc, which is 0 in this
                    // method.
                    if (Save93GZ == (decimal)0)
                    {
                        Save93GZ = dqc;
                    }
                    if (blnDGEPNo93Hasrecord)
                    {
                        DGEP93xinxi["93工改前工资额参考值"] = dqc;
                    }
                    else
                    {

                        ListDictionary Ld = new ListDictionary();
                        Ld["93工改前工资额参考值"] = dqc;
                        DGEP93xinxi.AcceptSingleListDictionary(Ld, _Context);
                    }
                    DGEP93xinxi.SaveDirect(_Context);
                    // ComputeDistSubsidy turns the 1993 wage and the regional category into the
                    // first candidate amount.
                    vars["地区差"] = PublicDefine.ComputeDistSubsidy(Save93GZ, strDiQuGongZi, _Context);
                }
                // A current education record is required, because the second candidate is looked
                // up by education code.
                if (xuelilishi.Select("1=1") == 0)
                {
                    throw new ApplicationException("缺少学历历史记录");
                }
                xuelilishi.Last();
                string[] strc09 = new string[2];
                string tmpxueli09 = (string)xuelilishi["学历"];
                // Education code "91" is treated as "09", and numeric codes below 9 all become
                // "08"; for example "06" becomes "08" and "10" stays "10". A non-numeric code
                // makes Int32.Parse throw.
                if (tmpxueli09 == "91") { tmpxueli09 = "09"; }
                if (Int32.Parse(tmpxueli09) < 9)
                {
                    tmpxueli09 = "08";
                }
                strc09[0] = tmpxueli09;
                // Regional categories of 5 and above (or empty) are clamped to "4"; for example
                // "7" looks up "4".
                if (strDiQuGongZi != null && strDiQuGongZi != "" && Int32.Parse(strDiQuGongZi) < 5)
                {
                    strc09[1] = strDiQuGongZi;
                }
                else
                {
                    strc09[1] = "4";
                }
                decimal dqc09 = (decimal)helper.GetValue(111, TimeController.CurrentDate(_Context), strc09, "地区差", _Context);
                // The larger of the two candidate amounts is kept.
                if ((decimal)vars["地区差"] < dqc09)
                {
                    vars["地区差"] = dqc09;
                }
            }
            #endregion




            #region 老参加的职工套改工资
            // Anyone who started before the cutover gets a conversion summary row built from the
            // TG* fields gathered so far.
            if (CanJiaGongZuoSiJian < new DateTime(2006, 7, 1))
            {
                ErrorMessage = "工资事件后期处理";
                ExtProperty OldTaoGaiExt = emp.GetExtPorperty("06工资套改信息");
                ListDictionary ld = new ListDictionary();
                ld["岗位"] = TGMC;
                ld["工龄"] = TGYL;
                ld["学龄"] = TGXL;
                ld["中断工龄"] = TGZDGL;
                ld["套改年限"] = TGNX;

                ld["现任职务"] = TGXRZW;
                ld["现任职务任职年限"] = TGXRNX;
                OldTaoGaiExt.AcceptSingleListDictionary(ld, _Context);
                OldTaoGaiExt.SaveDirect(_Context);
            }
            #endregion

        }
        #region 函数获取区
        #region private function GetEnumName 获取枚举类型名称
        /// <summary>
        /// 获取枚举类型名称
        /// </summary>
        private string GetEnumName(int id, string code)
        {
            // Loads the enum by its numeric id and maps the code to its display name.
            Salary.Common.Enum.Enum enm = EnumDataAccess.GetEnumByID(id, _Context);
            return enm.GetByKey(code);
        }
        /// <summary>
        /// 取得职务岗位级别
        /// </summary>
        /// <param name="GangWei"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        private string GetEnumName(string GangWei, string code)
        {
            // The post code chooses the enum to look up; "3" and "4" share one enum, and any other
            // code throws.
            int ID;
            switch (GangWei)
            {
                case "1":
                    ID = 18;
                    break;
                case "2":
                    ID = 103;
                    break;
                case "3":
                    ID = 86;
                    break;
                case "4":
                    ID = 86;
                    break;
                default:
                    throw new ApplicationException("获取职务岗位名称时，由职务岗位不能确定。");
            }
            Salary.Common.Enum.Enum enm = EnumDataAccess.GetEnumByID(ID, _Context);
            return enm.GetByKey(code);
        }
        #endregion
        #region 取考核次数
        /// <summary>
        /// Counts assessment years from 1993 up to the year before dtmDate whose result is "4", "6"
        /// or "7". For dtmDate 2006-07-01 this covers 1993–2005.
        /// </summary>
        private int GetKHF(DateTime dtmDate)
        {
            //年度考核记录及考核结果
            ExtProperty khljlep = this.emp.GetExtPorperty("考核结果历史记录");
            khljlep.Select("khnd>=1993 and khnd<" + dtmDate.Year);
            int KaoHeCiShu = 0;
            while (khljlep.Next())
            {
                //年终考核结果
                if ((string)khljlep["考核结果"] == "")
                {
                    throw new ApplicationException("请将考核年度" + Convert.ToString(khljlep["考核年度"]) + "考核结果补充完毕");
                }
                if ((string)khljlep["考核结果"] == "0")
                {
                    throw new ApplicationException("考核年度" + Convert.ToString(khljlep["考核年度"]) + "考核结果为未录入，请将该年考核结果补充完毕");
                }
                if ((string)khljlep["考核结果"] == "5")
                {
                    throw new ApplicationException("考核年度" + Convert.ToString(khljlep["考核年度"]) + "考核结果不在指定的选择范围内，请重新补充该年考核结果。");
                }
                if ((string)khljlep["考核结果"] == "4" || (string)khljlep["考核结果"] == "6" || (string)khljlep["考核结果"] == "7")
                {
                    KaoHeCiShu = KaoHeCiShu + 1;
                }
            }
            return KaoHeCiShu;
        }
        /// <summary>
        /// Same count and checks, but over assessment years from StartDate.Year up to EndDate.Year,
        /// excluding the end year.
        /// </summary>
        private int GetKHF(DateTime StartDate, DateTime EndDate)
        {
            //年度考核记录及考核结果
            ExtProperty khljlep = this.emp.GetExtPorperty("考核结果历史记录");
            khljlep.Select("khnd>=" + StartDate.Year + " and khnd<" + EndDate.Year);
            int KaoHeCiShu = 0;
            while (khljlep.Next())
            {
                //年终考核结果
                if ((string)khljlep["考核结果"] == "")
                {
                    throw new ApplicationException("请将考核年度" + Convert.ToString(khljlep["考核年度"]) + "考核结果补充完毕");
                }
                if ((string)khljlep["考核结果"] == "0")
                {
                    throw new ApplicationException("考核年度" + Convert.ToString(khljlep["考核年度"]) + "考核结果为未录入，请将该年考核结果补充完毕");
                }
                if ((string)khljlep["考核结果"] == "5")
                {
                    throw new ApplicationException("考核年度" + Convert.ToString(khljlep["考核年度"]) + "考核结果不在指定的选择范围内，请重新补充该年考核结果。");
                }
                if ((string)khljlep["考核结果"] == "4" || (string)khljlep["考核结果"] == "6" || (string)khljlep["考核结果"] == "7")
                {
                    KaoHeCiShu = KaoHeCiShu + 1;
                }
            }
            return KaoHeCiShu;
        }
        private int get93QZDGL()
        {
            ErrorMessage = "取得93工改前中断工龄";
            int ZhongDuanGongLing = 0;

            ExtProperty zldgl = this.emp.GetExtPorperty("93以前中断工龄");
            // Sums the interruption periods recorded before 1993, converted to whole years.
            if (zldgl.Select("1=1") > 0)
            {
                while (zldgl.Next())
                {
                    //年数
                    int StartYear = ((DateTime)zldgl["开始时间"]).Year;
                    int EndYear = ((DateTime)zldgl["终止时间"]).Year;
                    // Periods must lie entirely in or before 1993 and must not end before they
                    // start; otherwise it throws.
                    if (StartYear > 1993 || EndYear > 1993)
                    {
                        throw new Salary.SystemFramework.ApplicationException("93前中断工龄的开始时间或结束时间大于1993年。");
                    }
                    if (EndYear < StartYear)
                    {
                        throw new Salary.SystemFramework.ApplicationException("93前中断工龄的结束时间早于开始时间。");
                    }
                    int Months = PowerTools.DateDiff("m", (DateTime)zldgl["终止时间"], (DateTime)zldgl["开始时间"]);
                    if (Months > 0)
                    {
                        // Months are rounded to years, with six or more leftover months counting
                        // as one more year. 20 months gives 1 + 8/6 = 2; 17 months gives 1 + 5/6 =
                        // 1. Only positive month counts are added.
                        ZhongDuanGongLing = ZhongDuanGongLing + Months / 12 + (Months - Months / 12 * 12) / 6;
                    }

                }
            }
            return ZhongDuanGongLing;
        }
        private int getAfter93ZDGL()
        {
            int ZhongDuanGongLing = 0;
            ExtProperty khljlep = this.emp.GetExtPorperty("考核结果历史记录");
            // Counts assessment years 1993–2005 whose result is '6'.
            khljlep.Select("khnd>1992 and khnd<2006 and kaohe='6'");
            while (khljlep.Next())
            {
                ZhongDuanGongLing = ZhongDuanGongLing + 1;
            }
            return ZhongDuanGongLing;
        }

        #endregion

        #region  获取套改过后的档次
        /// <summary>
        /// 获取套改基础津贴
        /// </summary>
        /// <returns></returns>
        public int GetJTDangCi(string TaoGaiNianXian)
        {
            string htg = "0";
            try
            {
                // Looks up the grade for a years string in parameter table 193 at today's date.
                // The raw result is also stored in VarsJiTieDangCi for GetJiChuJT to use.
                htg = helper.GetValueEx(193, TimeController.CurrentDate(_Context), new string[] { TaoGaiNianXian }, "基础津贴档次", _Context).ToString();
                VarsJiTieDangCi = htg;
            }
            catch (ApplicationException e)
            {
                // Lookup errors are rethrown with a hint to check the table row for these years.
                throw new ApplicationException("套改时查询“运动员基础津贴套改表”时出错，请检查对应的套改年限记录。" + e.Message);
            }
            // The table value must be an integer string, or Int32.Parse throws.
            return Int32.Parse(htg);
        }
        /// <summary>
        /// 计算XXXX-XXXX时间段内的基础津贴档次,不包括
        /// </summary>
        /// <returns></returns>
        private int GetCJBianDongShiJTDangCi(DateTime CJBDDate, DateTime CJZXDate)
        {
            int GZDC = 0;
            bool Is05Year = false;
            // When the change and the execution fall in the same calendar year, the extra −1 below
            // is not applied.
            Is05Year = (CJBDDate.Year == CJZXDate.Year) ? true : false;
            if (Is06QianZhuangZheng())
            {
                // For people regularised before the cutover: the grade for the years up to 2006,
                // plus one per year from 2006 to the execution year, minus failed years and
                // pre-1993 interruptions. For example, start 2000 gives 7 years for the table
                // lookup.
                int lianggong = 2006 - this.CanJiaGongZuoSiJian.Year + 1;
                int htg = GetJTDangCi(lianggong.ToString());
                if (Is05Year)
                {
                    GZDC = htg + (CJZXDate.Year - 2006) - GetKHF(CJZXDate) - get93QZDGL();
                }
                else
                {
                    GZDC = htg + (CJZXDate.Year - 2006) - GetKHF(CJZXDate) - get93QZDGL() - 1;//合格以上年限
                }
            }
            else
            {
                // For later regularisation: the grade for the years from starting work to
                // regularisation, minus failed years in that span, plus one per year until
                // execution, minus failed years after regularisation.
                if (ZuanZenSiJian >= CanJiaGongZuoSiJian)
                {
                    int TaiGaiNianXian = ZuanZenSiJian.Year - CanJiaGongZuoSiJian.Year + 1 - GetKHF(CanJiaGongZuoSiJian, ZuanZenSiJian);
                    int htg = GetJTDangCi(TaiGaiNianXian.ToString());
                    if (Is05Year)
                    {
                        GZDC = htg + CJZXDate.Year - ZuanZenSiJian.Year - GetKHF(ZuanZenSiJian, CJZXDate);
                    }
                    else
                    {
                        GZDC = htg + CJZXDate.Year - ZuanZenSiJian.Year - GetKHF(ZuanZenSiJian, CJZXDate) - 1;//合格以上年限
                    }
                }
            }
            // A negative result is clamped to 0; someone not yet regularised falls through both
            // branches and also gets 0.
            if (GZDC < 0)
            {
                GZDC = 0;
            }
            return GZDC;
        }
        /// <summary>
        /// 获取基础津贴标准
        /// </summary>
        /// <returns></returns>
        public string GetJiChuJT()
        {
            string jtbz = "";
            string sljtdc = "";
            // Pads a one-digit grade to two digits, for example "7" becomes "07", to match the key
            // format of table 188. VarsJiTieDangCi must have been set by GetJTDangCi or XinRuDui
            // first.
            if (VarsJiTieDangCi.Length == 1)
            {
                sljtdc = "0" + VarsJiTieDangCi;
            }
            else
            {
                sljtdc = VarsJiTieDangCi;
            }
            try
            {
                jtbz = helper.GetValueEx(188, TimeController.CurrentDate(_Context), new string[] { sljtdc }, "标准", _Context).ToString();
            }
            catch (ApplicationException e)
            {
                throw new ApplicationException("套改时查询“运动员基础津贴标准表”时出错，请检查对应的套改基础津贴档次。" + e.Message);
            }
            return jtbz;
        }
        #endregion
        #endregion
        #region 套改工资的函数
        private void TaoGaiGongZi()
        {
            // The field is passed only to satisfy the signature; TaoGaiGongZiBase recomputes the
            // years and writes them back to the field.
            TaoGaiGongZiBase(TaoGaiNianXian);
            int YDYLeiXing = YDYType();
            // Type 8 records the conversion in the competition stream and type 9 in the
            // mountaineering stream; both use reason "01" dated at the cutover.
            if (YDYLeiXing == 8)
            {
                vars["工资变动原因"] = "01";
                vars["执行日期"] = new DateTime(2006, 7, 1);
                vars["变动日期"] = new DateTime(2006, 7, 1);
                // The date is prefixed to the memo text that TaoGaiGongZiBase just left in vars.
                vars["工资变动详细原因"] = "2006年7月1日" + (string)vars["工资变动详细原因"];
                AddGZList();
                AddBDYYList();
            }
            if (YDYLeiXing == 9)
            {
                vars["登山工资变动原因"] = "01";
                vars["登山依据文件号"] = "04";
                vars["登山执行日期"] = new DateTime(2006, 7, 1);
                vars["登山变动日期"] = new DateTime(2006, 7, 1);
                vars["工资变动详细原因"] = "2006年7月1日" + (string)vars["工资变动详细原因"];
                AddDSGZList();
                AddBDYYList();
            }
        }
        /// <summary>
        /// 增加一笔运动员工资变动记录
        /// </summary>
        public void AddGZList()
        {

            // Builds one competition history row from vars. Before adding it, the row is
            // reconciled with existing rows in the same month, and then its rank, level and grade
            // are refreshed according to the change reason.
            ArrayList TheArrayList = null;
            TheArrayList = YDYList;
            GZItem item = new GZItem();
            GZItem tmp = new GZItem();
            item.Bdyy = (string)vars["工资变动原因"];
            // A blank or missing reason, or a missing change or execution date, means there is
            // nothing to record, so the method adds no row.
            if (item.Bdyy == "" || vars["变动日期"] == null || vars["执行日期"] == null || vars["工资变动原因"] == null)
            {
                return;
            }
            item.BDDate = (DateTime)vars["变动日期"];
            item.ZXDate = (DateTime)vars["执行日期"];
            item.BaseOnFileNo = (string)vars["依据文件号"];
            // "工资薪级" must already hold a boxed int here, or the unboxing cast throws.
            item.Jtdc = (int)vars["工资薪级"];
            item.Zxgzsf = "运动员";
            item.Cjjt = VarsBiSaiCengCi;
            item.Cjmc = VarsBiSaiMingCi;
            if (TheArrayList.Count > 0)
            {
                for (int Index = 0; Index < TheArrayList.Count; Index++)
                {

                    // Existing rows in the same year and month as the new one are examined first.
                    if (((GZItem)TheArrayList[Index]).ZXDate.Year == item.ZXDate.Year && ((GZItem)TheArrayList[Index]).ZXDate.Month == item.ZXDate.Month)
                    {
                        string Index_Bdyy = ((GZItem)TheArrayList[Index]).Bdyy;
                        string item_Bdyy = item.Bdyy;                 //不同时调变动日期会早于执行日期，执行需要+1，该有前提条件，必须为运动员同一年内的状态
                        //假设此处排除了由考核引起的工资变动
                        #region 取更高比赛成绩的活动			2004-04-15
                        //判断变动原因：若为调整活动（工资调整、套改工资）时，不考虑成绩津贴的变动。
                        if (Index_Bdyy == item_Bdyy && Index_Bdyy == "30")
                        {
                            //判断后一个状态与前一个状态的成绩津贴档次.如果后一个状态的成绩津贴档次大于前一个状态的成绩津贴档次,
                            //则保留后一个状态，删除前一个状态。2004-06-09																
                            string Cjjt_Qian = ((GZItem)TheArrayList[Index]).Cjjt;
                            string Cjjt_Hou = item.Cjjt;
                            string Cjmc_Qian = ((GZItem)TheArrayList[Index]).Cjmc;
                            string Cjmc_Hou = item.Cjmc;
                            string Cjbz_Qian = helper.GetValueEx(189, TimeController.CurrentDate(_Context), new string[] { Cjjt_Qian, Cjmc_Qian }, "标准", _Context).ToString();
                            string Cjbz_Hou = helper.GetValueEx(189, TimeController.CurrentDate(_Context), new string[] { Cjjt_Hou, Cjmc_Hou }, "标准", _Context).ToString();
                            if (Int32.Parse(Cjbz_Qian) < Int32.Parse(Cjbz_Hou))
                            {
                                TheArrayList.Remove((GZItem)TheArrayList[Index]);
                                continue;
                            }
                            else
                            {
                                return;
                            }
                        }
                        #endregion	
                    }
                    // An existing row with exactly the same execution date, whose change date is
                    // not earlier than the new one, is shifted one day later and moved to the end
                    // of the list, so the list is no longer kept in date order.
                    if (((GZItem)TheArrayList[Index]).ZXDate == item.ZXDate)
                    {
                        if (((GZItem)TheArrayList[Index]).BDDate < item.BDDate)
                        {
                            //为了不引起下一个if 语句的执行，可简单的将正在比较的这一笔变动往下推移一天。但后面的判断要仍然以未推移的天数为准
                            item.ZXDate.AddDays(1);
                        }
                        else
                        {
                            tmp = (GZItem)TheArrayList[Index];
                            tmp.ZXDate = tmp.ZXDate.AddDays(1);
                            TheArrayList.Remove((GZItem)TheArrayList[Index]);
                            TheArrayList.Add(tmp);
                        }
                    }
                }
            }

            //二次光荣的算法按照原有方案			2004-04-15	Start
            //当变动原因是晋升、调整、套改时，分析记录它的成绩历史记录表，若之前存在冠军纪录，记录最早的冠军纪录；若无，则默认00，00
            if (item.Bdyy == "01")
            {
                DateTime day1 = new DateTime(2006, 1, 1);
                if (IsZhiXingSouCiGuangJunChengJi(new DateTime(2006, 1, 1), new DateTime(2006, 7, 1)))
                {
                    GetSouCiGuangJunChengJi(new DateTime(2006, 1, 1), new DateTime(2006, 7, 1));//取0511前冠军取
                }
                else
                {
                    CJInfo(day1);
                }
                item.Cjmc = TGCJMingCi;
                item.Cjjt = TGCJCengCi;
            }
            // For regularisation, the rank and level are searched from January 1 of the
            // regularisation year up to the regularisation date.
            if (item.Bdyy == "04")
            {
                DateTime ZZday = ZuanZenSiJian;
                DateTime newZZday = new DateTime(ZuanZenSiJian.Year, 1, 1); //取人员加入单位日期时应该为起始日期
                if (IsZhiXingSouCiGuangJunChengJi(newZZday, ZZday))
                {
                    GetSouCiGuangJunChengJi(newZZday, ZZday);
                }
                else
                {
                    CJInfo(newZZday);
                }
                item.Cjmc = TGCJMingCi;
                item.Cjjt = TGCJCengCi;
            }
            if (item.Bdyy == "05")
            {
                DateTime time1 = item.BDDate;
                CJInfo(time1);
                item.Cjmc = TGCJMingCi;
                item.Cjjt = TGCJCengCi;
            }
            // For a new hire, the TGCJ fields are reset before the search, so the result before
            // the start date is taken fresh.
            if (item.Bdyy == "32")
            {
                TGCJMingCi = "00";
                TGCJCengCi = "00";
                DateTime timer1 = CanJiaGongZuoSiJian;
                CJInfo(timer1);
                item.Cjmc = TGCJMingCi;
                item.Cjjt = TGCJCengCi;
            }
            //当为每年的成绩变动时，把档次进行更新
            if (item.Bdyy == "30")
            {
                //工资变动中的基础津贴档次
                item.Jtdc = GetCJBianDongShiJTDangCi(item.BDDate, item.ZXDate) + LaoMoXJ;
                if (CanJiaGongZuoSiJian >= new DateTime(1993, 10, 1) && ZuanZenSiJian <= new DateTime(1900, 1, 1))
                {
                    item.Jtdc = 0;
                }
                if (IsNoCJBianDongDangCi(item.ZXDate))
                {
                    item.Jtdc = 0;
                }
            }
            //做了二次世界冠军工资的档次的变动----2004-09-08
            if (item.Bdyy == "31")
            {
                item.Cjmc = VarsGJMingCi;
                item.Cjjt = VarsGJCengCi;
                //工资变动中的基础津贴档次
                item.Jtdc = GetCJBianDongShiJTDangCi(item.BDDate, item.ZXDate) + LaoMoXJ;
                if (CanJiaGongZuoSiJian >= new DateTime(1993, 10, 1) && ZuanZenSiJian <= new DateTime(1900, 1, 1))
                {
                    item.Jtdc = 0;
                }
                if (IsNoCJBianDongDangCi(item.ZXDate))
                {
                    item.Jtdc = 0;
                }
            }
            //二次光荣的算法按照原有方案			2004-04-15	End

            TheArrayList.Add(item);
        }
        /// <summary>
        /// 增加一笔运动员登山工资变动记录
        /// </summary>
        public void AddDSGZList()
        {

            // Mountaineering version of AddGZList, working on DengShangList, with table 190 for
            // standards and the "登山" vars keys.
            ArrayList TheArrayList = null;
            TheArrayList = DengShangList;
            GZItem item = new GZItem();
            item.Bdyy = (string)vars["登山工资变动原因"];
            if (item.Bdyy == "" || vars["登山变动日期"] == null || vars["登山执行日期"] == null || vars["登山工资变动原因"] == null)
            {
                return;
            }
            item.BDDate = (DateTime)vars["登山变动日期"];
            item.ZXDate = (DateTime)vars["登山执行日期"];
            item.BaseOnFileNo = (string)vars["登山依据文件号"];
            item.Jtdc = (int)vars["登山工资薪级"];
            item.Cjjt = VarsDSBiSaiCengCi;
            item.Cjmc = VarsDSBiSaiMingCi;

            // Walks existing rows from last to first. FSj is reset on every pass, so each row in
            // the same month pushes the new execution date exactly one more day; two January rows
            // move a Jan 1 row to Jan 3.
            for (int Index = 1; Index <= TheArrayList.Count; Index++)
            {
                int FSj = 0;

                if (((GZItem)TheArrayList[TheArrayList.Count - Index]).ZXDate.Year == item.ZXDate.Year && ((GZItem)TheArrayList[TheArrayList.Count - Index]).ZXDate.Month == item.ZXDate.Month)
                {
                    if (item.Bdyy == "30" || item.Bdyy == "31")
                    {
                        string Cjjt_Qian = ((GZItem)TheArrayList[TheArrayList.Count - Index]).Cjjt;
                        string Cjjt_Hou = item.Cjjt;
                        string Cjmc_Qian = ((GZItem)TheArrayList[TheArrayList.Count - Index]).Cjmc;
                        string Cjmc_Hou = item.Cjmc;
                        string Cjbz_Qian = helper.GetValueEx(190, TimeController.CurrentDate(_Context), new string[] { Cjjt_Qian, Cjmc_Qian }, "标准", _Context).ToString();
                        string Cjbz_Hou = helper.GetValueEx(190, TimeController.CurrentDate(_Context), new string[] { Cjjt_Hou, Cjmc_Hou }, "标准", _Context).ToString();
                        // For result changes, an existing higher standard drops the new row; an
                        // equal or lower one keeps it, shifted by a day.
                        if (Int32.Parse(Cjbz_Qian) > Int32.Parse(Cjbz_Hou))
                        {
                            return;
                        }
                        else
                        {
                            FSj++;
                            item.ZXDate = item.ZXDate.AddDays(FSj);
                        }
                    }
                    else
                    {
                        FSj++;
                        item.ZXDate = item.ZXDate.AddDays(FSj);
                    }
                }
            }

            item.Zxgzsf = "运动员";

            //二次光荣的算法按照原有方案			2004-04-15	Start
            //当变动原因是晋升、调整、套改时，分析记录它的成绩历史记录表，若之前存在冠军纪录，记录最早的冠军纪录；若无，则默认00，00
            if (item.Bdyy == "01")
            {
                // For the conversion, the best climbing result before the cutover gives the rank
                // and level.
                DateTime day1 = new DateTime(2006, 7, 1);
                DSCJInfo(day1);
                item.Cjmc = TGDSCJMingCi;
                item.Cjjt = TGDSCJCengCi;
            }
            if (item.Bdyy == "04")
            {
                DateTime day2 = ZuanZenSiJian;
                DSCJInfo(day2);
                item.Cjmc = TGDSCJMingCi;
                item.Cjjt = TGDSCJCengCi;
            }
            if (item.Bdyy == "05")
            {
                DateTime day3 = item.BDDate;
                DSCJInfo(day3);
                item.Cjmc = TGDSCJMingCi;
                item.Cjjt = TGDSCJCengCi;
            }
            if (item.Bdyy == "32")
            {
                DateTime day4 = CanJiaGongZuoSiJian;
                DSCJInfo(day4);
                item.Cjmc = TGDSCJMingCi;
                item.Cjjt = TGDSCJCengCi;
            }
            //当为每年的成绩变动时，把档次进行更新
            if (item.Bdyy == "30")
            {
                // A result change takes the grade for the years worked at the change date plus the
                // item "4" award grades. That grade is applied only when execution falls before
                // January 1 of the current year; otherwise the value taken from vars stays.
                int gzxl = GetGongZuoNianXian(item.BDDate);
                if (gzxl > 0)
                {
                    int jtdc = 0;

                    jtdc = GetJTDangCi(gzxl.ToString());

                    //设置标准
                    VarsJiChuJinTie = GetJiChuJT();

                    //设置高定
                    GaoDingDangCi();

                    int gzxj = jtdc + LaoMoXJ;
                    DateTime varyear = TimeController.CurrentDate(_Context);
                    if (item.ZXDate < new DateTime(varyear.Year, 1, 1))
                    {
                        item.Jtdc = gzxj;
                    }
                }
                else
                {
                    item.Jtdc = 0;
                }
                // Unregularised post-1993 starters always get grade 0 on result changes.
                if (CanJiaGongZuoSiJian >= new DateTime(1993, 10, 1) && ZuanZenSiJian <= new DateTime(1900, 1, 1))
                {
                    item.Jtdc = 0;
                }
            }
            //二次光荣的算法按照原有方案			2004-04-15	End

            TheArrayList.Add(item);
        }
        #endregion
        #region 调用c，功能
        /// <summary>
        /// 设置未来要执行的事务，如果有重复的就相加
        /// </summary>
        /// <param name="rq"></param>
        /// <param name="content"></param>
        private void AddFutureTask(DateTime rq, string content)
        {
            // Builds the pending-task text. The unset date is the 1900-01-01 sentinel.
            if (vars["预定任务日期"] == null)
            {
                vars["预定任务日期"] = new DateTime(1900, 1, 1);
            }
            DateTime RenWuShiJian = (DateTime)vars["预定任务日期"];
            // A task is taken only when none is set yet or the new date is not later. The stored
            // date then moves to rq, but the text grows only when the dates are equal or nothing
            // was set.
            if (RenWuShiJian == new DateTime(1900, 1, 1) || RenWuShiJian >= rq)
            {
                vars["预定任务日期"] = rq;
                if (RenWuShiJian == rq || RenWuShiJian == new DateTime(1900, 1, 1))
                {
                    string tmp = (string)vars["预定任务内容"];
                    int cw = 0;
                    if (content != "" || content != null)
                    {
                        cw = content.Length;
                    }
                    if (tmp != "" && tmp != null)
                    {
                        cw = tmp.Length + content.Length;
                    }
                    // Texts are joined with ";" only while the combined length stays under 50; for
                    // example, "转正" plus "X" becomes "转正;X". Longer content is dropped, although
                    // the date may still have moved.
                    if (cw < 50)
                    {
                        if (tmp != "" && tmp != null)
                        {
                            vars["预定任务内容"] = tmp + ";" + content;
                        }
                        else
                        {
                            vars["预定任务内容"] = content;
                        }
                    }
                }
            }
        }

        #endregion
        #region 生成事件
        private void SJ01()
        {
            ErrorMessage = "生成套改工资事件";
            // The conversion event is scheduled for people with a real regularisation date before
            // the cutover, or who started before 1993-10-01.
            bool bo = ((ZuanZenSiJian > new DateTime(1900, 1, 1)) && (ZuanZenSiJian < new DateTime(2006, 7, 1))) || (CanJiaGongZuoSiJian < new DateTime(1993, 10, 1));

            if (bo)
            {
                AddSJ(new DateTime(2006, 7, 1), "01", 0);
            }
        }
        private void SJ03()
        {
            ErrorMessage = "生成工作调动事件";
            // A transfer event is set on the date of joining the unit when the reason for joining
            // is "5"; the ">=" also accepts the unset sentinel.
            if (JinRuDanWeiYuanYin == "5" && ZuanZenSiJian >= new DateTime(1900, 1, 1))
            {
                AddSJ(JinRuDanWeiSiJian, "03", 0);
            }
        }
        private void SJ04()
        {
            ErrorMessage = "生成转正定级事件";
            // Regularisation on or after the cutover gets its own regularisation event.
            if (ZuanZenSiJian >= new DateTime(2006, 7, 1))
            {
                AddSJ(ZuanZenSiJian, "04", 0);
            }
        }
        private void SJ05()
        {
            ErrorMessage = "生成正常晋升事件";
            DateTime CurTime = TimeController.CurrentDate(_Context);
            // No promotion events are generated before regularisation or for a future
            // regularisation date.
            if (ZuanZenSiJian <= new DateTime(1900, 1, 1) || ZuanZenSiJian > CurTime)
            {
                return;
            }
            // Years are scanned from 2006 for people regularised before the cutover, otherwise
            // from the regularisation year, up to last year.
            int BeginYear = Is06QianZhuangZheng() ? 2006 : ZuanZenSiJian.Year;
            ExtProperty khjg = emp.GetExtPorperty("考核结果历史记录");
            for (int y = BeginYear; y < CurTime.Year; y++)
            {
                //上年度考核合格以上，次年1月1日晋升一档
                if (khjg.Select("khnd=" + y + " and kaohe in ('1','2','3')") > 0)
                {
                    AddSJ(new DateTime(y + 1, 1, 1), "05", 1);
                }
            }
        }
        private void SJ14()
        {
            ErrorMessage = "新参加工作事件生成";
            bool Flag = false;
            // New-hire events apply to unregularised post-1993 starters and to people regularised
            // after the cutover.
            if ((CanJiaGongZuoSiJian >= new DateTime(1993, 10, 1) && ZuanZenSiJian <= new DateTime(1900, 1, 1)) || ZuanZenSiJian >= new DateTime(2006, 7, 1))
            {
                Flag = true;
            }
            bool blnDengJi = false;
            // When the start date equals the regularisation date, no new-hire event is added.
            if (CanJiaGongZuoSiJian != ZuanZenSiJian)
            {
                blnDengJi = true;
            }
            if (Flag)
            {
                if (blnDengJi)
                {
                    DateTime dtmDateOne = this.CanJiaGongZuoSiJian;
                    AddSJ(dtmDateOne, "14", 0);
                }
            }
        }
        private void SJ30()
        {
            ErrorMessage = "生成成绩变动事件";
            // A single result-change event is placed on today's date for anyone who has already
            // started work; ChengJiBianDong then scans all results itself.
            if (CanJiaGongZuoSiJian < TimeController.CurrentDate(_Context))
            {
                DateTime ActualityDate = TimeController.CurrentDate(_Context);
                AddSJ(ActualityDate, "30", 0);
            }
        }
        private void SJ41()
        {
            // Standard adjustments are added only once today's date has reached the first
            // adjustment date. Earlier starters get every adjustment date after their start.
            if (TimeController.CurrentDate(_Context) >= new DateTime(2014, 10, 1))
            {
                if (CanJiaGongZuoSiJian < new DateTime(2014, 10, 1))
                {
                    AddSJ(new DateTime(2014, 10, 1), "41", 0);//2014年10月1日
                    AddSJ(new DateTime(2016, 7, 1), "41", 0);//2016年7月1日
                    AddSJ(new DateTime(2018, 7, 1), "41", 0);//2018年7月1日
                }
                else if (CanJiaGongZuoSiJian < new DateTime(2016, 7, 1))
                {
                    // Unregularised people who started between 2015-01-01 and the middle
                    // adjustment date get no adjustment events.
                    if (ZuanZenSiJian == new DateTime(1900, 1, 1) && CanJiaGongZuoSiJian >= new DateTime(2015, 1, 1))
                    {
                        return;
                    }
                    AddSJ(new DateTime(2016, 7, 1), "41", 0);//2016年7月1日
                    AddSJ(new DateTime(2018, 7, 1), "41", 0);//2018年7月1日
                }
                else if (CanJiaGongZuoSiJian < new DateTime(2018, 7, 1))
                {
                    AddSJ(new DateTime(2018, 7, 1), "41", 0);//2018年7月1日
                }
            }
        }
        private void AddSJ(DateTime date, string SJCode, int px)
        {
            // The key uses the priority as the hour, so events on the same day are ordered by
            // priority. Minutes and seconds are dropped by the format. For example, 2010-01-01
            // with px 1 gives "2010010101"; px must lie between 0 and 23.
            string hourPx = DateFormat.Format(new DateTime(date.Year, date.Month, date.Day, px, date.Minute, date.Second), "yyyyMMddHH"); ;

            // The value is the date plus the two-character event code, for example "2010010105".
            if (!YDYSJ.Contains(hourPx))
            {
                YDYSJ.Add(hourPx, DateFormat.Format(date, "yyyyMMdd") + SJCode);
            }
            else
            {
                // A second event with the same date and priority replaces the first, so the later
                // generator wins.
                YDYSJ[hourPx] = DateFormat.Format(date, "yyyyMMdd") + SJCode;
            }
        }


        private void SJ99()
        {
            // The order matters. Because AddSJ overwrites on equal keys, a later generator
            // replaces an earlier one's event on the same date and priority; for example, SJ41
            // replaces SJ30 when both fall on today.
            SJ01();
            SJ03();
            SJ04();
            SJ05();
            SJ14();
            SJ30();
            SJ41();
        }
        private void GenerateSJ() //生成事件函数
        {
            // The schedule is built once per rule; a schedule that is not empty is reused as it
            // is.
            if (YDYSJ.Count == 0)
            {
                SJ99();
            }
        }
        private void GetSJ(SortedList sl, int index, ref DateTime rq, ref string sj)
        {
            // Splits an entry into its yyyyMMdd date, parsed back to a DateTime, and the
            // two-character event code that follows it.
            string strTime = (string)sl.GetByIndex(index);
            rq = DateFormat.Format(strTime.Substring(0, 8), "yyyyMMdd");
            sj = strTime.Substring(8, 2);
        }
        #endregion
        #region TaoGai05
        /// <summary>
        /// 判断这个日期段里面是否存在冠军成绩
        /// </summary>
        /// <param name="StartDate"></param>
        /// <param name="EndDate"></param>
        /// <returns></returns>
        public bool IsZhiXingSouCiGuangJunChengJi(DateTime StartDate, DateTime EndDate)
        {
            // Answers whether a champion result in [StartDate, EndDate) beats the best result
            // before StartDate. It calls GetChengJi as a side effect, which overwrites the Vars*
            // fields and several vars keys.
            ExtProperty yychjlip = this.emp.GetExtPorperty("运动员比赛成绩历史记录");

            string cjcc = "";
            string cjmc = "";
            string gjcc = "";
            string gjmc = "";
            if (yychjlip.Select("hdrq<'" + EndDate + "' and hdrq>='" + StartDate + "'") == 0)
            {
                return false;
            }
            yychjlip.Select("hdrq<'" + EndDate + "' and hdrq>='" + StartDate + "'");
            yychjlip.First();
            cjcc = (string)yychjlip["比赛层次"];
            cjmc = (string)yychjlip["比赛名次"];
            bool FlagFoGJ = false;
            // Only rank "01" at levels 01, 02, 03, 06 or 07 counts as a champion here.
            if ((cjcc == "01" || cjcc == "02" || cjcc == "03" || cjcc == "06" || cjcc == "07") && cjmc == "01")
            {
                GetChengJi(StartDate);
                string YJZ = helper.GetValueEx(189, TimeController.CurrentDate(_Context), new string[] { cjcc, cjmc }, "标准", _Context).ToString();
                string CurZ = helper.GetValueEx(189, TimeController.CurrentDate(_Context), new string[] { VarsBiSaiCengCi, VarsBiSaiMingCi }, "标准", _Context).ToString();
                // A champion standard strictly higher than the best earlier standard (both from
                // table 189) sets the flag. Once true, it stays true for the rest of the scan.
                if (Int32.Parse(YJZ) > Int32.Parse(CurZ))
                {
                    FlagFoGJ = true;
                }
            }
            while (yychjlip.Next())
            {
                gjcc = (string)yychjlip["比赛层次"];
                gjmc = (string)yychjlip["比赛名次"];
                if (gjcc == "01" || gjcc == "02" || gjcc == "03" || gjcc == "06" || gjcc == "07")
                {
                    if (gjmc == "01")
                    {
                        GetChengJi(StartDate);
                        string YJZ = helper.GetValueEx(189, TimeController.CurrentDate(_Context), new string[] { gjcc, gjmc }, "标准", _Context).ToString();
                        string CurZ = helper.GetValueEx(189, TimeController.CurrentDate(_Context), new string[] { VarsBiSaiCengCi, VarsBiSaiMingCi }, "标准", _Context).ToString();
                        if (Int32.Parse(YJZ) > Int32.Parse(CurZ))
                        {
                            FlagFoGJ = true;
                        }
                    }
                }
            }
            return FlagFoGJ;
        }
        /// <summary>
        /// 获取二次光荣的记录
        /// </summary>
        public void GetSouCiGuangJunChengJi(DateTime StartDate, DateTime EndDate)
        {
            // Records the qualifying champion result in the TGCJ fields. They are reset to "00"
            // first, so a range without one leaves the no-result codes.
            ExtProperty yychjlip = this.emp.GetExtPorperty("运动员比赛成绩历史记录");

            string cjcc = "";
            string cjmc = "";
            string gjcc = "";
            string gjmc = "";
            DateTime YJZRQ = new DateTime(1900, 1, 1);
            DateTime GJZRQ = new DateTime(1900, 1, 1);
            TGCJCengCi = "00";
            TGCJMingCi = "00";
            if (yychjlip.Select("hdrq<'" + EndDate + "' and hdrq>='" + StartDate + "'") > 0)
            {
                yychjlip.First();
                YJZRQ = (DateTime)yychjlip["获得日期"];
                cjcc = (string)yychjlip["比赛层次"];
                cjmc = (string)yychjlip["比赛名次"];
                // Every champion record also overwrites the rank, level, file number and
                // change-date keys in vars, and fills "工资薪级" from the employee only when it is
                // unset.
                if ((cjcc == "01" || cjcc == "02" || cjcc == "03" || cjcc == "06" || cjcc == "07") && cjmc == "01")
                {
                    vars["岗位级别"] = cjmc;
                    vars["职务待遇"] = cjcc;
                    if (vars["工资薪级"] == null)
                    {
                        vars["工资薪级"] = emp["薪级"];
                    }
                    vars["依据文件号"] = "04";
                    vars["变动日期"] = YJZRQ;

                    // The result counts only when the first day of the month after the win lies
                    // within [StartDate, EndDate]. A win on 2006-05-20 gives 2006-06-01; a win on
                    // 2006-06-15 gives 2006-07-01, which still passes because the end is
                    // inclusive.
                    GJZRQ = new DateTime(YJZRQ.Year, YJZRQ.Month, 1);
                    GJZRQ = GJZRQ.AddMonths(1);
                    if (GJZRQ >= StartDate && GJZRQ <= EndDate)
                    {
                        TGCJCengCi = cjcc;
                        TGCJMingCi = cjmc;
                    }
                }
                // Later champion records overwrite earlier ones, so the last qualifying one in the
                // scan decides the TGCJ fields.
                while (yychjlip.Next())
                {
                    YJZRQ = (DateTime)yychjlip["获得日期"];
                    gjcc = (string)yychjlip["比赛层次"];
                    gjmc = (string)yychjlip["比赛名次"];
                    if (gjcc == "01" || gjcc == "02" || gjcc == "03" || gjcc == "06" || gjcc == "07")
                    {
                        if (gjmc == "01")
                        {
                            vars["岗位级别"] = gjmc;
                            vars["职务待遇"] = gjcc;
                            if (vars["工资薪级"] == null)
                            {
                                vars["工资薪级"] = emp["薪级"];
                            }
                            vars["依据文件号"] = "04";
                            vars["变动日期"] = YJZRQ;
                            GJZRQ = new DateTime(YJZRQ.Year, YJZRQ.Month, 1);
                            GJZRQ = GJZRQ.AddMonths(1);
                            if (GJZRQ >= StartDate && GJZRQ <= EndDate)
                            {
                                TGCJCengCi = gjcc; ;
                                TGCJMingCi = gjmc;
                            }
                        }
                    }
                }
            }
        }
        public void GetChengJi(DateTime EndDate)
        {
            // Finds the result with the highest table-189 standard among results before EndDate
            // and copies it into the Vars* fields and vars.
            ErrorMessage = "获取历次比赛的最好成绩名次";
            ExtProperty yychjlip = this.emp.GetExtPorperty("运动员比赛成绩历史记录");

            string cjcc = "";
            string cjmc = "";
            string gjcc = "";
            string gjmc = "";
            DateTime YJZRQ = new DateTime(1900, 1, 1);
            // With no results, only the three sentinels are set, and vars is left untouched.
            if (yychjlip.Select("hdrq<'" + EndDate + "'") == 0)
            {
                VarsBiSaiCengCi = "00";
                VarsBiSaiMingCi = "00";
                VarsWeiCanJiaBiSai = "未参加比赛";
                return;
            }

            DateTime ActualityDate = EndDate;
            yychjlip.Select("hdrq<'" + ActualityDate + "'");
            yychjlip.First();
            // The first record seeds the best value. The TGCJ fields always take it, because
            // TGCJDateTime has just been set to its own date.
            YJZRQ = (DateTime)yychjlip["获得日期"];
            TGCJDateTime = YJZRQ;
            VarsBiSaiRiQi = YJZRQ;
            cjcc = (string)yychjlip["比赛层次"];
            cjmc = (string)yychjlip["比赛名次"];
            //300时取套改工资前最高的成绩津贴
            if (YJZRQ < ActualityDate && YJZRQ >= TGCJDateTime)
            {

                TGCJCengCi = cjcc;
                TGCJMingCi = cjmc;
            }
            string cjbz = helper.GetValueEx(189, TimeController.CurrentDate(_Context), new string[] { cjcc, cjmc }, "标准", _Context).ToString();
            VarsChengJiJinTie = cjbz;
            VarsBiSaiCengCi = cjcc;
            VarsBiSaiMingCi = cjmc;
            while (yychjlip.Next())
            {
                gjcc = (string)yychjlip["比赛层次"];
                gjmc = (string)yychjlip["比赛名次"];
                string gjbz = helper.GetValueEx(189, TimeController.CurrentDate(_Context), new string[] { gjcc, gjmc }, "标准", _Context).ToString();
                // A later record replaces the best only when its standard is strictly higher, so
                // on a tie the earlier record stays. Standards must parse as integers.
                if (Int32.Parse(cjbz) < Int32.Parse(gjbz))
                {
                    YJZRQ = (DateTime)yychjlip["获得日期"];
                    VarsBiSaiRiQi = YJZRQ;
                    VarsChengJiJinTie = gjbz;
                    VarsBiSaiCengCi = gjcc;
                    VarsBiSaiMingCi = gjmc;
                    if (YJZRQ < ActualityDate && YJZRQ >= TGCJDateTime)
                    {
                        TGCJCengCi = gjcc;
                        TGCJMingCi = gjmc;
                        TGCJDateTime = YJZRQ;
                    }
                    cjbz = gjbz;
                }
            }
            //修改套改期间的bug
            vars["执行日期"] = new DateTime(YJZRQ.Year + 1, 1, 1);
            vars["岗位级别"] = VarsBiSaiMingCi;
            vars["职务待遇"] = VarsBiSaiCengCi;
            if (vars["工资薪级"] == null)
            {
                vars["工资薪级"] = emp["薪级"];
            }
            vars["依据文件号"] = "04";
            vars["变动日期"] = YJZRQ;
        }
        public void GetDSChengJi(DateTime EndDate)
        {
            ErrorMessage = "获取历次登山的最好成绩名次";
            ExtProperty dsyychjlip = this.emp.GetExtPorperty("登山运动员比赛成绩历史记录");

            string dscjcc = "";
            string dscjmc = "";
            string dsgjcc = "";
            string dsgjmc = "";
            DateTime YJZRQ = new DateTime(1900, 1, 1);
            // Records are selected up to today, not up to EndDate; EndDate only limits which
            // records may set the TGDS fields.
            if (dsyychjlip.Select("hdrq<'" + TimeController.CurrentDate(_Context) + "'") == 0)
            {
                // Without climbing records, level and rank become "11" and the TGDS fields are
                // left as they were.
                VarsDSBiSaiCengCi = "11";
                VarsDSBiSaiMingCi = "11";
                return;
            }
            else
            {
                DateTime ActualityDate = EndDate;
                dsyychjlip.Select("hdrq<'" + TimeController.CurrentDate(_Context) + "'");
                dsyychjlip.First();
                YJZRQ = (DateTime)dsyychjlip["获得日期"];
                // This shares TGCJDateTime with GetChengJi, so this call resets the date gate that
                // GetChengJi left.
                TGCJDateTime = YJZRQ;
                VarsDSBiSaiRiQi = YJZRQ;
                dscjcc = (string)dsyychjlip["登山比赛层次"];
                dscjmc = (string)dsyychjlip["登山比赛名次"];
                // A non-zero rank numerically below its level is rejected; for example, level "03"
                // with rank "02" throws, while rank "00" passes. Only the first record is checked
                // here.
                if (Int32.Parse(dscjmc) != 0 && Int32.Parse(dscjmc) < Int32.Parse(dscjcc))
                {
                    throw new ApplicationException("成绩不合逻辑,请检查后再录入!");
                }
                if (YJZRQ < ActualityDate && YJZRQ >= TGCJDateTime)
                {

                    TGDSCJCengCi = dscjcc;
                    TGDSCJMingCi = dscjmc;
                }
                string dscjbz = helper.GetValueEx(190, TimeController.CurrentDate(_Context), new string[] { dscjcc, dscjmc }, "标准", _Context).ToString();
                VarsDSChengJiJinTie = dscjbz;
                VarsDSBiSaiCengCi = dscjcc;
                VarsDSBiSaiMingCi = dscjmc;

                while (dsyychjlip.Next())
                {
                    dsgjcc = (string)dsyychjlip["登山比赛层次"];
                    dsgjmc = (string)dsyychjlip["登山比赛名次"];
                    string dsgjbz = helper.GetValueEx(190, TimeController.CurrentDate(_Context), new string[] { dsgjcc, dsgjmc }, "标准", _Context).ToString();
                    // The highest table-190 standard wins, with ties keeping the earlier record,
                    // as in GetChengJi.
                    if (Int32.Parse(dscjbz) < Int32.Parse(dsgjbz))
                    {
                        YJZRQ = (DateTime)dsyychjlip["获得日期"];
                        VarsDSBiSaiRiQi = YJZRQ;
                        VarsDSChengJiJinTie = dsgjbz;
                        VarsDSBiSaiCengCi = dsgjcc;
                        VarsDSBiSaiMingCi = dsgjmc;
                        if (YJZRQ < ActualityDate && YJZRQ >= TGCJDateTime)
                        {
                            TGDSCJCengCi = dsgjcc;
                            TGDSCJMingCi = dsgjmc;
                            TGCJDateTime = YJZRQ;
                        }
                        dscjbz = dsgjbz;
                    }
                }
                // Execution is January 1 of the year after the best climb, written to the "登山"
                // keys.
                vars["登山执行日期"] = new DateTime(YJZRQ.Year + 1, 1, 1);
                vars["登山岗位级别"] = VarsDSBiSaiMingCi;
                vars["登山职务待遇"] = VarsDSBiSaiCengCi;
                if (vars["登山工资薪级"] == null)
                {
                    vars["登山工资薪级"] = emp["薪级"];
                }
                vars["登山依据文件号"] = "04";
                vars["登山变动日期"] = YJZRQ;
            }
        }
        /// <summary>
        /// 取套改工资前最高的成绩
        /// </summary>
        /// <param name="EndTime"></param>
        private void CJInfo(DateTime EndTime)
        {
            // After the search, missing TGCJ values default to "00", so AddGZList never copies a
            // null rank or level.
            GetChengJi(EndTime);
            if (TGCJCengCi == null)
            {
                TGCJCengCi = "00";
            }
            if (TGCJMingCi == null)
            {
                TGCJMingCi = "00";
            }
        }
        /// <summary>
        /// 取套改工资前最高的登山成绩
        /// </summary>
        /// <param name="EndTime"></param>
        private void DSCJInfo(DateTime EndTime)
        {
            // If either TGDS value is missing, both default to "11", the no-climbing code.
            GetDSChengJi(EndTime);
            if (TGDSCJCengCi == null || TGDSCJMingCi == null)
            {
                TGDSCJCengCi = "11";
                TGDSCJMingCi = "11";
            }
        }
        #endregion
        #region ZhengChangJinSheng
        /// <summary>
        /// 正常工龄晋升
        /// </summary>
        private void ZhengChangJinSheng(DateTime dtmDate)
        {
            int YDYLeiXing;
            DateTime CurTime = TimeController.CurrentDate(_Context);
            // Promotions up to one month ahead of today are applied; later ones are skipped.
            if (dtmDate < CurTime.AddMonths(1))
            {
                YDYLeiXing = YDYType();
                ErrorMessage = "正常晋升事件处理";
                if (YDYLeiXing == 8)
                {
                    // Refreshes the best result up to the promotion date, then raises the grade by
                    // one. "工资薪级" must already hold an int, which the conversion or regularisation
                    // sets.
                    GetChengJi(dtmDate);
                    vars["工资薪级"] = (int)vars["工资薪级"] + 1;
                    vars["工资变动原因"] = "05";
                    vars["执行日期"] = new DateTime(dtmDate.Year, 1, 1);
                    vars["依据文件号"] = "04";
                    vars["变动日期"] = dtmDate;
                    AddGZList();
                    // The description is set after AddGZList but before AddBDYYList, which is the
                    // call that reads it.
                    vars["工资变动详细原因"] = (dtmDate.Year - 1).ToString() + "年考核结果为合格以上，" + DateFormat.Format(new DateTime(dtmDate.Year, 1, 1), "yyyy-MM-dd") + "正常晋升运动员基础津贴档次。";
                    AddBDYYList();
                }
                if (YDYLeiXing == 9)
                {
                    // The mountaineering promotion raises "登山工资薪级" by one and executes on January
                    // 1 of the promotion year.
                    vars["登山工资薪级"] = (int)vars["登山工资薪级"] + 1;
                    vars["登山工资变动原因"] = "05";
                    vars["登山依据文件号"] = "04";
                    vars["登山执行日期"] = new DateTime(dtmDate.Year, 1, 1);
                    vars["登山变动日期"] = dtmDate;
                    AddDSGZList();
                    vars["工资变动详细原因"] = (dtmDate.Year - 1).ToString() + "年考核结果为合格以上，" + DateFormat.Format(new DateTime(dtmDate.Year, 1, 1), "yyyy-MM-dd") + "正常晋升运动员基础津贴档次。";
                    AddBDYYList();
                }
            }
        }
        #endregion
        #region ZhuanZhengDingJi
        /// <summary>
        /// 转正定级
        /// </summary>
        private void ZhuanZhengDingJi(DateTime dtmDate)
        {
            ErrorMessage = "新入队(转正定级)事件处理";
            DateTime ZiWeiSouZi = new DateTime(2006, 6, 30);
            // Only regularisation dates after the cutover and before today are handled.
            if (dtmDate > ZiWeiSouZi && dtmDate < TimeController.CurrentDate(_Context))
            {
                // XinRuDui also fills VarsJiTieDangCi and the competition and climbing best
                // results for the regularisation year.
                XinRuDui();//计算出TGDSCJCengCi及TGDSCJMingCi

                #region 转正确定基础津贴档次
                int intTmpLN = GetGongZuoNianXian(dtmDate);

                int jtdc = GetJTDangCi(intTmpLN.ToString());
                #endregion
                vars["工资变动详细原因"] = DateFormat.Format(dtmDate, "yyyy-MM-dd") + "运动员转正定级，运龄" + intTmpLN.ToString() + "年，基础津贴档次确定为" + jtdc.ToString() + "。";
                // Writes a special-post allowance row with code 40 and zero amount and ratios.
                ExtProperty tssgwjtep = emp.GetExtPorperty("事业特殊岗位津贴");
                ListDictionary ldA = new ListDictionary();
                ldA["津贴代码"] = 40;
                ldA["金额"] = 0;
                ldA["财政比例"] = 0;
                ldA["单位比例"] = 0;
                tssgwjtep.AcceptSingleListDictionary(ldA, _Context);
                tssgwjtep.SaveDirect(_Context);

                // If the reason is already "04", no rows are added, but the description is still
                // recorded below.
                if ((string)vars["工资变动原因"] != "04")
                {

                    //设变动日期为转正的日期
                    vars["工资变动原因"] = "04";
                    vars["执行日期"] = new DateTime(dtmDate.Year, dtmDate.Month, 1);
                    vars["变动日期"] = dtmDate;
                    // The file number here is the name of code "04" in enum 111, not the bare code
                    // used by the other handlers.
                    vars["依据文件号"] = GetEnumName(111, "04");
                    vars["岗位级别"] = TGDSCJMingCi;
                    vars["工资薪级"] = jtdc;
                    vars["职务待遇"] = TGDSCJCengCi;
                    // Rows go into both streams whatever the department type; the mountaineering
                    // row executes one month after the competition row.
                    AddGZList();
                    ////////其他的调整
                    vars["登山工资变动原因"] = "04";
                    vars["登山执行日期"] = new DateTime(dtmDate.Year, dtmDate.Month, 1).AddMonths(1);
                    vars["登山变动日期"] = dtmDate;
                    vars["登山依据文件号"] = GetEnumName(111, "04");
                    vars["登山岗位级别"] = TGDSCJMingCi;
                    vars["登山工资薪级"] = jtdc;
                    vars["登山职务待遇"] = TGDSCJCengCi;
                    AddDSGZList();
                }
                AddBDYYList();
            }
        }
        #endregion
        #region WorkDaoDong
        /// <summary>
        /// 工作调动函数
        /// </summary>
        private void GongZuoDaoDong(DateTime dtmDate)
        {
            int YDYLeiXing = YDYType();
            ErrorMessage = "工作调动事件处理";
            if (YDYLeiXing == 8)
            {
                // A competition transfer refreshes the best result up to the transfer date and
                // executes on the first day of the following month.
                GetChengJi(dtmDate);
                vars["工资变动原因"] = "03";
                vars["执行日期"] = new DateTime(dtmDate.Year, dtmDate.Month, 1).AddMonths(1);
                vars["依据文件号"] = "04";
                vars["变动日期"] = dtmDate;
                AddGZList();
                vars["工资变动详细原因"] = DateFormat.Format(dtmDate, "yyyy-MM-dd") + ",运动员工作调动。";
                AddBDYYList();
            }
            if (YDYLeiXing == 9)
            {
                vars["登山工资变动原因"] = "03";
                vars["登山依据文件号"] = "04";
                // A mountaineering transfer executes on January 1 of the transfer year instead.
                vars["登山执行日期"] = new DateTime(dtmDate.Year, 1, 1);
                vars["登山变动日期"] = dtmDate;
                AddDSGZList();
                vars["工资变动详细原因"] = DateFormat.Format(dtmDate, "yyyy-MM-dd") + ",运动员工作调动。";
                AddBDYYList();
            }
        }
        /// <summary>
        /// 取得职工当前的工龄。
        /// </summary>
        /// <returns></returns>
        public int GetGongZuoNianXian(DateTime DT)
        {
            int xueling = GetXueLing();
            // Years = DT year − start year + years worked before + schooling − failed years before
            // DT's year − pre-1993 interruptions + 1. For example, DT 2010 with start 2005 and 2
            // schooling years gives 8.
            VarsYunLing = DT.Year - this.CanJiaGongZuoSiJian.Year + (int)emp["参加工作前工龄"] + xueling - GetKHF(DT) - get93QZDGL() + 1;
            // Also refreshes TGZDGL and TGNX as a side effect, for the conversion summary that Run
            // writes.
            TGZDGL = get93QZDGL() + getAfter93ZDGL();
            TGNX = TaoGaiNianXian;
            // A negative count is clamped to 0.
            if (VarsYunLing < 0)
            {
                VarsYunLing = 0;
            }
            return VarsYunLing;
        }
        private int GetXueLing()
        {
            ExtProperty xitj = emp.GetExtPorperty("学历历史记录");
            // Only education records before the cutover count; without any, schooling adds
            // nothing.
            if (xitj.Select("rq<'" + DateFormat.Format(new DateTime(2006, 7, 1), "yyyy-MM-dd") + "'") == 0)
            {
                return 0;
            }
            ExtProperty khljlep = this.emp.GetExtPorperty("考核结果历史记录");
            int XueLing = 0;
            while (xitj.Next())
            {
                string XueLi = (string)xitj["学历"];
                int BuJZGL = (int)xitj["不计入工龄的年限"];
                int SetTime = ((DateTime)xitj["日期"]).Year;
                // Each year excluded from service must really be an interruption. For a record in
                // 2000 with 2 years, 1999 and 1998 are checked, and an assessment other than '6'
                // in either year throws.
                for (int i = 1; i <= BuJZGL; i++)
                {
                    if (khljlep.Select("kaohe<>'6' and khnd=" + Convert.ToString(SetTime - i)) > 0)
                    {
                        throw new ApplicationException("考核结果中显示不是“中断工龄”,但是学历历史记录中却有“不计入工龄的年限”,请将“不计入工龄的年限”的值设置为0。");
                    }
                }
                XueLing += BuJZGL;
            }

            return XueLing;
        }
        #endregion
        #region XinRuDui
        private void XinRuDui()
        {
            // Zero working years still get grade 1. This overrides the string GetJTDangCi stored,
            // before the standard is looked up.
            int GZNX = GetGongZuoNianXian(JinRuDanWeiSiJian);
            int JTDC = GetJTDangCi(GZNX.ToString());
            if (GZNX == 0)
            {
                JTDC = 1;
            }
            VarsJiTieDangCi = JTDC.ToString();
            VarsJiChuJinTie = GetJiChuJT();
            // Best results are searched from January 1 of the regularisation year; a qualifying
            // champion takes the champion path.
            DateTime getCJDate = new DateTime(ZuanZenSiJian.Year, 1, 1);
            DateTime getCJEndTime = ZuanZenSiJian;
            DateTime getCJStartTime = new DateTime(ZuanZenSiJian.Year, 1, 1);
            if (IsZhiXingSouCiGuangJunChengJi(getCJStartTime, getCJEndTime))
            {
                GetSouCiGuangJunChengJi(getCJStartTime, getCJEndTime);
            }
            else
            {
                GetChengJi(getCJDate);
            }
            GetDSChengJi(getCJDate);
        }
        #endregion
        #region XinCanJia
        private void XinCanJia(DateTime dtmDate)
        {
            XinRuDui();
            int Work_Year = GetGongZuoNianXian(dtmDate);
            int htg = GetJTDangCi(Work_Year.ToString());

            int YDYLeiXing = YDYType();
            ExtProperty XueLi_EP = emp.GetExtPorperty("学历历史记录");
            // The trial-period regional difference needs an education record dated on or before
            // the start date.
            if (XueLi_EP.Select("rq<='" + DateFormat.Format(this.CanJiaGongZuoSiJian, "yyyy-MM-dd") + "'") == 0)
            {
                throw new ApplicationException("缺少参加工作前学历历史记录");
            }
            XueLi_EP.Last();
            string[] strQyc = new string[2];
            strQyc[0] = (string)XueLi_EP["学历"];
            // The same region clamp as in Run: categories of 5 and above, or empty, are looked up
            // as "4".
            if (strDiQuGongZi != null && strDiQuGongZi != "" && Int32.Parse(strDiQuGongZi) < 5)
            {
                strQyc[1] = strDiQuGongZi;
            }
            else
            {
                strQyc[1] = "4";
            }
            // Parameter table 111, column "试用期地区差", gives the trial-period difference at the event
            // date for this education and region.
            vars["地区差"] = (decimal)helper.GetValue(111, dtmDate, strQyc, "试用期地区差", _Context);
            DateTime Bianhao = TimeController.CurrentDate(_Context);
            bool Flag = false;
            // Unregularised post-1993 starters get a special-post allowance row with code 40,
            // amount 600 and ratio 100.
            if (CanJiaGongZuoSiJian >= new DateTime(1993, 10, 1) && ZuanZenSiJian <= new DateTime(1900, 1, 1))
            {
                Flag = true;
            }
            if (Flag)
            {
                ExtProperty tssgwjtep = emp.GetExtPorperty("事业特殊岗位津贴");
                ListDictionary ldA = new ListDictionary();
                ldA["津贴代码"] = 40;
                ldA["金额"] = 600;
                ldA["财政比例"] = 100;
                ldA["单位比例"] = 0;
                tssgwjtep.AcceptSingleListDictionary(ldA, _Context);
                tssgwjtep.SaveDirect(_Context);
            }
            // The trial event is recorded once per stream; a reason already at "32" prevents a
            // second row. The grade is 0 during the trial.
            if (YDYLeiXing == 8 && ((string)vars["工资变动原因"] != "32"))
            {
                vars["工资变动原因"] = "32";
                vars["执行日期"] = new DateTime(dtmDate.Year, dtmDate.Month, 1).AddMonths(1);
                vars["变动日期"] = dtmDate;
                vars["依据文件号"] = "04";
                vars["岗位级别"] = TGCJMingCi;
                vars["工资薪级"] = 0;
                vars["职务待遇"] = TGCJCengCi;
                AddGZList();
                vars["工资变动详细原因"] = DateFormat.Format(dtmDate, "yyyy-MM-dd") + string.Format("运动员试训，试训期间发放试训津贴费。");
                AddBDYYList();
            }
            if (YDYLeiXing == 9 && ((string)vars["登山工资变动原因"] != "32"))
            {
                vars["登山工资变动原因"] = "32";
                vars["登山执行日期"] = new DateTime(dtmDate.Year, dtmDate.Month, 1).AddMonths(1);
                vars["登山变动日期"] = dtmDate;
                vars["登山依据文件号"] = "04";
                vars["登山岗位级别"] = TGDSCJMingCi;
                vars["登山工资薪级"] = 0;
                vars["登山职务待遇"] = TGDSCJCengCi;
                AddDSGZList();
                vars["工资变动详细原因"] = DateFormat.Format(dtmDate, "yyyy-MM-dd") + string.Format("运动员试训，试训期间发放试训津贴费。");
                AddBDYYList();
            }
        }
        #endregion
        #region ChengJiBianDong
        private void ChengJiBianDong(DateTime dtmDate)
        {
            ErrorMessage = "运动员成绩变动处理";
            int YDYLeiXing = YDYType();
            bool Flag = false;
            // For unregularised post-1993 starters the grade is reset to 0 before any result rows
            // are built.
            if (CanJiaGongZuoSiJian >= new DateTime(1993, 10, 1) && ZuanZenSiJian <= new DateTime(1900, 1, 1))
            {
                Flag = true;
            }
            if (Flag)
            {
                vars["工资薪级"] = 0;
            }
            DateTime CurTime = TimeController.CurrentDate(_Context);
            if (dtmDate <= CurTime)
            {
                if (YDYLeiXing == 8)
                {
                    ExtProperty cjjlep = emp.GetExtPorperty("运动员比赛成绩历史记录");
                    DateTime ActualityDate = TimeController.CurrentDate(_Context);
                    DateTime minDateTime = new DateTime(1900, 1, 1);
                    string gjcengci = "";
                    string gjmingci = "";
                    DateTime GJZRQ = new DateTime(1900, 1, 1);
                    int DaoJiChaCiShu = 0;
                    bool ifGJChengJi = false;
                    // Without any results, the no-competition sentinels are set and nothing is
                    // recorded.
                    if (cjjlep.Select("hdrq<'" + ActualityDate + "'") == 0)
                    {
                        VarsBiSaiCengCi = "00";
                        VarsBiSaiMingCi = "00";
                        VarsWeiCanJiaBiSai = "未参加比赛";
                        return;
                    }
                    // Only results after the cutover create rows here; earlier ones are covered by
                    // the conversion.
                    if (cjjlep.Select("hdrq>'" + new DateTime(2006, 7, 1) + "'" + "and hdrq<'" + ActualityDate + "'") == 0)
                    {
                        return;
                    }
                    cjjlep.Select("hdrq>'" + new DateTime(2006, 7, 1) + "'" + "and hdrq<'" + ActualityDate + "'");
                    cjjlep.First();
                    // The first result after the cutover seeds the scan. Its promotion date is
                    // January 1 of the following year.
                    dtmDate = (DateTime)cjjlep["获得日期"];
					//晋升日期
                    DateTime tmpRQ = new DateTime(dtmDate.Year + 1, 1, 1);
                    VarsBiSaiRiQi = dtmDate;

                    string cjcengci = (string)cjjlep["比赛层次"];
                    string cjmingci = (string)cjjlep["比赛名次"];
                    string cjbz = helper.GetValueEx(189, TimeController.CurrentDate(_Context), new string[] { cjcengci, cjmingci }, "标准", _Context).ToString();
                    int dijichajieshu = 0;
					// Here only rank "01" at levels 01, 02, 03 or 07 counts as a champion.
					if (cjcengci == "01" || cjcengci == "02" || cjcengci == "03" || cjcengci == "07")
					{
						if (cjmingci == "01")
                        {
                            ifGJChengJi = true;
                        }
                    }
                    // A champion result is adopted at once. A non-champion result is adopted only
                    // once its January 1 promotion date has been reached.
                    if (ifGJChengJi)
                    {
                        GJZRQ = (DateTime)cjjlep["获得日期"];
                        VarsGJCengCi = cjcengci;
                        VarsGJMingCi = cjmingci;
                        VarsChengJiJinTie = cjbz;
                        VarsBiSaiCengCi = cjcengci;
                        VarsBiSaiMingCi = cjmingci;
                    }
                    else
                    {
                        if (tmpRQ <= CurTime)
                        {
                            VarsChengJiJinTie = cjbz;
                            VarsBiSaiCengCi = cjcengci;
                            VarsBiSaiMingCi = cjmingci;
                        }
                    }
                    bool SFGJ = false;
                    if (ifGJChengJi)
                    {
                        // SFGJ marks that this record is the earliest champion found. Such records
                        // do not get a "30" row; they are recorded as "31" after the loop.
                        SFGJ = (GJZRQ == dtmDate);
                    }
					bool Flag5;
                    Flag5 = (!SFGJ && VarsBiSaiCengCi != "00" && VarsBiSaiMingCi != "00");                     
                    
					// Non-champion improvements with a real level and rank produce a "30" row
					// executed on January 1 of the next year.
					if (Flag5 && (tmpRQ <= CurTime))
                    {
						SFGJ = false;
                        vars["变动日期"] = dtmDate;
                        vars["执行日期"] = tmpRQ;
                        vars["工资变动原因"] = "30";
                        vars["依据文件号"] = "04";
                        vars["岗位级别"] = VarsBiSaiMingCi;
                        vars["职务待遇"] = VarsBiSaiCengCi;
                        string one = GetEnumName(127, VarsBiSaiCengCi);
                        string TS_STARTDATE = DateFormat.Format(new DateTime(dtmDate.Year + 1, 1, 1), "yyyy-MM-dd");
                        //特殊处理
                        if (ifGJChengJi && (GJZRQ == dtmDate))
                        {
                            vars["执行日期"] = new DateTime(dtmDate.Year, dtmDate.Month, 1).AddMonths(1);
                            VarsGJBiSaiRiQi = new DateTime(dtmDate.Year, dtmDate.Month, 1).AddMonths(1);
                            IsGJChengJi = true;
                            TS_STARTDATE = DateFormat.Format(new DateTime(dtmDate.Year, dtmDate.Month, 1).AddMonths(1), "yyyy-MM-dd");
                        }
                        // Rows and descriptions are added only when the execution year is not
                        // after the current year.
                        DateTime RQtmp = (DateTime)vars["执行日期"];
                        if (RQtmp.Year <= CurTime.Year)
                        {
                            dijichajieshu = Int32.Parse(cjcengci);
                            if (dijichajieshu == 1 && cjmingci == "01" && cjcengci != "00" && cjcengci != "" && cjcengci != null)
                            {
                                intDaoJiCha[dijichajieshu] = intDaoJiCha[dijichajieshu] + 1;
                            }
                            AddGZList();
                        }
                        string time_desc = dtmDate.Year.ToString() + "年" + dtmDate.Month.ToString() + "月" + dtmDate.Day.ToString() + "日" + "参加了“" + one + "”级别的比赛,";
                        string time_desc1 = "获得了第" + Int32.Parse(VarsBiSaiMingCi) + "名。从" + TS_STARTDATE + "起,成绩津贴按该名次发放。";
                        string time_desc2 = "没有获得名次,不计算成绩津贴。";
                        string memoInfo = null;
                        if (VarsBiSaiMingCi == "00")
                        {
                            memoInfo = time_desc + time_desc2;
                        }
                        else
                        {
                            memoInfo = time_desc + time_desc1;
                        }
                        vars["工资变动详细原因"] = memoInfo;
						//只有晋升日大于比赛日末（前面保证）情况下才记录跳跃的历史
                        //这种情况必须满足晋升记录日期的年份小于等于当前年份
                        if (RQtmp.Year <= CurTime.Year)
                        {
                            AddBDYYList();
                        }

                    }
                    // Each later result is checked against the best so far. ifGJChengJi is never
                    // reset in this loop, so once a champion has been seen, every later promotion
                    // date becomes the first day of the month after the result.
                    while (cjjlep.Next())
                    {
                        gjcengci = (string)cjjlep["比赛层次"];
						gjmingci = (string)cjjlep["比赛名次"];
						if (gjcengci == "01" || gjcengci == "02" || gjcengci == "03" || gjcengci == "07")
						{
							if (gjmingci == "01")
							{
								ifGJChengJi = true;
							}
						}
						dtmDate = (DateTime)cjjlep["获得日期"];
						
						if (ifGJChengJi)//修改GJ2成绩常见的bug开始
						{
							tmpRQ = new DateTime(dtmDate.Year, dtmDate.Month, 1).AddMonths(1);
						}
						else
						{
							tmpRQ = new DateTime(dtmDate.Year + 1, 1, 1);
						}//修改GJ2成绩常见的bug结束
                        string gjbz = helper.GetValueEx(189, TimeController.CurrentDate(_Context), new string[] { gjcengci, gjmingci }, "标准", _Context).ToString();
                        bool tmpbol = false;
                        // Repeat world-level titles pass on an equal standard, so a second
                        // identical title still counts; every other result needs a strictly higher
                        // standard.
                        if (gjcengci == "01" && gjmingci == "01")
                        {
                            //只控制世界冠军成绩倒级差
                            tmpbol = (Int32.Parse(cjbz) <= Int32.Parse(gjbz));
                        }
                        else
                        {
                            tmpbol = (Int32.Parse(cjbz) < Int32.Parse(gjbz));
                        }
                        if (tmpbol && (tmpRQ <= TimeController.CurrentDate(_Context)))
                        {
                            VarsChengJiJinTie = gjbz;
                            VarsBiSaiCengCi = gjcengci;
                            VarsBiSaiMingCi = gjmingci;
                            cjbz = gjbz;
                            //二次光荣的获得时间
                            if (gjcengci == "01" || gjcengci == "02" || gjcengci == "03" || gjcengci == "07")
                            {
                                if (gjmingci == "01")
                                {
                                    DateTime gjrqtmp = (DateTime)cjjlep["获得日期"];
                                    // GJZRQ keeps the earliest champion date seen, together with
                                    // that title's level and rank.
                                    if (GJZRQ > gjrqtmp || GJZRQ == minDateTime)
                                    {
                                        GJZRQ = gjrqtmp;
                                        ifGJChengJi = true;
                                        VarsGJCengCi = gjcengci;
                                        VarsGJMingCi = gjmingci;
                                    }
                                }
                            }

                            if (ifGJChengJi)
                            {
                                SFGJ = (GJZRQ == dtmDate);
                            }
                            Flag5 = (!SFGJ && VarsBiSaiCengCi != "00" && VarsBiSaiMingCi != "00");
                            DateTime TEMP1 = new DateTime(dtmDate.Year + 1, 1, 1);
                            if (Flag5 && (TEMP1 <= CurTime))//2004-10-20 Start
                            {
                                SFGJ = false;
                                vars["变动日期"] = dtmDate;
                                vars["执行日期"] = TEMP1;
                                vars["工资变动原因"] = "30";
                                vars["依据文件号"] = "04";
                                vars["岗位级别"] = VarsBiSaiMingCi;
                                vars["职务待遇"] = VarsBiSaiCengCi;
                                string one = GetEnumName(127, VarsBiSaiCengCi);
                                string TS_STARTDATE = DateFormat.Format(new DateTime(dtmDate.Year + 1, 1, 1), "yyyy-MM-dd");
                                //特殊处理
                                if (ifGJChengJi && (GJZRQ == dtmDate))
                                {
                                    vars["执行日期"] = new DateTime(dtmDate.Year, dtmDate.Month, 1).AddMonths(1);
                                    VarsGJBiSaiRiQi = new DateTime(dtmDate.Year, dtmDate.Month, 1).AddMonths(1);
                                    IsGJChengJi = true;
                                    TS_STARTDATE = DateFormat.Format(new DateTime(dtmDate.Year, dtmDate.Month, 1).AddMonths(1), "yyyy-MM-dd");
                                }
                                DateTime RQtmp = (DateTime)vars["执行日期"];
                                // End
                                if (RQtmp.Year <= CurTime.Year)
                                {
                                    dijichajieshu = Int32.Parse(gjcengci);
                                    if (dijichajieshu == 1 && gjmingci == "01" && gjcengci != "00" && gjcengci != "" && gjcengci != null)
                                    {
                                        intDaoJiCha[dijichajieshu] = intDaoJiCha[dijichajieshu] + 1;
                                        Vars2No1Date = (DateTime)cjjlep["获得日期"];
                                        Vars2No1CengCi = gjcengci;
                                        Vars2No1MingCi = gjmingci;
                                    }
                                    AddGZList();
                                }
                                string time_desc = dtmDate.Year.ToString() + "年" + dtmDate.Month.ToString() + "月" + dtmDate.Day.ToString() + "日" + "参加了“" + one + "”级别的比赛,";
                                string time_desc1 = "获得了第" + Int32.Parse(VarsBiSaiMingCi) + "名。从" + TS_STARTDATE + "起,成绩津贴按该名次发放。";
                                string time_desc2 = "没有获得名次,不计算成绩津贴。";
                                string memoInfo = null;
                                if (VarsBiSaiMingCi == "00")
                                {
                                    memoInfo = time_desc + time_desc2;
                                }
                                else
                                {
                                    memoInfo = time_desc + time_desc1;
                                }
                                vars["工资变动详细原因"] = memoInfo;
                                //只有晋升日大于比赛日末（前面保证）情况下才记录跳跃的历史
                                //这种情况必须满足晋升记录日期的年份小于等于当前年份
                                if (RQtmp.Year <= CurTime.Year)
                                {
                                    AddBDYYList();
                                }
                            }
                        }
                    }
					DateTime tmpdate1 = new DateTime(dtmDate.Year + 1, 1, 1);
					string One_STARTDATE = DateFormat.Format(tmpdate1, "yyyy-MM-dd");
					if (ifGJChengJi && GJZRQ == dtmDate)
					{
						int iYear=0,iMonth=0;
						if (GJZRQ.Month == 12)
						{
							iYear= GJZRQ.Year + 1;
							iMonth= 1;
						}
						else
						{
							iYear=GJZRQ.Year;
							iMonth=GJZRQ.Month + 1;
						}
						One_STARTDATE = DateFormat.Format(new DateTime(iYear,iMonth,1),"yyyy-MM-dd");
					}
					// When any champion was found, a "31" row is added, executed on the first day
					// of the month after the earliest win. December wraps to January, so a win on
					// 2009-12-05 gives 2010-01-01.
					if (ifGJChengJi && GJZRQ != minDateTime)
					{	
						int iYear,iMonth;
						if (GJZRQ.Month == 12)
						{
							iYear = GJZRQ.Year + 1;
							iMonth = 1;
						}
						else
						{
							iYear = GJZRQ.Year;
							iMonth = GJZRQ.Month + 1;
						}
						string theYear = GJZRQ.Year.ToString() + "年" + GJZRQ.Month.ToString() + "月" + GJZRQ.Day.ToString() + "日";
						vars["执行日期"]= new DateTime(iYear,iMonth,1);
						vars["岗位级别"]= VarsGJMingCi;
						vars["职务待遇"] = VarsGJCengCi;
						if (vars["工资薪级"] == null)
						{
							vars["工资薪级"] = emp["薪级"];
						}
						vars["工资变动原因"]="31";
						vars["依据文件号"]= "04";
						vars["变动日期"]= GJZRQ;
						// The counter slot comes from the last record read, or from the first
						// record when no later record was read.
						if (cjcengci != "")
						{
							if (gjcengci != "")
							{
								dijichajieshu = Int32.Parse(gjcengci);
							}
							else
							{
								dijichajieshu = Int32.Parse(cjcengci);
							}
						}
						if (gjmingci == "01" && gjcengci != "00" && gjcengci != "" && gjcengci != null)
						{
							intDaoJiCha[dijichajieshu] = intDaoJiCha[dijichajieshu] + 1;
						}
						AddGZList();
						string one = GetEnumName(127, VarsGJCengCi);;
						string STS_STARTDATE = iYear.ToString() + "年" + iMonth.ToString() + "月1日";
						vars["工资变动详细原因"] = theYear + "参加“" +	one + "”级别的比赛，首次获得世界冠军，从获冠军后的下个月" + STS_STARTDATE+"起，领取成绩津贴。";
						AddBDYYList();
                    }
                    //多次获得冠军时计算倒级差
                    string DaoJiChaCengCi = "";
                    // Takes the first level with at least two titles, formats it as a two-digit
                    // code, and keeps its count; assigning 15 to i ends the loop.
                    for (int i = 0; i <= 15; i++)
                    {
                        if (intDaoJiCha[i] >= 2)
                        {
                            if (i < 10)
                            {
                                DaoJiChaCengCi = "0" + i.ToString();
                            }
                            else
                            {
                                DaoJiChaCengCi = i.ToString();
                            }
                            DaoJiChaCiShu = intDaoJiCha[i];
                            i = 15;
                        }
                        else
                        {
                            DaoJiChaCiShu = 0;
                        }
                    }
                    if (DaoJiChaCengCi != "")
                    {
                        Vars2No1CengCi = DaoJiChaCengCi;
                    }
                    // The gap is the champion standard minus the runner-up standard for that
                    // level. The recorded extra equals gap × (titles − 1), while VarsChengJiJinTie
                    // is raised by one gap; for example, 1000 − 800 = 200 with 3 titles records
                    // 400.
                    if (DaoJiChaCiShu >= 2)
                    {
                        string GuanJunBZ = helper.GetValueEx(189, TimeController.CurrentDate(_Context), new string[] { Vars2No1CengCi, "01" }, "标准", _Context).ToString();
                        string YaJunBZ = helper.GetValueEx(189, TimeController.CurrentDate(_Context), new string[] { Vars2No1CengCi, "02" }, "标准", _Context).ToString();
                        string JiCha = (Int32.Parse(GuanJunBZ) - Int32.Parse(YaJunBZ)).ToString();
                        VarsChengJiJinTie = (Int32.Parse(VarsChengJiJinTie) + Int32.Parse(JiCha)).ToString();
                        string CengCiName = GetEnumName(127, Vars2No1CengCi);
                        int intJiCha = Int32.Parse(JiCha);
                        int DaoJiChaJinTie = intJiCha * (DaoJiChaCiShu - 1);
                        vars["倒级差成绩津贴"] = DaoJiChaJinTie;
                        string No1Date = Vars2No1Date.Year.ToString() + "年" + Vars2No1Date.Month.ToString() + "月" + Vars2No1Date.Day.ToString() + "日";
                        vars["工资变动详细原因"] = No1Date + "参加了“" + CengCiName + "”级别的比赛,第" + DaoJiChaCiShu.ToString() + "次获得了" + CengCiName + "冠军,倒级差" + (DaoJiChaCiShu - 1).ToString() + "档。";
                        AddBDYYList();
                    }
                }
                if (YDYLeiXing == 9)
                {
                    ExtProperty dscjlep = emp.GetExtPorperty("登山运动员比赛成绩历史记录");
                    string tmp_dsCeng_Ci = "";
                    string tmp_dsMingCi = "";
                    string gjcengci = "";
                    string gjmingci = "";
                    // Without climbing records before today, the "11" codes are set and nothing is
                    // recorded.
                    if (dscjlep.Select("hdrq<'" + TimeController.CurrentDate(_Context) + "'") == 0)
                    {
                        VarsDSBiSaiCengCi = "11";
                        VarsDSBiSaiMingCi = "11";
                        return;
                    }
                    else
                    {
                        dscjlep.Select("hdrq<'" + TimeController.CurrentDate(_Context) + "'");
                        dscjlep.First();
                        dtmDate = (DateTime)dscjlep["获得日期"];
                        VarsDSBiSaiRiQi = dtmDate;
                        tmp_dsCeng_Ci = (string)dscjlep["登山比赛层次"];
                        // Level "11" is reserved for "no climb" and is rejected on a real record,
                        // as is a non-zero rank below its level.
                        if (tmp_dsCeng_Ci == "11")
                        {
                            throw new ApplicationException("请录入正确的登山层次,这个“未参加比赛”的层次系统不承认!");
                        }
                        //增加登山比赛名次的判断
                        tmp_dsMingCi = (string)dscjlep["登山比赛名次"];
                        if (Int32.Parse(tmp_dsMingCi) != 0 && Int32.Parse(tmp_dsMingCi) < Int32.Parse(tmp_dsCeng_Ci))
                        {
                            throw new ApplicationException("成绩不合逻辑,请检查后再录入!");
                        }
                        string tmp_djbz = helper.GetValueEx(190, TimeController.CurrentDate(_Context), new string[] { tmp_dsCeng_Ci, tmp_dsMingCi }, "标准", _Context).ToString();
                        VarsDSChengJiJinTie = tmp_djbz;
                        VarsDSBiSaiCengCi = tmp_dsCeng_Ci;
                        VarsDSBiSaiMingCi = tmp_dsMingCi;//2004-09-02 用于判断登上最顶峰的修改
                        bool Flag4 = false;
                        DateTime TmpCanShenTime;
                        // A climbing row is added only when the current mountaineering reason is
                        // not the conversion "01" or promotion "05".
                        if (VarsDSBiSaiCengCi != "11" && VarsDSBiSaiMingCi != "11" && ((string)vars["登山工资变动原因"] != "01" && (string)vars["登山工资变动原因"] != "05"))
                        {
                            Flag4 = true;//控制是否增加历史记录2004-08-08
                        }
                        if (Flag4)
                        {
                            vars["登山变动日期"] = dtmDate;
                            // Climbing results execute on January 1 of the year after the climb;
                            // rank "00" means the summit was reached.
                            vars["登山执行日期"] = new DateTime(dtmDate.Year + 1, 1, 1);
                            vars["登山工资变动原因"] = "30";
                            vars["登山依据文件号"] = "04";
                            vars["登山岗位级别"] = VarsDSBiSaiMingCi;
                            vars["登山职务待遇"] = VarsDSBiSaiCengCi;
                            AddDSGZList();
                            string one = GetEnumName(129, VarsDSBiSaiCengCi);
                            string TS_STARTDATE = DateFormat.Format(new DateTime(dtmDate.Year + 1, 1, 1), "yyyy-MM-dd");
                            string time_desc = dtmDate.Year.ToString() + "年" + dtmDate.Month.ToString() + "月" + dtmDate.Day.ToString() + "日" + "攀登了“" + one + "”级别的高峰,";
                            string time_desc1 = "登上了该峰的“" + GetEnumName(130, VarsDSBiSaiMingCi) + "”级别的高度。从" + TS_STARTDATE + "起,成绩津贴按此登山成绩发放。";
                            string time_desc2 = "登上了顶峰。从" + TS_STARTDATE + "起,成绩津贴按此登山成绩发放。";
                            string memoInfo = null;
                            if (VarsDSBiSaiMingCi == "00")
                            {
                                memoInfo = time_desc + time_desc2;
                            }
                            else
                            {
                                memoInfo = time_desc + time_desc1;
                            }
                            vars["工资变动详细原因"] = memoInfo;
                            if (VarsDSBiSaiMingCi != "11")
                            {
                                AddBDYYList();
                            }
                        }
                        while (dscjlep.Next())
                        {
                            gjcengci = (string)dscjlep["登山比赛层次"];
                            if (gjcengci == "11")
                            {
                                throw new ApplicationException("请录入正确的登山层次,这个“未参加比赛”的层次系统不承认!");
                            }
                            gjmingci = (string)dscjlep["登山比赛名次"];
                            if (Int32.Parse(gjmingci) != 0 && Int32.Parse(gjmingci) < Int32.Parse(gjcengci))
                            {
                                throw new ApplicationException("成绩不合逻辑,请检查后再录入!");
                            }
                            string gjbz = helper.GetValueEx(190, TimeController.CurrentDate(_Context), new string[] { gjcengci, gjmingci }, "标准", _Context).ToString();
                            // Only a strictly higher standard records a new climbing row. After
                            // the first row, vars holds reason "30", so the reason check passes
                            // for the later ones.
                            if (Int32.Parse(tmp_djbz) < Int32.Parse(gjbz))
                            {
                                dtmDate = (DateTime)dscjlep["获得日期"];
                                VarsDSBiSaiRiQi = dtmDate;
                                VarsDSChengJiJinTie = gjbz;
                                VarsDSBiSaiCengCi = gjcengci;
                                VarsDSBiSaiMingCi = gjmingci;
                                bool Flag6 = false;
                                if (VarsDSBiSaiCengCi != "11" && VarsDSBiSaiMingCi != "11" && ((string)vars["登山工资变动原因"] != "01" && (string)vars["登山工资变动原因"] != "05"))
                                {
                                    Flag6 = true;
                                }
                                if (Flag6)
                                {
                                    vars["登山变动日期"] = dtmDate;
                                    vars["登山执行日期"] = new DateTime(dtmDate.Year + 1, 1, 1);
                                    vars["登山工资变动原因"] = "30";
                                    vars["登山依据文件号"] = "04";
                                    vars["登山岗位级别"] = VarsDSBiSaiMingCi;
                                    vars["登山职务待遇"] = VarsDSBiSaiCengCi;
                                    AddDSGZList();
                                    string one = GetEnumName(129, VarsDSBiSaiCengCi);
                                    string TS_STARTDATE = DateFormat.Format(new DateTime(dtmDate.Year + 1, 1, 1), "yyyy-MM-dd");
                                    string time_desc = dtmDate.Year.ToString() + "年" + dtmDate.Month.ToString() + "月" + dtmDate.Day.ToString() + "日" + "攀登了“" + one + "”级别的高峰,";
                                    string time_desc1 = "登上了该峰的“" + GetEnumName(130, VarsDSBiSaiMingCi) + "”级别的高度。从" + TS_STARTDATE + "起,成绩津贴按此登山成绩发放。";
                                    string time_desc2 = "登上了顶峰。从" + TS_STARTDATE + "起,成绩津贴按此登山成绩发放。";
                                    string memoInfo = null;
                                    if (VarsDSBiSaiMingCi == "00")
                                    {
                                        memoInfo = time_desc + time_desc2;
                                    }
                                    else
                                    {
                                        memoInfo = time_desc + time_desc1;
                                    }
                                    vars["工资变动详细原因"] = memoInfo;
                                    if (VarsDSBiSaiMingCi != "11")
                                    {
                                        AddBDYYList();
                                    }
                                }
                                tmp_djbz = gjbz;
                            }
                        }
                    }
                }
            }
        }
		#endregion
        #region private function YDYLeiXing 取人员类型 用于工资中的计算
        /// <summary>
        /// 取人员类型
        /// </summary>
        /// <returns></returns>
        private int YDYType()
        {
            int YDYLeiXing = 0;
            // The department type comes from the section. Type 8 selects the competition stream
            // and type 9 the mountaineering stream, matching the history tables used in SaveToDB;
            // any other value records in neither stream.
            YDYLeiXing = (int)emp.Section["部门事业标准类型"];
            return YDYLeiXing;
        }
        #endregion
        /// <summary>
        /// 是否在2006年7月1日前转正
        /// </summary>
        /// <returns></returns>
        private bool Is06QianZhuangZheng()
        {
            bool blh = false;
            // Requires a real regularisation date, not the sentinel, that falls before the
            // cutover.
            if (ZuanZenSiJian != new DateTime(1900, 1, 1) && ZuanZenSiJian < new DateTime(2006, 7, 1))
            {
                blh = true;
            }
            return blh;
        }
		#region private function 判断一段时间里是否增加成绩工资的方法
		private bool IsNoCJBianDongDangCi(DateTime CJZXDate)
        {
                bool blh = false;

				// True when the execution date is earlier than the first day of the month after
				// regularisation. For example, regularisation on 2008-03-15 gives 2008-04-01, so
				// an execution on 2008-01-01 counts; the unset sentinel gives 1900-02-01, which no
				// real date precedes.
				DateTime LiGaiNianYueRi = new DateTime(ZuanZenSiJian.Year,ZuanZenSiJian.Month,1).AddMonths(1);

				if(LiGaiNianYueRi > CJZXDate)
                {
					blh = true;
                }
				
				return blh;
        }
        #endregion
        #region "工资标准调整事件处理"
        private void GongZiBiaoZhunTiaoZheng(DateTime rq)
        {
            // Future adjustment dates are ignored; a past one records a "41" row dated on the
            // adjustment date itself.
            if( rq <= TimeController.CurrentDate(_Context))
            {
                ErrorMessage = "工资标准调整事件处理";
                vars["工资变动原因"] = "41";
                vars["执行日期"] = rq;
                // The file number is the name of code "02" in enum 111. The grade, level and rank
                // stay as the previous events left them.
                vars["依据文件号"] = GetEnumName(111,"02");        
                vars["变动日期"] = rq;
                AddGZList();
                vars["工资变动详细原因"] = DateFormat.Format(rq,"yyyy-MM-dd") + "基本工资标准调整，按新的标准执行。";
                AddBDYYList();
            }
        }
        #endregion

        public string CallerDescription
        {
            get
            {
                // Fixed caller text that the framework shows for this rule.
                return "事业在职核定工资（新）";
            }
        }
        public ICommandCallerStyle CallerStyle
        {
            get
            {
                return default(ICommandCallerStyle);
            }
        }
        public int CallerID
        {
            get
            {
                return 0;
            }
        }
        /// <summary>
        /// Returns the XML container that Caculate or Compare assigned; it is null on a rule built
        /// directly.
        /// </summary>
        public XmlElement ExeInfoContainer
        {
            get
            {
                return exeInfoContainer;
            }
        }
    }
}
