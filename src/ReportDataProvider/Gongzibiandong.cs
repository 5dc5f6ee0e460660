/*
 * Builds one salary-change row for an approval table from an employee's stored history records,
 * then saves it. The constructor fixes an ordered label list, and BuildOneData reads it by
 * position through fields.GetKey(i). Indexes 21–28 hold the position and pay before the change and
 * 29–36 the same cells after it. BuildOneData loads the employee and drops anyone whose type ID is
 * not 1 or 2. It then settles the old and new classification types in the shared GWYType fields,
 * fills the common cells, prices both sides through calcGZ, NewJingYuancalcGZ or GWYFenLeicalcGZ,
 * works out the appointment dates and stores the row through SaveToDb. XueLiQingLi, FlZwRZRQ and
 * ComputeDangCha are small lookups it calls on the way.
 */
using System;
using System.Data;
namespace Special.Lanlefen.ReportDataProvider {
	using Salary.Common;
	using Salary.DataAccess;
	using Salary.Rule.Parameter;
	using System.Collections.Specialized;
	using System.Collections;
	using Salary.Common.Time;
	using Fetch.Common;
	using Salary.Common.Enum;
	/// <summary>
	/// Each instance covers one employee and one change: the constructor stores the change
	/// parameters and the label map, and the BuildOneData override turns them into a single saved
	/// row of label/value pairs.
	/// </summary>
	public class Gongzibiandong:SpbDataBuilder {

		#region 换工资

		/// <summary>
		/// Backing field for helper; it stays null until helper is first read or a caller assigns
		/// one through the setter.
		/// </summary>
		private Salary.Rule.Parameter.ParameterHelper _helper;
		/// <summary>
		/// Only ComputeDangCha reads this property; BuildOneData creates its own local
		/// ParameterHelper for every other lookup.
		/// </summary>
		public Salary.Rule.Parameter.ParameterHelper helper {
			get {
				// Created lazily on first read, so a helper assigned earlier through the setter is
				// kept and reused rather than replaced.
				if(_helper == null)
					_helper = new Salary.Rule.Parameter.ParameterHelper();
				return _helper;
			}
			set {
				_helper = value;
			}
		}

		#endregion
		/// <summary>
		/// Filled from the employee only when the type ID is 1, so for type-2 staff it keeps
		/// whatever value it held before.
		/// </summary>
		string JianRenZhiWu;
		/// <summary>
		/// Working classification type. BuildOneData overwrites it many times and resets it to 0
		/// whenever a rule keeps the pre-classification treatment.
		/// </summary>
		int GWYType;

		#region 公务员套改
		/// <summary>
        /// 这里提到了函数外面便于处理
        /// </summary>
		int oldGWYType;
		/// <summary>
		/// Type after the change. Together with oldGWYType it decides which calculator and which
		/// title source each half of the row uses, and both can still change until the end of
		/// BuildOneData.
		/// </summary>
		int newGWYType;
		DateTime gwyfenleidt;//新分类职务执行的时间
		#endregion

		/// <summary>
		/// Stores the report type and the change parameters in inherited fields, then builds the
		/// label-to-column map that every later cell write depends on.
		/// </summary>
		public Gongzibiandong(Salary.Common.Context.Context context,int emp_id,DateTime bdrq,DateTime zxrq,string bdyy)
		{
			this.bblx = "工资变动";

			this.context = context;
			this.emp_id = emp_id;
			this.bdrq = bdrq;
			this.zxrq = zxrq;
			this.bdyy = bdyy;
			// Insertion order matters because BuildOneData addresses entries by position through
			// GetKey. Inserting, removing or reordering one Add shifts every later index, and each
			// write below would then land under a different label.
			this.fields = new NameValueCollection();
			fields.Add("单位名称","c00");
			fields.Add("姓名","c01");
			fields.Add("性别","c02");
			fields.Add("出生年月","d00");
			fields.Add("参加工作时间","d01");
			fields.Add("参加工作前工龄","n00");
			fields.Add("中断工作年限","n01");
			fields.Add("学历","c03");
			fields.Add("不计入工龄的年限","n02");
			fields.Add("原职务","c04");
			fields.Add("原职务任职时间","d02");
			fields.Add("现职务","c05");
			fields.Add("现职务任职时间","d03");
			fields.Add("年度考核情况","c06");
			fields.Add("浮动工资起始时间","d04");
			fields.Add("浮动转固定时间","d05");
			fields.Add("变动原因","c07");
			fields.Add("备用","c08");
			fields.Add("原警衔","c09");
			fields.Add("现警衔","c10");
			fields.Add("警衔变动日期","d06");
			fields.Add("原职务（岗位）","c11");
			fields.Add("原是否领导职务","c12");
			// Indexes 21 through 28 describe the position, leadership flag, pay, level, step and
			// allowances before the change.
			fields.Add("原职务工资额","a00");
			fields.Add("原级别（薪级）","c13");
			fields.Add("原档次","c14");
			fields.Add("原级别工资额","a01");
			fields.Add("原地区工资补贴","a02");
			fields.Add("原警衔津贴","a03");
			// Indexes 29 through 36 mirror 21 through 28 for the state after the change, in the
			// same order.
			fields.Add("现职务（岗位）","c15");
			fields.Add("现是否领导职务","c16");
			fields.Add("现职务工资额","a04");
			fields.Add("现级别（薪级）","c17");
			fields.Add("现档次","c18");
			fields.Add("现级别工资额","a05");
			fields.Add("现地区工资补贴","a06");
			fields.Add("现警衔津贴","a07");
			// Index 37 takes the execution date, which may be shifted just before saving. Index 38
			// takes the sequence number and index 39 the text naming the retention rule applied.
			fields.Add("执行时间","d07");
			fields.Add("序号","n03");
			fields.Add("任职方案","c19");
		}
		//在工资审批表上生成一个人员的工资变动记录
		internal override void BuildOneData()
		{
			int etypeid;
			// Sequence number written to index 38. It stays 1 unless a type-2 change has reason
			// "21", which sets it to 0.
			int index = 1;
			// Text for index 39 naming which retention rule fired; it stays empty when none of the
			// comparisons below applies.
			string rzfa = "";

			// If the employee environment cannot be set up, the method returns before touching
			// pair, so nothing is saved.
			Employee emp =new Employee(this.emp_id);//获取员工对应记录
			//以下获取环境
			if(! emp.SetEnv(context,new TimeScope(context)))
				return;
			emp._Caller = this;
			//获取人员类型。
			etypeid = emp.Etype.ID;
			//不是机关或事业就跳出。
			if(etypeid != 1 && etypeid != 2)
				return;

			//根据执行日期确定所用标准的日期。
			DateTime bzrq = TimeController.CurrentDate(context);
			// Picks the pay-standard date in four bands cut at the three thresholds written here.
			// Each band maps to its lower threshold, with the oldest band mapping to the fixed
			// base date, and the newest band uses the current date. For example, an execution date
			// between the first and second thresholds uses the first threshold. ComputeDangCha
			// repeats the same banding.
			if(this.zxrq < new DateTime(2014,10,1))
				bzrq = new DateTime(2006,7,1);
			else if(this.zxrq < new DateTime(2016,7,1))
				bzrq = new DateTime(2014,10,1);
			else if(this.zxrq < new DateTime(2018,7,1))
				bzrq = new DateTime(2016,7,1);
			else
				bzrq = TimeController.CurrentDate(context);

			// These three values are read once here and handed on to JingYuanDateTime and
			// GWYFenLeiZXDateTime later in the method.
			string GZSFSYTG = (string)emp["是否执行警员职务套改"];
			DateTime CanJiaGongZuo = (DateTime)emp["参加工作时间"];
			DateTime ZhuanZheng = (DateTime)emp["转正时间"];
			this.ZuanZenSiJian = ZhuanZheng;
			//是否是公务员改革
			bool IsGongWuYuanGaiGe = false;//是否公务员改革。
			// All three types start from the employee's stored type. The sequence history below
			// replaces them when it has a record on or before bdrq, and otherwise zeroes them.
			GWYType = (int)emp["公务员套改类型"];
			oldGWYType = GWYType;
			newGWYType = GWYType;
			bool IsBaoLiu = false;
			//获取兼任分类职务
			if(etypeid == 1)
				JianRenZhiWu = (string)emp["是否兼任分类职务"];
			#region 公务员分类套改相应数据
			// Old and new position names are captured later in the method and are used only as
			// fallbacks for indexes 9 and 11 on classified rows.
			string oldzwdy = "";//变动前职务待遇
			string newzwdy = "";//变动后职务待遇
			// The latest possible date marks "not set". Only an earlier sequence record with code
			// "0" replaces it, and only then can the reason-"01" tests that compare it with bdrq
			// succeed.
			DateTime gwyfensttime=new DateTime(9999,12,31);
			ExtProperty zwxllishi=emp.GetExtPorperty("2017职务序列历史记录");
			DateTime GWYDATE;
			// The last sequence record on or before bdrq supplies the new type and its appointment
			// date. The record before it supplies the old type. If there is no earlier record,
			// oldgwlx keeps the value it already held.
			if(zwxllishi.Select("rq<="+context.db.DBString(bdrq))>0)
			{
				zwxllishi.Last();
				newgwlx = (string)zwxllishi["职务序列"];
				GWYDATE=(DateTime)zwxllishi["任职时间"];//任职时间
				//上一条
				if(zwxllishi.Pre())
				{
					oldgwlx = (string)zwxllishi["职务序列"];
					// An old record with sequence "0" supplies its end time to gwyfensttime, which
					// later compares it with bdrq for reason "01".
					if(oldgwlx=="0")
						gwyfensttime=(DateTime)zwxllishi["终止时间"];
				}
				// Marks both sequence codes as seen in the inherited gwlxflag table, using the
				// parsed code as the index.
				this.gwlxflag[int.Parse(newgwlx)] = 1;
				this.gwlxflag[int.Parse(oldgwlx)] = 1;
				GWYType = int.Parse(newgwlx);
				oldGWYType = int.Parse(oldgwlx);
				newGWYType = int.Parse(newgwlx);
				//如果是进入单位，新旧全为0取消变动（什么都不生成）
				if(bdyy == "02"&&GWYDATE==bdrq&& newGWYType == 0 && oldGWYType > 0)
					return;
				//如果是进入单位原因就不生成
				if(bdyy == "02"&&newGWYType>0)
					return;
				// Either side being classified sets IsZXFenLei, which GWYFenLeiZXDateTime receives
				// just below.
				if(Int32.Parse(newgwlx)>0||Int32.Parse(oldgwlx)>0)
					this.IsZXFenLei = true;
			}
			else
			{
				// No sequence record on or before bdrq means neither side is classified.
				GWYType = 0;
				oldGWYType = 0;
				newGWYType = 0;
			}
			// This call must come after the types are settled because GWYType and IsZXFenLei are
			// among its inputs. Every before, on or after-classification test below compares zxrq
			// with the result.
			this.gwyfenleidt = this.GWYFenLeiZXDateTime(emp,bdrq,GWYType,IsZXFenLei,bzrq,CanJiaGongZuo,ZhuanZheng);
			//自动分类前
			if(this.zxrq < this.gwyfenleidt)
			{
				//如果变动前不存在公务员
				if(oldGWYType == 0)
				{
					this.GWYType = 0;
					this.oldGWYType = 0;
					this.newGWYType = 0;
				}
				else
				{
					this.GWYType = this.oldGWYType;
					this.newGWYType = this.oldGWYType;
				}
			}
			else if(this.zxrq == this.gwyfenleidt)
			{
				// On the classification date itself, only reasons "08" and "50" keep the working
				// type; every other reason clears it to 0.
				if(this.bdyy != "08" && this.bdyy != "50")
					GWYType = 0;
			}
			// Reason "01" re-reads the old type from the last record strictly before bdrq. The new
			// type is then set equal to the old one whether or not such a record was found.
			if(this.bdyy == "01")
			{
				//取变动日期前的最近一次
				if(zwxllishi.Select("rq<"+context.db.DBString(bdrq))>0)
				{
					zwxllishi.Last();
					oldgwlx = (string)zwxllishi["职务序列"];
					oldGWYType = int.Parse(oldgwlx);
				}
					this.newGWYType = this.oldGWYType;
			}
			// A reason-"50" change with no classification on either side produces no row.
			if(this.bdyy == "50" && this.oldGWYType == 0 && this.newGWYType == 0)
				return;
			#endregion
			// Keys are the labels taken from fields and values are the cell contents. The whole
			// dictionary goes to SaveToDb at the end.
			ListDictionary pair = new ListDictionary();

			#region 填充共用字段
			int depid = (int)emp["单位ID"];
			Department dep = new Department(depid);
			dep.SetEnv(context,new TimeScope(context));
			//单位名称
			pair[this.fields.GetKey(0)] = dep["单位名称"];
			//名字
			pair[this.fields.GetKey(1)] = emp["姓名"];
			//性别
			pair[this.fields.GetKey(2)] = EnumDataAccess.GetEnumByID(10,context).GetByKey(emp["性别"].ToString());
			//出生年月
			pair[this.fields.GetKey(3)] = emp["出生日期"];
			//工作时间
			pair[this.fields.GetKey(4)] = emp["参加工作时间"];
			//原工龄
			pair[this.fields.GetKey(5)] = emp["参加工作前工龄"];
			#region 计算新增工龄
			//填入中断工龄
			int zhongduangl = 0;
			// Each interruption period adds its whole years, plus one more year when the leftover
			// months reach six. With integer division, 30 months gives 2 + 6/6 = 3 and 29 months
			// gives 2 + 5/6 = 2. A period whose month difference is not positive adds nothing.
			ExtProperty zhongduangongling = emp.GetExtPorperty("93以前中断工龄");
			if(zhongduangongling.Select("1=1")>0)
			{
				while(zhongduangongling.Next())
				{
					int zd = Fetch.Common.PowerTools.DateDiff("m",(DateTime)zhongduangongling["终止时间"],(DateTime)zhongduangongling["开始时间"]);
					if(zd>0)
						zhongduangl +=(zd/12)+((zd-((zd/12)*12))/6);
				}
			}
			//考核结果不合格
			ExtProperty khjglishi = emp.GetExtPorperty("考核结果历史记录");
			if(khjglishi.Select("1=1")>0)
			{
				while(khjglishi.Next())
				{
					// Each assessment record with result code "6" adds one year to the same total,
					// and the combined figure goes to index 6.
					if((string)khjglishi["考核结果"] == "6")
					{
						zhongduangl += 1;
					}
				}
			}
			pair[this.fields.GetKey(6)] = zhongduangl;
			#endregion
			//学历
			string xuexi = "";
			// Summed over all education records on or before bdrq. The education name ends up as
			// the value from the last record the loop visits.
			int xuexifzwgongl = 0;
			//冲突规则中的融入学历
			string xuexirongru = "";
			ExtProperty xuelilishi = emp.GetExtPorperty("学历历史记录");
			if(xuelilishi.Select("rq<="+context.db.DBString(bdrq))>0)
			while(xuelilishi.Next())
			{
				xuexi = EnumDataAccess.GetEnumByID(5,context).GetByKey((string)xuelilishi["学历"]);
				xuexifzwgongl +=(int)xuelilishi["不计入工龄的年限"];
			}
			//冲突规则中的融入学历
			if(xuelilishi.Select("rq<"+context.db.DBString(bdrq))>0)
				if(xuelilishi.Last())
					xuexirongru = (string)xuelilishi["学历"];	
			pair[this.fields.GetKey(7)] = xuexi;
			pair[this.fields.GetKey(8)] = xuexifzwgongl;

			//考核年度、结果（取变动前5年）
			string khndhkjc = "";
			// The assessment history is fetched again so the earlier unfiltered selection does not
			// carry over. The filter keeps the five years before the change year, so a change in
			// year Y covers Y-5 through Y-1.
			khjglishi = emp.GetExtPorperty("考核结果历史记录");
			if(khjglishi.Select("khnd>="+(bdrq.Year-5).ToString()+" and khnd<"+bdrq.Year.ToString())>0)
			{
				while(khjglishi.Next())
				{
					// Each year is appended as "year result;", and the trailing semicolon is
					// trimmed when the string is written to index 13.
					khndhkjc += khjglishi["考核年度"].ToString()+" ";
					khndhkjc +=EnumDataAccess.GetEnumByID(20,context).GetByKey((string)khjglishi["考核结果"]) + ";";
				}	
			}
			pair[this.fields.GetKey(13)] = khndhkjc.TrimEnd(new char[]{';'});

			ExtProperty fuzhiliushi = emp.GetExtPorperty("浮动工资历史记录");
			// Float start and conversion dates come from the last float record on or before bdrq.
			// Without one, indexes 14 and 15 are never added to pair.
			if(fuzhiliushi.Select("rq<="+context.db.DBString(bdrq))>0&&fuzhiliushi.Last())
			{
				pair[this.fields.GetKey(14)] = fuzhiliushi["浮动工资起始时间"];
				pair[this.fields.GetKey(15)] = fuzhiliushi["浮动转固定时间"];
			}


			//变动原因
			if(etypeid == 1)
			{
				// The reason text comes from a type-specific enum. When the lookup returns an
				// empty string, the raw reason code is shown instead.
				string tmpstr = EnumDataAccess.GetEnumByID(23,context).GetByKey(this.bdyy);
				if(tmpstr != "")
					pair[this.fields.GetKey(16)] = tmpstr;
				else
					pair[this.fields.GetKey(16)] = this.bdyy;
			}
			if(etypeid == 2)
			{
				string tmpstr = EnumDataAccess.GetEnumByID(38,context).GetByKey(this.bdyy);
				if(tmpstr != "")
					pair[this.fields.GetKey(16)] = tmpstr;
				else
					pair[this.fields.GetKey(16)] = this.bdyy;
			}

			// Defaults make the rank and allowance cells exist even when the reason is not a rank
			// change; the rank branch below overwrites them.
			pair[this.fields.GetKey(17)] = "";
			pair[this.fields.GetKey(18)] = "";			//前警衔
			pair[this.fields.GetKey(19)] = "";			//后警衔
			pair[this.fields.GetKey(28)] = 0m;			//原警衔工资
			pair[this.fields.GetKey(36)] = 0m;			//后警衔工资
			// Local helper used for every parameter lookup in this method, separate from the
			// lazily created helper property.
			Salary.Rule.Parameter.ParameterHelper phelper = new ParameterHelper();
			//警衔变动的情况
			if(bdyy == "警衔变动")
			{
				//获取历史记录
				ExtProperty jxlsjl = emp.GetExtPorperty("警衔历史记录");
				if(jxlsjl.Select("rq<"+context.db.DBString(bdrq))>0 && jxlsjl.Last())
				{
					//原警衔
					pair[this.fields.GetKey(18)] = EnumDataAccess.GetEnumByID(50,context).GetByKey((string)jxlsjl["警衔代码"]);
					//原警衔工资
					pair[this.fields.GetKey(28)] = phelper.GetValueEx(113,TimeController.CurrentDate(context),new string[]{(string)jxlsjl["警衔代码"]},"金额",context);
				}
				if(jxlsjl.Select("rq<="+context.db.DBString(bdrq))>0 && jxlsjl.Last())
				{
					pair[this.fields.GetKey(19)] = EnumDataAccess.GetEnumByID(50,context).GetByKey((string)jxlsjl["警衔代码"]);
					pair[this.fields.GetKey(36)] = phelper.GetValueEx(113,TimeController.CurrentDate(context),new string[]{(string)jxlsjl["警衔代码"]},"金额",context);
					pair[this.fields.GetKey(20)] = (DateTime)jxlsjl["日期"];
				}
			}
            //对SPB表的相关字段的初始化以及相关量的建立
			DateTime tmpdt = new DateTime(1900,1,1); //工资标准执行时间
			int tmptype = etypeid; //人员类型ID
			//岗位
			string tmpgw = (string)emp["岗位"];
			// Type-2 staff flagged with 工改后军转 = 1 and a non-empty 军转取高岗位 use that post in place of
			// their own.
			if(etypeid == 2 && ((int)emp["工改后军转"]) == 1 && (string)emp["军转取高岗位"] != "")
			{
				if(tmpgw != (string)emp["军转取高岗位"])
				{
					tmpgw = (string)emp["军转取高岗位"];
				}
			}	
			// Working values for the before side. Whichever branch below matches fills them, and
			// they are then passed unchanged to the pay calculators.
			string tmpzwlevel = "";
			string tmpzwage = "";
			string tmpjrzw = "";
			int tmpglev = 0;
			int tmpgldep = 0;
			int tmpdd = 0;
			int tmpxjdd = 0;
			int tmpfldj = 0;
			int tmpfldc = 0;
			// Two-slot result used throughout: slot 0 is position pay (indexes 23 and 31) and slot
			// 1 is level pay (indexes 26 and 34). Both start at zero, so a branch that prices
			// nothing leaves zeros.
			decimal[] pvalues = new decimal[2]{0,0};
			//类别
			string bdlb = "";

			// Category text for the reason, compared below against fixed category names instead of
			// codes.
			if(emp.Etype.ID == 1)
				bdlb = EnumDataAccess.GetEnumByID(23,context).GetByKey(this.bdyy);
			else if(emp.Etype.ID==2)
				bdlb = EnumDataAccess.GetEnumByID(38,context).GetByKey(this.bdyy);
			//地区差
			if(emp["进入单位原因"].ToString() == "1" && bdlb=="转正定级")
			{
				if((int)emp["人员类型ID"] == 1)
					pair[fields.GetKey(27)] = this.zxrq<DateTime.Parse("2018-01-01")?NewXZRule.XinCanJiaDiQiCha:decimal.Parse("0");
				if((int)emp["人员类型ID"] == 2)
					pair[fields.GetKey(27)] = this.zxrq<DateTime.Parse("2018-01-01")?NewSYRule.XinCanJiaDiQiCha:decimal.Parse("0");
			}
			else if(bdlb == "学历变动")
			{
				// The section's region class wins when it is non-empty, otherwise the
				// department's. Class "5" switches to a second table whose column depends on
				// whether the post is cadre ("1" or "2") or worker.
				string depdiqu = (string)emp.Department["地区工资类别"];
				string secdiqu = (string)emp.Section["部门地区工资类别"];
				// The education code is remapped before it is used as a lookup key; see
				// XueLiQingLi.
				xuexirongru = XueLiQingLi(xuexirongru);
				if(depdiqu != "5" && secdiqu != "5")
				{
					pair[fields.GetKey(27)] = this.zxrq<DateTime.Parse("2018-01-01")?(decimal)phelper.GetValue(111,bdrq,new string[]{xuexirongru,(secdiqu!="")?secdiqu:depdiqu},"地区差",context):decimal.Parse("0");
				}
				else if(tmpgw == "1" || tmpgw == "2")
				{
					pair[fields.GetKey(27)] = this.zxrq<DateTime.Parse("2018-01-01")?(decimal)phelper.GetValue(194,bdrq,new string[]{xuexirongru,(secdiqu!="")?secdiqu:depdiqu},"干部定级地区补贴",context):decimal.Parse("0");
				}
				else
				{
					pair[fields.GetKey(27)] = this.zxrq<DateTime.Parse("2018-01-01")?(decimal)phelper.GetValue(194,bdrq,new string[]{xuexirongru,(secdiqu!="")?secdiqu:depdiqu},"工人定级地区补贴",context):decimal.Parse("0");
				}	
			}
			else
			{
				pair[fields.GetKey(27)] = this.zxrq<DateTime.Parse("2018-01-01")?emp["地区差"]:decimal.Parse("0");
			}
			#endregion

			#region 确定事业单位的标准类型
			// A section value of 0 means "not set", so the department's standard type applies.
			// Section 0 with department 6 gives 6, and section 7 gives 7 whatever the department
			// holds.
			int tmpolidept = 0;		//部门事业标准类型		
			int tmpdept = (int)emp.Department["事业标准类型"];
			int tmpolisec = (int)emp.Section["部门事业标准类型"];
			DateTime ydybzrq = new DateTime(2006,7,1);

			if(tmpolisec == 0)
			{
				tmpolidept = tmpdept;
			}
			else
			{
				tmpolidept = tmpolisec;
			}
			#endregion
			// Type-2 staff whose section type is 8 or 9 get athlete pay and skip the general
			// branch, including the work-date block. Indexes 10, 12 and 39 are therefore never
			// written for them.
			if(etypeid == 2 && (tmpolisec == 8 || tmpolisec == 9))
			{
				#region 运动员
				pair[this.fields.GetKey(9)] = "普工";
				pair[this.fields.GetKey(11)] = "普工";
				pair[this.fields.GetKey(30)] = "";
				//运动员
				if(tmpolisec == 8)
				{
					ExtProperty ydyread = emp.GetExtPorperty("06工资制度事业运动员工资历史记录");
					// Before side: the latest athlete record executed before zxrq fills indexes
					// 21–27.
					if(ydyread.Select("zxrq<"+context.db.DBString(this.zxrq))>0)
					{
						pair[this.fields.GetKey(27)] = this.zxrq<DateTime.Parse("2018-01-01")?emp["地区差"]:decimal.Parse("0");
						if(ydyread.Last())
						{
							ydyread = emp.GetExtPorperty("06工资制度事业运动员工资历史记录");
							string cjjb = (string)ydyread["执行比赛成绩级别"];
							string cjmc = (string)ydyread["执行比赛成绩名次"];
							// The allowance step is zero-padded to two digits for the lookup, so
							// "3" becomes "03". The value "00" means no allowance and leaves jtgz
							// at 0.
							string jtdc = ydyread["基础津贴档次"].ToString();
							tmpdt = (DateTime)ydyread["执行日期"];
							// The pay-standard date becomes the later of the fixed athlete base
							// date and the record's own execution date.
							if(tmpdt > ydybzrq)
								ydybzrq = tmpdt;
							pair[this.fields.GetKey(29)] = EnumDataAccess.GetEnumByID(127,context).GetByKey(cjjb);
							pair[this.fields.GetKey(24)] = jtdc;
							pair[this.fields.GetKey(33)] = "";
							if(jtdc.Length == 1)
								jtdc = "0"+jtdc;
							decimal bzgz = (decimal)phelper.GetValueEx(189,ydybzrq,new string[]{cjjb,cjmc},"标准",context);
							decimal jtgz = 0;
							if(jtdc != "00")
								jtgz = (decimal)phelper.GetValueEx(188,ydybzrq,new string[]{jtdc},"标准",context);
							tmpzwlevel = ydyread["执行比赛成绩名次"].ToString();
							tmpzwage = EnumDataAccess.GetEnumByID(127,context).GetByKey((string)ydyread["执行比赛成绩级别"]);
							tmpglev = (int)ydyread["基础津贴档次"];
							tmpgldep = 0;
							tmpdd = 0;
							tmpxjdd = 0;
							pair[this.fields.GetKey(21)] = "普工";
							pair[this.fields.GetKey(23)] = bzgz;
							pair[this.fields.GetKey(26)] = jtgz;
						}
					}
					// After side: the record whose change date equals bdrq fills indexes 29–35.
					// Its index-29 name is overwritten at the end with the fixed general-worker
					// text.
					if(ydyread.Select("bdrq="+context.db.DBString(bdrq))>0)
					{
						pair[this.fields.GetKey(35)] = this.zxrq<DateTime.Parse("2018-01-01")?emp["地区差"]:decimal.Parse("0");
						if(ydyread.Last())
						{
							ydyread = emp.GetExtPorperty("06工资制度事业运动员工资历史记录");
							string cjjb = (string)ydyread["执行比赛成绩级别"];
							string cjmc = (string)ydyread["执行比赛成绩名次"];
							string jtdc = ydyread["基础津贴档次"].ToString();
							tmpdt = (DateTime)ydyread["执行日期"];
							if(tmpdt > ydybzrq)
								ydybzrq = tmpdt;
							pair[this.fields.GetKey(29)] = EnumDataAccess.GetEnumByID(127,context).GetByKey(cjjb);
							pair[this.fields.GetKey(32)] = jtdc;
							pair[this.fields.GetKey(33)] = "";
							if(jtdc.Length == 1)
								jtdc = "0"+jtdc;
							decimal bzgz = (decimal)phelper.GetValueEx(189,ydybzrq,new string[]{cjjb,cjmc},"标准",context);
							decimal jtgz = 0;
							if(jtdc != "00")
								jtgz = (decimal)phelper.GetValueEx(188,ydybzrq,new string[]{jtdc},"标准",context);
							tmpzwlevel = ydyread["执行比赛成绩名次"].ToString();
							tmpzwage = EnumDataAccess.GetEnumByID(127,context).GetByKey((string)ydyread["执行比赛成绩级别"]);
							tmpglev = (int)ydyread["基础津贴档次"];
							tmpgldep = 0;
							tmpdd = 0;
							tmpxjdd = 0;
							pair[this.fields.GetKey(29)] = "普工";
							pair[this.fields.GetKey(31)] = bzgz;
							pair[this.fields.GetKey(34)] = jtgz;
						}
					}
				}
				//登山运动员
				if(tmpolisec == 9)
				{
					ExtProperty dsread = emp.GetExtPorperty("06工资制度事业登山运动员工资历史记录");
					// Mountaineers follow the same pattern, but select records changed strictly
					// before bdrq and price them at bzrq instead of a date taken from the record.
					if(dsread.Select("bdrq<"+context.db.DBString(bdrq))>0)
					{
						pair[this.fields.GetKey(27)] = this.zxrq<DateTime.Parse("2018-01-01")?emp["地区差"]:decimal.Parse("0");
						if(dsread.Last())
						{
							dsread = emp.GetExtPorperty("06工资制度事业登山运动员工资历史记录");
							string cjjb = (string)dsread["执行登山成绩级别"];
							string cjmc = (string)dsread["执行登山成绩名次"];
							string jtdc = dsread["基础津贴档次"].ToString();
							pair[this.fields.GetKey(29)] = EnumDataAccess.GetEnumByID(129,context).GetByKey(cjjb);
							pair[this.fields.GetKey(24)] = jtdc;
							pair[this.fields.GetKey(33)] = "";
							if(jtdc.Length == 1)
								jtdc = "0"+jtdc;
							decimal bzgz = (decimal)phelper.GetValueEx(190,bzrq,new string[]{cjjb,cjmc},"标准",context);
							decimal jtgz = 0;
							if(jtdc != "00")
								jtgz = (decimal)phelper.GetValueEx(188,bzrq,new string[]{jtdc},"标准",context);
							tmpdt = (DateTime)dsread["执行日期"];
							tmpzwlevel = dsread["执行登山成绩名次"].ToString();
							tmpzwage = EnumDataAccess.GetEnumByID(129,context).GetByKey((string)dsread["执行登山成绩级别"]);
							tmpglev = (int)dsread["基础津贴档次"];
							tmpgldep = 0;
							tmpdd = 0;
							tmpxjdd = 0;
							pair[this.fields.GetKey(21)] = "普工";
							pair[this.fields.GetKey(23)] = bzgz;
							pair[this.fields.GetKey(26)] = jtgz;
						}
					}
					if(dsread.Select("bdrq="+context.db.DBString(bdrq))>0)
					{
						pair[this.fields.GetKey(35)] = this.zxrq<DateTime.Parse("2018-01-01")?emp["地区差"]:decimal.Parse("0");
						if(dsread.Last())
						{
							dsread = emp.GetExtPorperty("06工资制度事业登山运动员工资历史记录");
							string cjjb = (string)dsread["执行登山成绩级别"];
							string cjmc = (string)dsread["执行登山成绩名次"];
							string jtdc = dsread["基础津贴档次"].ToString();
							pair[this.fields.GetKey(29)] = EnumDataAccess.GetEnumByID(129,context).GetByKey(cjjb);
							pair[this.fields.GetKey(32)] = jtdc;
							pair[this.fields.GetKey(33)] = "";
							if(jtdc.Length == 1)
								jtdc = "0"+jtdc;
							decimal bzgz = (decimal)phelper.GetValueEx(190,bzrq,new string[]{cjjb,cjmc},"标准",context);
							decimal jtgz = 0;
							if(jtdc != "00")
								jtgz = (decimal)phelper.GetValueEx(188,bzrq,new string[]{jtdc},"标准",context);
							tmpdt = (DateTime)dsread["执行日期"];
							tmpzwlevel = dsread["执行登山成绩名次"].ToString();
							tmpzwage = EnumDataAccess.GetEnumByID(129,context).GetByKey((string)dsread["执行登山成绩级别"]);
							tmpglev = (int)dsread["基础津贴档次"];
							tmpgldep = 0;
							tmpdd = 0;
							tmpxjdd = 0;
							pair[this.fields.GetKey(29)] = "普工";
							pair[this.fields.GetKey(31)] = bzgz;
							pair[this.fields.GetKey(34)] = jtgz;
						}
					}
				}
				#endregion
			}
			else
			{
				// Both readers stay null unless a branch below assigns them, and the after-side
				// block reuses the same variables for its own histories.
				ExtProperty zwread = null;
				ExtProperty zwread2 = null;
				#region 方案一到七
				// New entrants (entry reason "1") regularized on the fixed base date use their
				// last job or probation pay executed before zxrq as position pay. Level pay stays
				// 0 from the array's initial value.
				if(emp["进入单位原因"].ToString() == "1" && bdrq == new DateTime(2006,7,1) && bdlb=="转正定级")
				{
					if(tmptype == 1)
					{
						ExtProperty zzdjread = emp.GetExtPorperty("06工资制度历史记录");
						if(zzdjread.Select("zxrq<"+context.db.DBString(this.zxrq))>0 && zzdjread.Last())
						{
							pvalues[0] = (decimal)zzdjread["职务工资"];
						}
					}
					if(tmptype == 2)
					{
						ExtProperty zzdjread = emp.GetExtPorperty("06工资制度试用期历史记录");
						if(zzdjread.Select("zxrq<"+context.db.DBString(this.zxrq))>0 && zzdjread.Last())
						{
							pvalues[0] = (decimal)zzdjread["试用期工资"];
						}
					}
					pair[this.fields.GetKey(21)] = "新参加";
					pair[this.fields.GetKey(22)] = "";
					pair[this.fields.GetKey(23)] = pvalues[0];
					pair[this.fields.GetKey(24)] = 0;
					pair[this.fields.GetKey(25)] = 0;
					pair[this.fields.GetKey(26)] = pvalues[1];
				}
				else
				{
					#region 方案一
					if(tmptype == 1)
					{
						bool IsNeiBu = false;
						// Starts from records executed before zxrq. The reason-specific
						// reselections that follow replace this filter, and the last one whose
						// condition holds decides which record Last reads.
						zwread = emp.GetExtPorperty("06工资制度历史记录");
						if (zwread.Select("zxrq<"+context.db.DBString(this.zxrq))>0)
						{
							// Reason "51" includes records executed on zxrq. Two cases narrow it
							// again: both sides classified with different types goes back to
							// strictly before zxrq, and a classified old side becoming
							// unclassified uses records changed before bdrq.
							if(bdyy == "51")
							{
								zwread.Select("zxrq<="+context.db.DBString(this.zxrq));
							}
							if(bdyy == "51" && oldGWYType > 0 && newGWYType >0&&oldGWYType != newGWYType)
							{
								zwread.Select("zxrq<"+context.db.DBString(this.zxrq));
							}
							if(bdyy == "51" && oldGWYType > 0 && newGWYType == 0)
							{
								zwread.Select("bdrq<"+context.db.DBString(bdrq));
							}
							// This condition holds only when the sequence history set gwyfensttime
							// to an end time on or before bdrq; with the latest-date default it
							// always fails.
							if(bdyy == "01" && gwyfensttime != new DateTime(1900,1,1) && gwyfensttime <= bdrq)
							{
								zwread.Select("bdrq<"+context.db.DBString(bdrq));
							}
							// All level, step and pay values for the before side are copied from
							// this single record. Later rules either keep them or swap in the
							// classification grade and step.
							if(zwread.Last())
							{
								//读取工资标准执行时间
								tmpdt = (DateTime)zwread["工资标准执行时间"];					
								tmpzwlevel = (string)(zwread["职务工资待遇"]);
								string jyzwstr = (string)zwread["旧警员职务"];
								jyzw_old = jyzwstr;
								string fenlzwstr = (string)zwread["分类职务"];
								tmpjrzw = zwread["是否领导"].ToString();
								tmpglev = (int)zwread["级别"];
								tmpgldep = (int)zwread["级别工资档次"];
								tmpdd = (int)zwread["倒档差"];
								tmpxjdd = (int)zwread["浮动档次"];
								tmpfldj = (int)zwread["分类等级"];
								tmpfldc = (int)zwread["分类档次"];
								decimal zwgz =(decimal)zwread["职务工资"];
								decimal fenlzwgz = (decimal)zwread["分类职务工资"];
								//读取历史中的人员类型
								if(fenlzwstr != "" && zwxllishi.Select("rq<="+context.db.DBString(tmpdt))>0)
								{
									if(bdyy == "51" && zwxllishi.Select("rq<"+context.db.DBString(bdrq)) == 0)
									{
										zwxllishi.Select("rq<="+context.db.DBString(tmpdt));
									}
									zwxllishi.Last();
									string lztype = (string)zwxllishi["职务序列"];
									oldGWYType = int.Parse(lztype);
									if(bdyy=="02")
										oldGWYType = 0;
								}
								// Reason "52": if an unclassified (type 0) sequence record ended
								// before zxrq, and the old job-plus-level pay exceeds the
								// classified job-plus-grade pay, the old side is aligned to the
								// new type and the retention text is recorded.
								if(bdyy == "52" && fenlzwstr != "" && zwxllishi.Select("type=0 and rq<="+context.db.DBString(this.zxrq))>0)
								{
									zwxllishi.Last();
									DateTime jsljsq2 = (DateTime)zwxllishi["终止时间"];
									if(jsljsq2 != new DateTime(1900,1,1) && jsljsq2 < this.zxrq)
									{
										if((decimal)zwread["职务工资"] + (decimal)zwread["级别工资"] > (decimal)zwread["分类职务工资"] + (decimal)zwread["分类等级工资"])
										{
											IsNeiBu = true;
											oldGWYType = newGWYType;
											rzfa = "不保留原有职务待遇";
										}
									}
								}
								// Reason "51" variant of the same test. The end may fall on bdrq
								// itself, and the old type is aligned only when it is already
								// classified.
								if(bdyy == "51" && fenlzwstr != "" && zwxllishi.Select("type=0 and rq<="+context.db.DBString(this.zxrq))>0)
								{
									zwxllishi.Last();
									DateTime jsljsq2 = (DateTime)zwxllishi["终止时间"];
									if(jsljsq2 != new DateTime(1900,1,1) && jsljsq2 <= this.bdrq)
									{
										if((decimal)zwread["职务工资"] + (decimal)zwread["级别工资"] >(decimal)zwread["分类职务工资"] + (decimal)zwread["分类等级工资"])
										{
											IsNeiBu = true;
											if(oldGWYType != 0)
											{
												oldGWYType = newGWYType;
											}
											rzfa = "不保留原有职务待遇";
										}
									}
								}
								// Reason "01" after an earlier classification end on or before
								// bdrq always aligns the old type to the new one.
								if(bdyy == "01" && gwyfensttime != new DateTime(1900,1,1) && gwyfensttime <= bdrq)
								{
									IsNeiBu = true;
									oldGWYType = newGWYType;
									rzfa = "不保留原有职务待遇";
								}
								// && binds tighter than ||, so this branch runs for reason "51"
								// with old type 0, and for any reason whenever the new type is 0.
								// It shows the pre-classification title, from one enum by level
								// when there is no police title and from another by the police
								// title otherwise.
								if(bdyy=="51"&&this.oldGWYType==0 || this.newGWYType==0)
								{
									if(jyzwstr == "" || jyzwstr == null)
										tmpzwage = EnumDataAccess.GetEnumByID(90,context).GetByKey(tmpzwlevel);//职务工资
									else
										tmpzwage = EnumDataAccess.GetEnumByID(143,context).GetByKey(jyzwstr);//警员职务
								}
								else if(bdyy=="50")
								{
									if(jyzwstr == "" || jyzwstr == null)
										tmpzwage = EnumDataAccess.GetEnumByID(90,context).GetByKey(tmpzwlevel);//职务工资
									else
										tmpzwage = EnumDataAccess.GetEnumByID(143,context).GetByKey(jyzwstr);//警员职务
								}
								else
								{
									// A classified old side with a classification title shows that
									// title with a non-leader flag. The classification grade and
									// step replace level and level step.
									if(oldGWYType > 0)
									{
										if(fenlzwstr != "")
										{
											tmpzwage = EnumDataAccess.GetEnumByID(156,context).GetByKey(fenlzwstr);//分类职务
											tmpjrzw = "0";
											tmpglev = tmpfldj;
											tmpgldep = tmpfldc;
										}
									}
									else if(jyzwstr == "" || jyzwstr == null)
										tmpzwage = EnumDataAccess.GetEnumByID(90,context).GetByKey(tmpzwlevel);//职务工资
									else
										tmpzwage = EnumDataAccess.GetEnumByID(143,context).GetByKey(jyzwstr);//警员职务
									//军转人员保留军队职务待遇
									if(!IsNeiBu && IsJunZhuan)
									{
										if(oldGWYType == 1 || oldGWYType == 2 || oldGWYType > 4)
										{
											if(IsJunZhuan && zwgz > fenlzwgz)
											{
												GWYType = 0;
												oldGWYType = 0;
												tmpzwlevel = (string)zwread["职务工资待遇"];
												tmpjrzw = zwread["是否领导"].ToString();
												if(jyzwstr == "" || jyzwstr == null)
													tmpzwage = EnumDataAccess.GetEnumByID(90,context).GetByKey(tmpzwlevel);//职务工资
												else
													tmpzwage = EnumDataAccess.GetEnumByID(143,context).GetByKey(jyzwstr);//警员职务
												rzfa = "公务员分类套改保留军队职务待遇";
												tmpglev = (int)zwread["级别"];
												tmpgldep = (int)zwread["级别工资档次"];
												tmpdd = (int)zwread["倒档差"];
												tmpxjdd = (int)zwread["浮动档次"];
											}
										}
									}
									//正股长平套保留待遇
									if(!IsNeiBu && tmpzwlevel == "081" && fenlzwstr != "" && zwgz > fenlzwgz)
									{
										GWYType = 0;
										oldGWYType = 0;
										tmpzwlevel = (string)zwread["职务工资待遇"];
										tmpjrzw = zwread["是否领导"].ToString();
										if(jyzwstr == "" || jyzwstr == null)
											tmpzwage = EnumDataAccess.GetEnumByID(90,context).GetByKey(tmpzwlevel);//职务工资
										else
											tmpzwage = EnumDataAccess.GetEnumByID(143,context).GetByKey(jyzwstr);//警员职务
										rzfa = "正股长平套保留待遇";
										tmpglev = (int)zwread["级别"];
										tmpgldep = (int)zwread["级别工资档次"];
										tmpdd = (int)zwread["倒档差"];
										tmpxjdd = (int)zwread["浮动档次"];
									}
									if(!IsNeiBu && bdyy == "01" && fenlzwstr != "" && zwgz > fenlzwgz)
									{
										GWYType = 0;
										oldGWYType = 0;
										tmpzwlevel = (string)zwread["职务工资待遇"];
										tmpjrzw = zwread["是否领导"].ToString();
										if(jyzwstr == "" || jyzwstr == null)
											tmpzwage = EnumDataAccess.GetEnumByID(90,context).GetByKey(tmpzwlevel);//职务工资
										else
											tmpzwage = EnumDataAccess.GetEnumByID(143,context).GetByKey(jyzwstr);//警员职务
										rzfa = "公务员分类套改保留待遇。";
										tmpglev = (int)zwread["级别"];
										tmpgldep = (int)zwread["级别工资档次"];
										tmpdd = (int)zwread["倒档差"];
										tmpxjdd = (int)zwread["浮动档次"];
									}
								}
								// A regularization change always shows the new-entrant text as the
								// before-side title, whatever was chosen above.
								if(bdlb == "转正定级")
									tmpzwage = "新参加";
								// Captured before the reason-"51" overrides below, so the index-9
								// fallback shows the title as chosen up to this point.
								oldzwdy = tmpzwage;
								// Re-reads the last record changed before bdrq and moves the
								// cursor there. The reads of zwread in the following blocks
								// therefore see that record.
								if(bdyy == "51" && oldGWYType > 0 && newGWYType == 0)
								{
									zwread.Select("bdrq<"+context.db.DBString(bdrq));
									zwread.Last();
									if((decimal)zwread["职务工资"] + (decimal)zwread["级别工资"] > (decimal)zwread["分类职务工资"] + (decimal)zwread["分类等级工资"])
									{
										rzfa="保留原有职务待遇";
										IsNeiBu=true;
										oldGWYType = newGWYType;
									}
								}
								// Reason "51" without retention: a classified old sequence shows
								// the classification title and grade. Old sequence "3" or "4"
								// restores oldGWYType when the cleared old side moves into a
								// classified new side.
								if(!IsNeiBu && bdyy == "51")
								{
									if(oldgwlx != "0")
									{
										if(oldgwlx != newgwlx && oldGWYType == 0 && newGWYType > 0)
										{
											if(oldgwlx == "3" || oldgwlx == "4")
												oldGWYType = int.Parse(oldgwlx);
										}
										tmpzwage = EnumDataAccess.GetEnumByID(156,context).GetByKey(fenlzwstr);//分类职务
										tmpjrzw = "0";
										tmpglev = tmpfldj;
										tmpgldep = tmpfldc;
									}
									else
									{
										// In this branch oldgwlx is "0", so for old types 1, 2 or
										// above 4 both GWYType and oldGWYType are set to 0.
										if(jyzwstr == "" || jyzwstr == null)
											tmpzwage = EnumDataAccess.GetEnumByID(90,context).GetByKey(tmpzwlevel);//职务工资
										else
											tmpzwage = EnumDataAccess.GetEnumByID(143,context).GetByKey(jyzwstr);//警员职务
										tmpjrzw = zwread["是否领导"].ToString();
										tmpglev = (int)zwread["级别"];
										tmpgldep = (int)zwread["级别工资档次"];
										if(oldGWYType == 1 || oldGWYType == 2 || oldGWYType > 4)
										{
											GWYType = int.Parse(oldgwlx);
											oldGWYType = int.Parse(oldgwlx);
											tmpjrzw = zwread["是否领导"].ToString();
											if(jyzwstr == "" || jyzwstr == null)
												tmpzwage = EnumDataAccess.GetEnumByID(90,context).GetByKey(tmpzwlevel);//职务工资
											else
												tmpzwage = EnumDataAccess.GetEnumByID(143,context).GetByKey(jyzwstr);//警员职务
										}
									}
								}
								// Reason "52" with higher old pay keeps the before side
								// unclassified and sets IsBaoLiu. IsBaoLiu later stops the
								// classification date from replacing the approved-level date.
								if(bdyy == "52" && (decimal)zwread["职务工资"] + (decimal)zwread["级别工资"] > (decimal)zwread["分类职务工资"] + (decimal)zwread["分类等级工资"])
								{
									IsBaoLiu = true;
									GWYType = 0;
									oldGWYType = 0;
									tmpzwlevel = (string)zwread["职务工资待遇"];
									tmpjrzw = zwread["是否领导"].ToString();
									if(jyzwstr == "" || jyzwstr == null)
										tmpzwage = EnumDataAccess.GetEnumByID(90,context).GetByKey(tmpzwlevel);//职务工资
									else
										tmpzwage = EnumDataAccess.GetEnumByID(143,context).GetByKey(jyzwstr);//警员职务
									rzfa = "保留待遇。";
									tmpglev = (int)zwread["级别"];
									tmpgldep = (int)zwread["级别工资档次"];
									tmpdd = (int)zwread["倒档差"];
									tmpxjdd = (int)zwread["浮动档次"];
								}
							}
						}
					}
					#endregion
					#region 方案二 
					//事业人员
					if(tmptype == 2)
					{
						//以岗位变动记录切换岗位类型
						if(bdyy == "岗位变动" || bdyy == "05" || bdyy == "41")
						{
							ExtProperty gwbdread = emp.GetExtPorperty("06事业岗位变动历史记录");
							if(gwbdread.Select("rq<"+context.db.DBString(bdrq))>0 && gwbdread.Last())
							{
								tmpgw = (string)gwbdread["岗位"];
								if((int)emp["工改后军转"]==1&&(string)emp["军转取高岗位"]!="")
								{
									if(tmpgw != (string)emp["军转取高岗位"])
									{
										tmpgw = (string)emp["军转取高岗位"];
									}
								}
							}
						}
						// Reason "21" records sequence 0 instead of 1 at index 38.
						if(bdyy == "21")
						{
							index = 0;
						}
						//事业管理人员
						if(tmpgw == "1")
						{
							zwread = emp.GetExtPorperty("06工资制度事业管理人员工资历史记录");
							zwread2 = emp.GetExtPorperty("06工资制度试用期历史记录");
							if(zwread.Select("zxrq<"+context.db.DBString(this.zxrq))>0)
							{
								if(zwread.Last())
								{
									tmpdt = (DateTime)zwread["执行日期"];
									tmpzwlevel = (string)(zwread["岗位工资待遇"]);
									tmpzwage = EnumDataAccess.GetEnumByID(18,context).GetByKey(tmpzwlevel);
									tmpglev = (int)zwread["薪级"];
									tmpgldep =0;
									tmpdd = 0;
									tmpxjdd = (int)zwread["浮动薪级"];							
								}
							}
							else if(zwread2.Select("zxrq<"+context.db.DBString(this.zxrq))>0)
							{
								if(zwread2.Last())
								{
									tmpdt = (DateTime)zwread2["执行日期"];
									tmpzwlevel = "新参加";
									tmpzwage = "新参加";
									tmpglev = 0;
									tmpgldep =0;
									tmpdd = 0;
									tmpxjdd = 0;
								}
							}
						}
						//事业技术人员
						if(tmpgw == "2")
						{
							zwread = emp.GetExtPorperty("06工资制度专业技术人员工资历史记录");
							zwread2 = emp.GetExtPorperty("06工资制度试用期历史记录");
							if(zwread.Select("zxrq<"+context.db.DBString(this.zxrq))>0)
							{
								if(zwread.Last())
								{
									tmpdt = (DateTime)zwread["执行日期"];
									tmpzwlevel = zwread["岗位"].ToString();
									tmpzwage = EnumDataAccess.GetEnumByID(103,context).GetByKey(tmpzwlevel);
									tmpglev = (int)zwread["薪级"];
									tmpgldep =0;
									tmpdd = 0;
									tmpxjdd = (int)zwread["浮动薪级"];
								}
							}
							else if(zwread2.Select("zxrq<"+context.db.DBString(this.zxrq))>0)
							{
								if(zwread2.Last())
								{
									tmpdt = (DateTime)zwread2["执行日期"];
									tmpzwlevel = "新参加";
									tmpzwage = "新参加";
									tmpglev = 0;
									tmpgldep =0;
									tmpdd = 0;
									tmpxjdd = 0;
								}
							}
						}
						//技术工人
						if(tmpgw == "3")
						{
							zwread = emp.GetExtPorperty("06工资制度技术工人工资历史记录");
							zwread2 = emp.GetExtPorperty("06工资制度试用期历史记录");
							if(zwread.Select("zxrq<"+context.db.DBString(this.zxrq))>0)
							{
								if(zwread.Last())
								{
									tmpdt = (DateTime)zwread["执行日期"];
									tmpzwlevel = zwread["岗位"].ToString();
									// A post value "6" abandons the whole row; the method returns
									// before anything is saved.
									if(tmpzwlevel == "6")
									{
										return;
									}
									tmpzwage = EnumDataAccess.GetEnumByID(86,context).GetByKey((string)zwread["岗位工资待遇"]);
									tmpglev = (int)zwread["薪级"];
									tmpgldep =0;
									tmpdd = 0;
									tmpxjdd = (int)zwread["浮动薪级"];
								}
							}
							else if(zwread2.Select("zxrq<"+context.db.DBString(this.zxrq))>0)
							{
								if(zwread2.Last())
								{
									tmpdt = (DateTime)zwread2["执行日期"];
									tmpzwlevel = "新参加";
									tmpzwage = "新参加";
									tmpglev = 0;
									tmpgldep =0;
									tmpdd = 0;
									tmpxjdd = 0;
								}
							}
						}
						//普工
						if(tmpgw == "4")
						{
							zwread = emp.GetExtPorperty("06工资制度事业普通工人工资历史记录");
							zwread2 = emp.GetExtPorperty("06工资制度试用期历史记录");
							if(zwread.Select("zxrq<"+context.db.DBString(this.zxrq))>0)
							{
								if(zwread.Last())
								{
									tmpdt = (DateTime)zwread["执行日期"];
									tmpzwlevel = "1";
									tmpzwage = "普工";
									tmpglev = (int)zwread["薪级"];
									tmpgldep = 0;
									tmpdd = 0;
									tmpxjdd = (int)zwread["浮动薪级"];
								}
							}
							else if(zwread2.Select("zxrq<"+context.db.DBString(this.zxrq))>0)
							{
								if(zwread2.Last())
								{
									tmpdt = (DateTime)zwread2["执行日期"];
									tmpzwlevel = "新参加";
									tmpzwage = "新参加";
									tmpglev = 0;
									tmpgldep = 0;
									tmpdd = 0;
									tmpxjdd = 0;
								}
							}
						}					
					}
					#endregion

					pair[this.fields.GetKey(21)] = tmpzwage;
					pair[this.fields.GetKey(22)] = EnumDataAccess.GetEnumByID(24,context).GetByKey(tmpjrzw.ToString());
					// Police-title cut-over date. A change executed after it replaces the ordinary
					// result with the police calculation.
					DateTime jyzwzxsj = this.JingYuanDateTime(emp,GZSFSYTG,bzrq,CanJiaGongZuo,ZhuanZheng);
					// A classified old side executed on or after the classification date counts as
					// reform, which later suppresses the reverse-step notation at index 25.
					if(this.oldGWYType > 0)
					{
						if(this.zxrq >= this.gwyfenleidt)
							IsGongWuYuanGaiGe = true;
						// Reasons 50–53, or execution after the classification date, use the
						// classification calculator. Only reason "50" falling exactly on the date
						// passes false; every other call here passes true.
						if(this.bdyy == "50" || this.bdyy == "51" || this.bdyy == "52"||this.bdyy=="53" || this.zxrq > this.gwyfenleidt)
						{
							if(this.bdyy == "50" && this.zxrq == this.gwyfenleidt)
								pvalues = this.GWYFenLeicalcGZ(this.context,tmpdt, emp, tmptype,tmpgw,tmpzwlevel,tmpjrzw,tmpglev,tmpgldep,tmpdd,tmpxjdd,false,this.oldGWYType);
							else if(bdyy=="31")
								pvalues = this.GWYFenLeicalcGZ(this.context,tmpdt, emp, tmptype,tmpgw,tmpzwlevel,tmpjrzw,tmpglev,tmpgldep,tmpdd,tmpxjdd,true,this.oldGWYType);
							else
								pvalues=this.GWYFenLeicalcGZ(this.context,tmpdt, emp, tmptype,tmpgw,tmpzwlevel,tmpjrzw,tmpglev,tmpgldep,tmpdd,tmpxjdd,true,this.oldGWYType);
						}
						else
						{
							// Otherwise the ordinary result is computed first and then replaced by
							// the police calculation for reasons "21" and "22", or when zxrq is
							// past the police cut-over.
							pvalues = this.calcGZ(this.context,tmpdt, emp, tmptype,tmpgw,tmpzwlevel,tmpjrzw,tmpglev,tmpgldep,tmpdd,tmpxjdd);
							if(this.bdyy == "21" || this.bdyy == "22" || this.zxrq > jyzwzxsj)
							{
								pvalues = this.NewJingYuancalcGZ(this.context,tmpdt, emp, tmptype,tmpgw,tmpzwlevel,tmpjrzw,tmpglev,tmpgldep,tmpdd,tmpxjdd,false);
							}
						}
					}
					else if(bdyy == "51")
					{
						//分类交接前执行政策
						if(oldGWYType == 0)
						{
							pvalues = calcGZ(this.context, tmpdt, emp, tmptype,tmpgw,tmpzwlevel,tmpjrzw,tmpglev,tmpgldep,tmpdd,tmpxjdd);
							if(jyzw_old != "")
							{
								decimal[] p3values = NewJingYuancalcGZ(this.context, tmpdt, emp, tmptype,tmpgw,jyzw_old,tmpjrzw,tmpglev,tmpgldep,tmpdd,tmpxjdd,false);
								if((p3values[0]+p3values[1])>(pvalues[0]+pvalues[1]))
								{
									pvalues=p3values;
								}
							}
						}
						else
						{
							//分类交接后执行政策
							pvalues=GWYFenLeicalcGZ(context, tmpdt, emp, tmptype,tmpgw,tmpzwlevel,tmpjrzw,tmpglev,tmpgldep,tmpdd,tmpxjdd,false,this.oldGWYType);
						}
					}
					else
					{
						pvalues = calcGZ(this.context, tmpdt, emp, tmptype,tmpgw,tmpzwlevel,tmpjrzw,tmpglev,tmpgldep,tmpdd,tmpxjdd);
						if(bdyy == "21" || bdyy == "22" || zxrq > jyzwzxsj)
						{
							pvalues = NewJingYuancalcGZ(this.context,tmpdt, emp, tmptype,tmpgw,tmpzwlevel,tmpjrzw,tmpglev,tmpgldep,tmpdd,tmpxjdd,false);
						}
					}
					// Reason "24" records 60% of position pay, rounded with the "0.00" format;
					// 1234.50 gives 740.70.
					if(this.bdyy == "24")
						pair[this.fields.GetKey(23)] = PowerTools.Round(pvalues[0] * 60/100,"0.00");//60%
					else
						pair[this.fields.GetKey(23)] = pvalues[0];
					//交通部船员
					if(tmpolidept==5&&this.bdyy != "04")
					{
						ExtProperty secgw =null;
						if(tmpgw == "1" || tmpgw == "4")
						{
							pair[this.fields.GetKey(23)] = pvalues[0];
						}
						else
						{	
							//专业技术
							if(tmpgw == "2")
							{
								secgw = emp.GetExtPorperty("06交通部专业技术船员岗位历史记录");
							}
							//普通
							if(tmpgw == "3")
							{
								secgw = emp.GetExtPorperty("06交通部普通船员和潜水员岗位历史记录");
							}
							// Takes the last crew record on or before bdrq and, except for reason
							// "05", steps back one record. The before side thus reads the post
							// held before the change.
							secgw.Select("zxrq<="+context.db.DBString(bdrq));
							secgw.Last();
							if(this.bdyy != "05")
								secgw.Pre();
							//保存岗位
							string secgwgw = (string)secgw["岗位"];
							//保存船舶类型
							string cblx = (string)secgw["船舶类型"];
							decimal secgwwages = 0;
							//专业技术
							if(tmpgw == "2")
							{
								// With neither post nor ship type, the computed pay stands.
								// Otherwise the crew table's price replaces index 23 and renames
								// index 21, and a zero price stops the build with an exception.
								if(secgwgw == null && cblx == null)
								{
									pair[this.fields.GetKey(23)] = pvalues[0];
								}
								else
								{
									tmpzwage = EnumDataAccess.GetEnumByID(120,context).GetByKey(secgwgw);
									secgwwages = (decimal)phelper.GetValueEx(178,bzrq,new string[]{secgwgw,cblx},"岗位工资",context);
									pair[this.fields.GetKey(21)] = tmpzwage;
									pair[this.fields.GetKey(23)] = secgwwages;
									if(secgwwages == 0)
									{
										throw new ApplicationException("专业技术船员岗位不正确，请重新选择！");
									}
								}
							}
							//普通
							if(tmpgw == "3")
							{
								if(secgwgw == null && cblx == null)
								{
									pair[this.fields.GetKey(23)] = pvalues[0];
								}
								else
								{
									tmpzwage = EnumDataAccess.GetEnumByID(121,context).GetByKey(secgwgw);
									secgwwages = (decimal)phelper.GetValueEx(179,bzrq,new string[]{secgwgw,cblx},"岗位工资",context);
									pair[this.fields.GetKey(21)] = tmpzwage;
									pair[this.fields.GetKey(23)] = secgwwages;
									if(secgwwages == 0)
									{
										throw new ApplicationException("普通船员岗位不正确，请重新选择！");
									}
								}
							}						
						}						
					}
					//海洋局船员
					else if(tmpolidept==6&&this.bdyy != "04")
					{					
						ExtProperty secgw =null;
						if(tmpgw == "1" || tmpgw == "4")
						{
							pair[this.fields.GetKey(23)] = pvalues[0];
						}
						else
						{	
							//专业技术
							if(tmpgw == "2")
							{
								secgw = emp.GetExtPorperty("06海洋局新专业技术船员岗位历史记录");
							}
							//普通
							if(tmpgw == "3")
							{
								secgw = emp.GetExtPorperty("06海洋局普通船员和潜水员岗位历史记录");
							}
							// These crew tables are keyed by post alone, so there is no ship-type
							// column to read.
							secgw.Select("zxrq<="+context.db.DBString(bdrq));
							secgw.Last();
							if(this.bdyy != "05")
								secgw.Pre();
							string secgwgw = (string)secgw["岗位"];
							decimal secgwwages = 0;
							//专业技术
							if(tmpgw == "2")
							{
								if(secgwgw == null)
								{
									pair[this.fields.GetKey(23)] = pvalues[0];
								}
								else
								{
									tmpzwage = EnumDataAccess.GetEnumByID(120,context).GetByKey(secgwgw);
									secgwwages = (decimal)phelper.GetValueEx(181,bzrq,new string[]{secgwgw},"岗位工资",context);
									pair[this.fields.GetKey(21)] = tmpzwage;
									pair[this.fields.GetKey(23)] = secgwwages;
									if(secgwwages == 0)
									{
										throw new ApplicationException("专业技术船员岗位不正确，请重新选择！");
									}
								}
							}
							//普通
							if(tmpgw == "3")
							{
								if(secgwgw == null)
								{
									pair[this.fields.GetKey(23)] = pvalues[0];
								}
								else
								{
									tmpzwage = EnumDataAccess.GetEnumByID(121,context).GetByKey(secgwgw);
									secgwwages = (decimal)phelper.GetValueEx(182,bzrq,new string[]{secgwgw},"岗位工资",context);
									pair[this.fields.GetKey(21)] = tmpzwage;
									pair[this.fields.GetKey(23)] = secgwwages;
									if(secgwwages == 0)
									{
										throw new ApplicationException("普通船员岗位不正确，请重新选择！");
									}
								}
							}
						}						
					}
					//农业部船员
					else if(tmpolidept==7&&this.bdyy != "04")
					{
						ExtProperty secgw =null;
						if(tmpgw == "1" || tmpgw == "4")
						{
							pair[this.fields.GetKey(23)] = pvalues[0];
						}
						else
						{	
							//专业技术
							if(tmpgw == "2")
							{
								secgw = emp.GetExtPorperty("06农业局专业技术船员岗位历史记录");
							}
							//普通
							if(tmpgw == "3")
							{
								secgw = emp.GetExtPorperty("06农业部普通船员岗位历史记录");
							}
							secgw.Select("zxrq<="+context.db.DBString(bdrq));
							secgw.Last();
							if(this.bdyy != "05")
								secgw.Pre();
							string secgwgw = (string)secgw["岗位"];
							decimal secgwwages = 0;
							//专业技术
							if(tmpgw == "2")
							{
								if(secgwgw == null)
								{
									pair[this.fields.GetKey(23)] = pvalues[0];
								}
								else
								{
									tmpzwage = EnumDataAccess.GetEnumByID(120,context).GetByKey(secgwgw);
									secgwwages = (decimal)phelper.GetValueEx(183,bzrq,new string[]{secgwgw},"岗位工资",context);
									pair[this.fields.GetKey(21)] = tmpzwage;
									pair[this.fields.GetKey(23)] = secgwwages;
									if(secgwwages == 0)
									{
										throw new ApplicationException("专业技术船员岗位不正确，请重新选择！");
									}
								}
							}
							//普通
							if(tmpgw == "3")
							{
								if(secgwgw == null)
								{
									pair[this.fields.GetKey(23)] = pvalues[0];
								}
								else
								{
									tmpzwage = EnumDataAccess.GetEnumByID(121,context).GetByKey(secgwgw);
									secgwwages = (decimal)phelper.GetValueEx(184,bzrq,new string[]{secgwgw},"岗位工资",context);
									pair[this.fields.GetKey(21)] = tmpzwage;
									pair[this.fields.GetKey(23)] = secgwwages;
									if(secgwwages == 0)
									{
										throw new ApplicationException("普通船员岗位不正确，请重新选择！");
									}
								}
							}						
						}						
					}
					// Level text joins the level and float step, so level 12 with float 2 gives
					// "12浮2". Without a float it is just "12".
					if(tmpxjdd > 0)
						pair[this.fields.GetKey(24)] = tmpglev.ToString()+"浮"+tmpxjdd.ToString();
					else
						pair[this.fields.GetKey(24)] = tmpglev.ToString();
					// The reverse-step form such as "3倒1" appears only outside reform and only
					// with a positive reverse step.
					if(IsGongWuYuanGaiGe == false && tmpdd>0)
						pair[this.fields.GetKey(25)] = tmpgldep.ToString()+"倒"+tmpdd.ToString();
					else
						pair[this.fields.GetKey(25)] = tmpgldep.ToString();

					if(this.bdyy == "24")
						pair[this.fields.GetKey(26)] = PowerTools.Round(pvalues[1]*60/100,"0.00");//60%
					else
						pair[this.fields.GetKey(26)] = pvalues[1];
					// For changes on or after the middle threshold, special management categories
					// 3 and 4 add 150 and 120 to position pay. This replaces whatever index 23
					// held, including the 60% and crew values.
					if(tmptype == 2&&emp["特殊事业管理岗位类别"] != null)
					{
						if(this.zxrq>=new DateTime(2014,10,1))
						{
							if((int)emp["特殊事业管理岗位类别"] == 3)
							{
								pair[this.fields.GetKey(23)] = pvalues[0]+new decimal(150);
							}
							if((int)emp["特殊事业管理岗位类别"] == 4)
							{
								pair[this.fields.GetKey(23)] = pvalues[0]+new decimal(120);
							}
						}
					}
				}
				#endregion
				#region 现岗位职务等级、定职时间
				int tmpetypeid = etypeid;
				//岗位
				string hgwgw = "";
				//职务等级
				string hgwlevel = "";
				//职务待遇名称
				string hjcjt = "";
				// A type-2 reason-"05" change starts the after side from the before-side post,
				// level and title. Other changes start from the employee's current post with the
				// same 军转取高岗位 override.
				if(bdyy == "05" && etypeid == 2)
				{
					hgwgw = tmpgw;
					hgwlevel = tmpzwlevel;
					hjcjt = tmpzwage;
				}
				else
				{
					hgwgw = (string)emp["岗位"];
					if(etypeid == 2 && ((int)emp["工改后军转"])==1 && (string)emp["军转取高岗位"] != "")
					{
						if(hgwgw != (string)emp["军转取高岗位"])
						{
							hgwgw = (string)emp["军转取高岗位"];
						}
					}
				}
				string qhzw = "";
				int qhzwjb = 0;
				int qhzwdd = 0;
				int qhzwjfd = 0;
				int qhjbjc = 0;
				int qhjbdd = 0;
				int qhjfdd = 0;
				// Rank, judge-grade and prosecutor-grade changes copy the before side into indexes
				// 29–34 unchanged, so position and pay do not move.
				if(bdyy == "警衔变动" || bdyy == "法官等级变动" || bdyy == "检察官等级变动")
				{
					hgwgw = tmpgw;
					hgwlevel = tmpzwlevel;
					hjcjt = tmpzwage;
					qhzw = tmpjrzw;
					qhzwjb = tmpglev;
					qhzwdd = tmpgldep;
					qhzwjfd = tmpdd;
					qhjbjc = tmpxjdd;
					pair[this.fields.GetKey(31)] = pvalues[0];
					pair[this.fields.GetKey(34)] = pvalues[1];
					pair[this.fields.GetKey(29)] = hjcjt;
					pair[this.fields.GetKey(30)] = EnumDataAccess.GetEnumByID(24,context).GetByKey(qhzw.ToString());
					if(qhjbjc > 0)
						pair[this.fields.GetKey(32)] = qhzwjb.ToString()+"浮"+qhjbjc.ToString();
					else
						pair[this.fields.GetKey(32)] = qhzwjb.ToString();
					if(newGWYType > 0)
						IsGongWuYuanGaiGe = true;
					if(!IsGongWuYuanGaiGe && qhzwjfd > 0)
						pair[this.fields.GetKey(33)] = qhzwdd.ToString()+"倒"+qhzwjfd.ToString();
					else
						pair[this.fields.GetKey(33)] = qhzwdd.ToString();
				}
				else
				{
					if(tmpetypeid == 1)
					{
						bool ischuchongbaoliu = false;
						// The after side uses the record executed exactly on zxrq. Without one,
						// the values keep their defaults and the title stays empty.
						zwread = emp.GetExtPorperty("06工资制度历史记录");
						if(zwread.Select("zxrq="+context.db.DBString(this.zxrq))>0&&zwread.Last())
						{
							hgwlevel = (string)zwread["职务工资待遇"];
							qhzw = zwread["是否领导"].ToString();
							string jyzwstr = (string)zwread["旧警员职务"];
							jyzw_new = jyzwstr;
							string fenlzwstr = (string)zwread["分类职务"];
							qhzwjb = (int)zwread["级别"];
							qhzwdd = (int)zwread["级别工资档次"];
							qhzwjfd = (int)zwread["倒档差"];
							qhjbjc = (int)zwread["浮动档次"];
							qhjbdd = (int)zwread["分类等级"];
							qhjfdd = (int)zwread["分类档次"];
							decimal zwgz =(decimal)zwread["职务工资"];
							decimal fenlzwgz = (decimal)zwread["分类职务工资"];
							// Reason "51" from an unclassified old side takes the earliest record
							// executed on or after zxrq instead of the one dated exactly zxrq.
							if(bdyy == "51" && this.oldGWYType == 0&&zwread.Select("zxrq>="+context.db.DBString(this.zxrq))>0&&zwread.First())
							{
								hgwlevel = (string)zwread["职务工资待遇"];
								qhzw = zwread["是否领导"].ToString();
								jyzwstr = (string)zwread["旧警员职务"];
								fenlzwstr = (string)zwread["分类职务"];
								qhzwjb = (int)zwread["级别"];
								qhzwdd = (int)zwread["级别工资档次"];
								qhzwjfd = (int)zwread["倒档差"];
								qhjbjc = (int)zwread["浮动档次"];
								qhjbdd = (int)zwread["分类等级"];
								qhjfdd = (int)zwread["分类档次"];
								zwgz =(decimal)zwread["职务工资"];
								fenlzwgz = (decimal)zwread["分类职务工资"];
							}
							// Title choice mirrors the before side: an unclassified new side shows
							// the level or police title, and a classified one shows the
							// classification title and grade.
							if(newGWYType == 0)
							{
								if(jyzwstr == "" || jyzwstr == null)
								{
									hjcjt = EnumDataAccess.GetEnumByID(90,context).GetByKey(hgwlevel);//职务工资
								}
								else
								{
									hjcjt = EnumDataAccess.GetEnumByID(143,context).GetByKey(jyzwstr);
								}
							}
							else
							{
								if(newGWYType > 0)
								{
									if(fenlzwstr != "")
									{
										hjcjt = EnumDataAccess.GetEnumByID(156,context).GetByKey(fenlzwstr);//分类职务
										qhzw = "0";
										qhzwjb = qhjbdd;
										qhzwdd = qhjfdd;
									}
									else
									{
										// A positive new type without a classification title on
										// the record is reset to 0 and shown with the
										// pre-classification title.
										newGWYType = 0;
										if(jyzwstr == "" || jyzwstr == null)
										{
											hjcjt = EnumDataAccess.GetEnumByID(90,context).GetByKey(hgwlevel);//职务工资
										}
										else
										{
											hjcjt = EnumDataAccess.GetEnumByID(143,context).GetByKey(jyzwstr);
										}
									}
								}
								// Marks a level-"081" holder moving from unclassified into
								// classification, which only changes the wording of the retention
								// text.
								bool IsZhenggu = false;
								if(hgwlevel == "081" && oldGWYType == 0 && newGWYType > 0)
								{
									IsZhenggu = true;
								}
								//大于分类后职务待遇时保留分类之前的待遇
								if(((decimal)zwread["职务工资"] + (decimal)zwread["级别工资"]) > ((decimal)zwread["分类职务工资"] + (decimal)zwread["分类等级工资"]))
								{
									ischuchongbaoliu = true;
									if(fenlzwstr != "" && zwxllishi.Select("type=0 and rq<="+context.db.DBString(this.zxrq))>0)
									{
										zwxllishi.Last();
										DateTime jsljsq2 = (DateTime)zwxllishi["终止时间"];
										if(jsljsq2 != new DateTime(1900,1,1) && jsljsq2 < this.zxrq)
										{
											ischuchongbaoliu = false;
										}
									}
									if(fenlzwstr != "" && bdyy=="01" && gwyfensttime != new DateTime(1900,1,1) && gwyfensttime <= bdrq)
									{
										ischuchongbaoliu = false;
									}							
								}
								if(ischuchongbaoliu)
								{
									// For new types 1, 2 or above 4 coming from an unclassified
									// old side, retention takes the earliest record from zxrq on,
									// clears both types and reloads every value from that record.
									if(newGWYType == 1 || newGWYType == 2|| newGWYType > 4)
									{
										//从分交前直接进入套改，则需要保留待遇
										if(this.oldGWYType==0&&zwread.Select("zxrq>="+context.db.DBString(this.zxrq))>0)
										{
											zwread.First();
											this.GWYType = 0;
											this.newGWYType = 0;
											qhzw = zwread["是否领导"].ToString();
											if(jyzwstr == "" || jyzwstr == null)
											{
												hjcjt = EnumDataAccess.GetEnumByID(90,context).GetByKey(hgwlevel);//职务工资
											}
											else
											{
												hjcjt = EnumDataAccess.GetEnumByID(143,context).GetByKey(jyzwstr);//警员职务
											}
											rzfa = "公务员分类套改保留军队职务待遇";
											hgwlevel = (string)zwread["职务工资待遇"];
											qhzw = zwread["是否领导"].ToString();
											jyzwstr = (string)zwread["旧警员职务"];
											fenlzwstr = (string)zwread["分类职务"];
											qhzwjb = (int)zwread["级别"];
											qhzwdd = (int)zwread["级别工资档次"];
											qhzwjfd = (int)zwread["倒档差"];
											qhjbjc = (int)zwread["浮动档次"];
											qhjbdd = (int)zwread["分类等级"];
											qhjfdd = (int)zwread["分类档次"];
											zwgz =(decimal)zwread["职务工资"];
											fenlzwgz = (decimal)zwread["分类职务工资"];
											if(IsZhenggu)
											{
												rzfa = "公务员分类套改：正股长平套保留正股长待遇。";
											}
										}
									}
								}
								//正股长平套职务待遇
								if(ischuchongbaoliu && hgwlevel == "081" && fenlzwstr != "" && zwgz > fenlzwgz)
								{
									// With the retention mark on level "081", the types are
									// cleared and the level and step cells come back from the
									// pre-classification columns.
									this.GWYType = 0;
									this.newGWYType = 0;
									qhzw = zwread["是否领导"].ToString();
									if(jyzwstr == "" || jyzwstr == null)
									{
										hjcjt = EnumDataAccess.GetEnumByID(90,context).GetByKey(hgwlevel);//职务工资
									}
									else
									{
										hjcjt = EnumDataAccess.GetEnumByID(143,context).GetByKey(jyzwstr);//警员职务
									}
									rzfa = "正股长平套职务待遇";
									qhzwjb = (int)zwread["级别"];
									qhzwdd = (int)zwread["级别工资档次"];
									qhzwjfd = (int)zwread["倒档差"];
									qhjbjc = (int)zwread["浮动档次"];
									if(IsZhenggu)
									{
										rzfa = "公务员分类套改：正股长平套保留正股长待遇。";
									}
								}
								if(ischuchongbaoliu && fenlzwstr != "" && zwgz > fenlzwgz)
								{
									// Any retained row whose old job pay beats the classified job
									// pay is reverted the same way, with the general retention
									// text.
									this.GWYType = 0;
									this.newGWYType = 0;
									qhzw = zwread["是否领导"].ToString();
									if(jyzwstr == "" || jyzwstr == null)
									{
										hjcjt = EnumDataAccess.GetEnumByID(90,context).GetByKey(hgwlevel);//职务工资
									}
									else
									{
										hjcjt = EnumDataAccess.GetEnumByID(143,context).GetByKey(jyzwstr);//警员职务
									}
									rzfa = "公务员分类套改保留待遇。";
									qhzwjb = (int)zwread["级别"];
									qhzwdd = (int)zwread["级别工资档次"];
									qhzwjfd = (int)zwread["倒档差"];
									qhjbjc = (int)zwread["浮动档次"];
								}
							}
							newzwdy = hjcjt;
							// Flags are recomputed from the final values. Reason "51" switches to
							// the classification title and the types from newgwlx only when no
							// retention rule applies and the new sequence is not "0".
							bool FenLeiZhiWuFanGui = hgwlevel == "081" && fenlzwstr != "" && zwgz > fenlzwgz;
							bool IsJunZhuanBaoLiu = IsJunZhuan && bdyy == "51" && zwgz > fenlzwgz;
							if(bdyy == "51" && !FenLeiZhiWuFanGui && !IsJunZhuanBaoLiu && !ischuchongbaoliu && newgwlx != "0")
							{
								hjcjt = EnumDataAccess.GetEnumByID(156,context).GetByKey(fenlzwstr);//分类职务
								qhzw = "0";
								qhzwjb = qhjbdd;
								qhzwdd = qhjfdd;
								GWYType = int.Parse(newgwlx);
								newGWYType = int.Parse(newgwlx);
							}
						}
					}
					//事业人员
					if(tmpetypeid == 2)
					{
						// Post changes read the last post record on or before bdrq, so a post
						// changed on bdrq counts here. The before side used the strictly-earlier
						// record.
						if(bdyy == "岗位变动" || bdyy == "05" || bdyy == "41")
						{
							ExtProperty gwbdsyls = emp.GetExtPorperty("06事业岗位变动历史记录");
							if(gwbdsyls.Select("rq<="+context.db.DBString(bdrq))>0 && gwbdsyls.Last())
							{
								hgwgw = (string)gwbdsyls["岗位"];
								if((int)emp["工改后军转"]==1&&(string)emp["军转取高岗位"]!="")
								{
									if(hgwgw != (string)emp["军转取高岗位"])
									{
										hgwgw = (string)emp["军转取高岗位"];
									}
								}
							}
						}
						// The after side needs a salary record executed exactly on zxrq, or else a
						// probation record before zxrq. With neither, the method returns and no
						// row is saved.
						if(hgwgw == "1")
						{
							zwread = emp.GetExtPorperty("06工资制度事业管理人员工资历史记录");
							zwread2 = emp.GetExtPorperty("06工资制度试用期历史记录");
							if(zwread.Select("zxrq="+context.db.DBString(this.zxrq))>0)
							{
								if(zwread.Last())
								{
									hgwlevel = (string)zwread["岗位工资待遇"];
									hjcjt = EnumDataAccess.GetEnumByID(18,context).GetByKey(hgwlevel);
									qhzwjb = (int)zwread["薪级"];
									qhzwdd = 0;
									qhzwjfd = 0;
									qhjbjc = (int)zwread["浮动薪级"];							
								}
							}
							else if(zwread2.Select("zxrq<"+context.db.DBString(this.zxrq))>0)
							{
								if(zwread2.Last())
								{
									hgwlevel = "新参加";
									hjcjt = "新参加";
									qhzwjb = 0;
									qhzwdd = 0;
									qhzwjfd = 0;
									qhjbjc = 0;
								}
							}
							else
								return;
						}
						if(hgwgw == "2")
						{
							zwread = emp.GetExtPorperty("06工资制度专业技术人员工资历史记录");
							zwread2 = emp.GetExtPorperty("06工资制度试用期历史记录");
							if(zwread.Select("zxrq="+context.db.DBString(this.zxrq))>0)
							{
								if(zwread.Last())
								{
									hgwlevel = zwread["岗位"].ToString();
									hjcjt = EnumDataAccess.GetEnumByID(103,context).GetByKey(hgwlevel);
									qhzwjb = (int)zwread["薪级"];
									qhzwdd = 0;
									qhzwjfd = 0;
									qhjbjc = (int)zwread["浮动薪级"];
								}
							}
							else if(zwread2.Select("zxrq<"+context.db.DBString(this.zxrq))>0)
							{
								if(zwread2.Last())
								{
									hgwlevel = "新参加";
									hjcjt = "新参加";
									qhzwjb = 0;
									qhzwdd = 0;
									qhzwjfd = 0;
									qhjbjc = 0;
								}
							}
							else
								return;
						}
						if(hgwgw == "3")
						{
							zwread = emp.GetExtPorperty("06工资制度技术工人工资历史记录");
							zwread2 = emp.GetExtPorperty("06工资制度试用期历史记录");
							if(zwread.Select("zxrq="+context.db.DBString(this.zxrq))>0)
							{
								if(zwread.Last())
								{
									hgwlevel = zwread["岗位"].ToString();
									if(hgwlevel == "6")
									{
										return;
									}
									hjcjt = EnumDataAccess.GetEnumByID(86,context).GetByKey((string)zwread["岗位工资待遇"]);
									qhzwjb = (int)zwread["薪级"];
									qhzwdd = 0;
									qhzwjfd = 0;
									qhjbjc = (int)zwread["浮动薪级"];
								}
							}
							else if(zwread2.Select("zxrq<"+context.db.DBString(this.zxrq))>0)
							{
								if(zwread2.Last())
								{
									hgwlevel = "新参加";
									hjcjt = "新参加";
									qhzwjb = 0;
									qhzwdd = 0;
									qhzwjfd = 0;
									qhjbjc = 0;
								}
							}
							else
								return;
						}
						if(hgwgw == "4")
						{
							zwread = emp.GetExtPorperty("06工资制度事业普通工人工资历史记录");
							zwread2 = emp.GetExtPorperty("06工资制度试用期历史记录");
							if(zwread.Select("zxrq="+context.db.DBString(this.zxrq))>0)
							{
								if(zwread.Last())
								{
									hgwlevel = "1";
									hjcjt = "普工";
									qhzwjb = (int)zwread["薪级"];
									qhzwdd = 0;
									qhzwjfd = 0;
									qhjbjc = (int)zwread["浮动薪级"];
								}
							}
							else if(zwread2.Select("zxrq<"+context.db.DBString(this.zxrq))>0)
							{
								if(zwread2.Last())
								{
									hgwlevel = "新参加";
									hjcjt = "新参加";
									qhzwjb = 0;
									qhzwdd = 0;
									qhzwjfd = 0;
									qhjbjc = 0;
								}
							}
							else
								return;
						}					
					}
					pair[this.fields.GetKey(29)] = hjcjt;
					pair[this.fields.GetKey(30)] = EnumDataAccess.GetEnumByID(24,context).GetByKey(qhzw.ToString());
					DateTime jyzwzxsj2 = this.JingYuanDateTime(emp,GZSFSYTG,bzrq,CanJiaGongZuo,ZhuanZheng);
					// The after side is always priced at zxrq and passes true to the police
					// calculator, while the before side used the record's standard date.
					if(this.newGWYType > 0)
					{
						if(this.bdyy == "50" || this.bdyy == "51" || this.bdyy == "52"||this.bdyy=="53"||this.zxrq > this.gwyfenleidt)
						{
							if(bdyy=="31")
								pvalues = GWYFenLeicalcGZ(context, this.zxrq, emp, tmpetypeid,hgwgw,hgwlevel,qhzw,qhzwjb,qhzwdd,qhzwjfd,qhjbjc,true,this.newGWYType);
							else
								pvalues = GWYFenLeicalcGZ(context, this.zxrq, emp, tmpetypeid,hgwgw,hgwlevel,qhzw,qhzwjb,qhzwdd,qhzwjfd,qhjbjc,true,this.newGWYType);
						}
						else if(bdyy=="31")
							pvalues = GWYFenLeicalcGZ(context, this.zxrq, emp, tmpetypeid,hgwgw,hgwlevel,qhzw,qhzwjb,qhzwdd,qhzwjfd,qhjbjc,true,this.newGWYType);
						else
						{
							pvalues = calcGZ(this.context, this.zxrq, emp, tmpetypeid,hgwgw,hgwlevel,qhzw,qhzwjb,qhzwdd,qhzwjfd,qhjbjc);
							if(bdyy == "21" || bdyy == "22" || zxrq > jyzwzxsj2)
							{
								pvalues = NewJingYuancalcGZ(this.context,this.zxrq, emp, tmpetypeid,hgwgw,hgwlevel,qhzw,qhzwjb,qhzwdd,qhzwjfd,qhjbjc,true);
							}
						}
					}
					else
					{
						pvalues = calcGZ(this.context, this.zxrq, emp, tmpetypeid,hgwgw,hgwlevel,qhzw,qhzwjb,qhzwdd,qhzwjfd,qhjbjc);
						if(bdyy == "21" || bdyy == "22" || zxrq > jyzwzxsj2)
						{
							pvalues = NewJingYuancalcGZ(this.context,this.zxrq, emp, tmpetypeid,hgwgw,hgwlevel,qhzw,qhzwjb,qhzwdd,qhzwjfd,qhjbjc,true);
						}
					}
					// Scaling by type and reason: type 1 with 23 or 25, or type 2 with 34 or 24,
					// gives 60%. Type 1 with 27, or type 2 with 36 or 37, gives 70%, and type 2
					// with 35 gives 75%. && binds tighter than ||, so each type pairs only with
					// its own reasons.
					if(tmpetypeid==1 && (this.bdyy=="23" || this.bdyy=="25") 
						|| tmpetypeid==2 && (this.bdyy=="34" || this.bdyy=="24") )
						pair[this.fields.GetKey(31)] = PowerTools.Round((pvalues[0] * 60)/100,"0.00");//60%
					else if(tmpetypeid==1 && this.bdyy=="27"
						|| tmpetypeid == 2 && (this.bdyy=="36"
						|| this.bdyy=="37"))
						pair[this.fields.GetKey(31)] = PowerTools.Round((pvalues[0] * 70)/100,"0.00");//70%
					else if(tmpetypeid==2&&bdyy=="35")
						pair[this.fields.GetKey(31)] = PowerTools.Round((pvalues[0] * 75)/100,"0.00");//75%
					else
						pair[this.fields.GetKey(31)] = pvalues[0];
					//交通部船员
					if(tmpetypeid==2&&tmpolidept==5)
					{
						// After-side crew pricing applies to type-2 staff regardless of reason,
						// with posts 1 and 4 keeping the computed pay.
						ExtProperty secgw =null;
						if(hgwgw=="1"||hgwgw=="4")
						{
							pair[this.fields.GetKey(31)] = pvalues[0];
						}
						else
						{
							//专业技术
							if(hgwgw == "2")
							{
								secgw = emp.GetExtPorperty("06交通部专业技术船员岗位历史记录");
							}
							//普通
							if(hgwgw == "3")
							{
								secgw = emp.GetExtPorperty("06交通部普通船员和潜水员岗位历史记录");
							}
							// Unlike the before side, there is no step back, so the record on or
							// before bdrq, the post after the change, is the one priced.
							secgw.Select("zxrq<="+context.db.DBString(bdrq));
							secgw.Last();
							//保存岗位
							string shougw = (string)secgw["岗位"];
							//保存船舶类型
							string chuansltype = (string)secgw["船舶类型"];
							decimal secgwwages = 0;
							//专业技术
							if(hgwgw == "2")
							{
								if(shougw == null && chuansltype == null)
								{
									pair[this.fields.GetKey(31)] = pvalues[0];
								}
								else
								{
									hjcjt = EnumDataAccess.GetEnumByID(120,context).GetByKey(shougw);
									secgwwages = (decimal)phelper.GetValueEx(178,bzrq,new string[]{shougw,chuansltype},"岗位工资",context);
									pair[this.fields.GetKey(29)] = hjcjt;
									pair[this.fields.GetKey(31)] = secgwwages;
									if(secgwwages == 0)
									{
										throw new ApplicationException("专业技术船员岗位不正确，请重新选择！");
									}
								}
							}
							//普通
							if(hgwgw == "3")
							{
								if(shougw == null && chuansltype == null)
								{
									pair[this.fields.GetKey(31)] = pvalues[0];
								}
								else
								{
									hjcjt = EnumDataAccess.GetEnumByID(121,context).GetByKey(shougw);
									secgwwages = (decimal)phelper.GetValueEx(179,bzrq,new string[]{shougw,chuansltype},"岗位工资",context);
									pair[this.fields.GetKey(29)] = hjcjt;
									pair[this.fields.GetKey(31)] = secgwwages;
									if(secgwwages == 0)
									{
										throw new ApplicationException("普通船员岗位不正确，请重新选择！");
									}
								}
							}						
						}						
					}
					//海洋局船员
					else if(tmpetypeid==2&&tmpolidept==6)
					{
						ExtProperty secgw =null;
						if(hgwgw=="1"||hgwgw=="4")
						{
							pair[this.fields.GetKey(31)] = pvalues[0];
						}
						else
						{
							//专业技术
							if(hgwgw == "2")
							{
								secgw = emp.GetExtPorperty("06海洋局新专业技术船员岗位历史记录");
							}
							//普通
							if(hgwgw == "3")
							{
								secgw = emp.GetExtPorperty("06海洋局普通船员和潜水员岗位历史记录");
							}
							secgw.Select("zxrq<="+context.db.DBString(bdrq));
							secgw.Last();
							string shougw = (string)secgw["岗位"];
							decimal secgwwages = 0;
							//专业技术
							if(hgwgw == "2")
							{
								if(shougw == null)
								{
									pair[this.fields.GetKey(31)] = pvalues[0];
								}
								else
								{
									hjcjt = EnumDataAccess.GetEnumByID(120,context).GetByKey(shougw);
									secgwwages = (decimal)phelper.GetValueEx(181,bzrq,new string[]{shougw},"岗位工资",context);
									pair[this.fields.GetKey(29)] = hjcjt;
									pair[this.fields.GetKey(31)] = secgwwages;
									if(secgwwages == 0)
									{
										throw new ApplicationException("专业技术船员岗位不正确，请重新选择！");
									}
								}
							}
							//普通
							if(hgwgw == "3")
							{
								if(shougw == null)
								{
									pair[this.fields.GetKey(31)] = pvalues[0];
								}
								else
								{
									hjcjt = EnumDataAccess.GetEnumByID(121,context).GetByKey(shougw);
									secgwwages = (decimal)phelper.GetValueEx(182,bzrq,new string[]{shougw},"岗位工资",context);
									pair[this.fields.GetKey(29)] = hjcjt;
									pair[this.fields.GetKey(31)] = secgwwages;
									if(secgwwages == 0)
									{
										throw new ApplicationException("普通船员岗位不正确，请重新选择！");
									}
								}
							}
						}						
					}
					//农业部船员
					else if(tmpetypeid==2&&tmpolidept==7)
					{
						ExtProperty secgw =null;
						if(hgwgw=="1"||hgwgw=="4")
						{
							pair[this.fields.GetKey(31)] = pvalues[0];
						}
						else
						{
							//专业技术
							if(hgwgw == "2")
							{
								secgw = emp.GetExtPorperty("06农业局专业技术船员岗位历史记录");
							}
							//普通
							if(hgwgw == "3")
							{
								secgw = emp.GetExtPorperty("06农业部普通船员岗位历史记录");
							}
							secgw.Select("zxrq<="+context.db.DBString(bdrq));
							secgw.Last();
							string shougw = (string)secgw["岗位"];
							decimal secgwwages = 0;
							//专业技术
							if(hgwgw == "2")
							{
								if(shougw == null)
								{
									pair[this.fields.GetKey(31)] = pvalues[0];
								}
								else
								{
									hjcjt = EnumDataAccess.GetEnumByID(120,context).GetByKey(shougw);
									secgwwages = (decimal)phelper.GetValueEx(183,bzrq,new string[]{shougw},"岗位工资",context);
									pair[this.fields.GetKey(29)] = hjcjt;
									pair[this.fields.GetKey(31)] = secgwwages;
									if(secgwwages == 0)
									{
										throw new ApplicationException("专业技术船员岗位不正确，请重新选择！");
									}
								}
							}
							//普通
							if(hgwgw == "3")
							{
								if(shougw == null)
								{
									pair[this.fields.GetKey(31)] = pvalues[0];
								}
								else
								{
									hjcjt = EnumDataAccess.GetEnumByID(121,context).GetByKey(shougw);
									secgwwages = (decimal)phelper.GetValueEx(184,bzrq,new string[]{shougw},"岗位工资",context);
									pair[this.fields.GetKey(29)] = hjcjt;
									pair[this.fields.GetKey(31)] = secgwwages;
									if(secgwwages == 0)
									{
										throw new ApplicationException("普通船员岗位不正确，请重新选择！");
									}
								}
							}						
						}							
					}
					// Same level and reverse-step notation as indexes 24 and 25. A classified new
					// type counts as reform and drops the reverse step.
					if(qhjbjc > 0)
						pair[this.fields.GetKey(32)] = qhzwjb.ToString()+"浮"+qhjbjc.ToString();
					else
						pair[this.fields.GetKey(32)] = qhzwjb.ToString();
					if(this.newGWYType > 0)
						IsGongWuYuanGaiGe = true;
					if(IsGongWuYuanGaiGe == false && qhzwjfd>0)
						pair[this.fields.GetKey(33)] = qhzwdd.ToString()+"倒"+qhzwjfd.ToString();
					else
						pair[this.fields.GetKey(33)] = qhzwdd.ToString();
					// Level pay uses the same percentages. Type 1 with reason "28" subtracts
					// ComputeDangCha for the after level, for example 960 minus a 60 step gap
					// gives 900.
					if(tmpetypeid==1 
						&&( this.bdyy=="23" ||this.bdyy=="25")
						||tmpetypeid==2&&(bdyy=="34"||bdyy=="24"))
						pair[this.fields.GetKey(34)] = PowerTools.Round((pvalues[1] * 60)/100,"0.00");//60%
					else if(tmpetypeid==1 && this.bdyy=="27"
						||tmpetypeid == 2&&(this.bdyy=="36"
						|| this.bdyy=="37"))
						pair[this.fields.GetKey(34)] = PowerTools.Round((pvalues[1] * 70)/100,"0.00");//70%
					else if(tmpetypeid==2&&bdyy=="35")
						pair[this.fields.GetKey(34)] = PowerTools.Round((pvalues[1] * 75)/100,"0.00");//75%
					else if(tmpetypeid == 1 && bdyy == "28")
						pair[this.fields.GetKey(34)] = pvalues[1] - this.ComputeDangCha(qhzwjb);
					else
						pair[this.fields.GetKey(34)] = pvalues[1];
					if(tmpetypeid==2&&emp["特殊事业管理岗位类别"]!=null)
					{
						if(this.zxrq>=new DateTime(2014,10,1))
						{
							if((int)emp["特殊事业管理岗位类别"] == 3)
							{
								pair[this.fields.GetKey(31)] = pvalues[0]+new decimal(150);
							}
							if((int)emp["特殊事业管理岗位类别"] == 4)
							{
								pair[this.fields.GetKey(31)] = pvalues[0]+new decimal(120);
							}
						}
					}
				}
				//过渡地区差
				if(etypeid==2 && bdlb == "转正定级")
				{
					// After-side region allowance: type-2 regularization uses the rule constant
					// and every other case the employee's value, both only before the same
					// threshold as index 27.
					pair[this.fields.GetKey(35)] = this.zxrq<DateTime.Parse("2018-01-01")?NewSYRule.ZZDiQuCha:decimal.Parse("0");
				}
				else
				{
					pair[this.fields.GetKey(35)] = this.zxrq<DateTime.Parse("2018-01-01")?emp["地区差"]:decimal.Parse("0");
				}
				#endregion

				#region 工作日期
				//现职务任职时间
				DateTime dt1 = new DateTime(1900,1,1);
				//核定级别任职时间
				DateTime dt3 = new DateTime(1900,1,1);
				//现职务名称
				string zwmc = "";
				//核定级别名称
				string hdjbmc = "";
				ExtProperty lzzwread = null;
				//如果公务员
				if(tmpetypeid == 1)
				{
					// Type-1 staff not on post 4 take the current appointment from the job history
					// on or before bdrq; post 4 reads the technical-grade history instead.
					if(hgwgw != "4")
					{
						lzzwread = emp.GetExtPorperty("职务历史记录");
						if(lzzwread.Select("rq<="+context.db.DBString(bdrq))>0 && lzzwread.Last())
						{
							dt1 = (DateTime)lzzwread["任职时间"];
							zwmc = (string)lzzwread["职务名称"];
						}
						// Reasons 50–52, and reason "01", restore a zeroed new type from the
						// sequence history so the classification appointment date can be used.
						if(bdyy == "50" || bdyy == "51" || bdyy == "52")
						{
							if(newGWYType == 0 && newgwlx!="" && int.Parse(newgwlx)>0)
							{
								newGWYType = int.Parse(newgwlx);
							}
						}
						if(bdyy == "01" && newGWYType == 0 && newgwlx!="" && int.Parse(newgwlx)>0)
						{
							newGWYType = int.Parse(newgwlx);
						}
						// Once classification is in effect, the appointment date and name come
						// from the history for that type, including records dated on bdrq.
						if(newGWYType > 0 && gwyfenleidt <= this.zxrq)
						{
							ArrayList fanhuizwfl = FlZwRZRQ(emp,newGWYType,bdrq,true);
							dt1 = (DateTime)fanhuizwfl[0];
							zwmc = (string)fanhuizwfl[1];
						}
					}
					//公务员普工
					if(hgwgw == "4")
					{
						lzzwread = emp.GetExtPorperty("行政技术工人技术等级历史记录");
						if(lzzwread.Select("rq<="+context.db.DBString(bdrq))>0 && lzzwread.Last())
						{
							dt1 = (DateTime)lzzwread["任职时间"];
							zwmc = (string)lzzwread["技术等级"];
							zwmc = EnumDataAccess.GetEnumByID(90,context).GetByKey(zwmc);
						}
					}
				}
				//如果事业人员
				if(tmpetypeid == 2)
				{
					// Type-2 rows blank the after-side leadership cell.
					pair[this.fields.GetKey(30)] = "";
					//事业管理人员
					if(hgwgw == "1")
					{
						lzzwread = emp.GetExtPorperty("事业行政职务历史记录");
						// If nothing precedes or falls on bdrq, the earliest appointment after
						// bdrq is used instead.
						if(lzzwread.Select("rq<="+context.db.DBString(bdrq))>0)
						{
							if(lzzwread.Last())
							{
								dt1 = (DateTime)lzzwread["聘任日期"];
								zwmc = (string)lzzwread["管理岗位名称"];
							}
						}
						else if(lzzwread.Select("rq>"+context.db.DBString(bdrq))>0)
						{
							if(lzzwread.First())
							{
								dt1 = (DateTime)lzzwread["聘任日期"];
								zwmc = (string)lzzwread["管理岗位名称"];
							}

						}
					}
					//事业专业技术
					if(hgwgw == "2")
					{
						lzzwread = emp.GetExtPorperty("事业专业技术职务历史记录");
						if(lzzwread.Select("rq<="+context.db.DBString(bdrq))>0)
						{
							if(lzzwread.Last())
							{
								dt1 = (DateTime)lzzwread["聘任日期"];
								zwmc = (string)lzzwread["职务名称"];
							}
						}
						else if(lzzwread.Select("rq>"+context.db.DBString(bdrq))>0)
						{
							if(lzzwread.First())
							{
								dt1 = (DateTime)lzzwread["聘任日期"];
								zwmc = (string)lzzwread["职务名称"];
							}
						}
					}
					//工人
					if(hgwgw == "3")
					{
						lzzwread = emp.GetExtPorperty("事业技术等级历史记录");
						// Workers exclude technical grade '06' and general workers use only '06',
						// so the two posts read disjoint rows of the same history.
						if(lzzwread.Select("zw<>'06' and rq<="+context.db.DBString(bdrq))>0)
						{
							if(lzzwread.Last())
							{
								dt1 = (DateTime)lzzwread["聘任日期"];
								zwmc = (string)lzzwread["技术等级名称"];
							}
						}
						else if(lzzwread.Select("zw<>'06' and rq>"+context.db.DBString(bdrq))>0)
						{
							if(lzzwread.First())
							{
								dt1 = (DateTime)lzzwread["聘任日期"];
								zwmc = (string)lzzwread["技术等级名称"];
							}

						}
					}
					//普通工人
					if(hgwgw == "4")
					{
						lzzwread = emp.GetExtPorperty("事业技术等级历史记录");
						if(lzzwread.Select("zw='06' and rq<="+context.db.DBString(bdrq))>0)
						{
							if(lzzwread.Last())
							{
								dt1 = (DateTime)lzzwread["聘任日期"];
								zwmc = (string)lzzwread["技术等级名称"];
							}
						}
						else if(lzzwread.Select("zw='06' and rq>"+context.db.DBString(bdrq))>0)
						{
							if(lzzwread.First())
							{
								dt1 = (DateTime)lzzwread["聘任日期"];
								zwmc = (string)lzzwread["技术等级名称"];
							}

						}
					}
				}
				//公务员核定级别
				if(tmptype == 1)
				{
					// The approved level comes from the job record strictly before bdrq, which is
					// the job held before the change.
					lzzwread = emp.GetExtPorperty("职务历史记录");
					if(lzzwread.Select("rq<"+context.db.DBString(bdrq))>0 && lzzwread.Last())
					{
						dt3 = (DateTime)lzzwread["任职时间"];
						hdjbmc = (string)lzzwread["职务名称"];
					}
					// Reason "01" with a classified new side sets the old type to match and reads
					// its date including bdrq.
					if(bdyy == "01" && newGWYType > 0)
					{
						oldGWYType = newGWYType;
						ArrayList fanhuizwflb = FlZwRZRQ(emp,oldGWYType,bdrq,true);
						dt3 = (DateTime)fanhuizwflb[0];
						hdjbmc = (string)fanhuizwflb[1];
					}
					// Past the classification date, a classified old side uses the record strictly
					// before bdrq. Reason "51" from an unclassified side uses the old sequence's
					// history, including records dated on bdrq.
					if(oldGWYType > 0 && gwyfenleidt < this.zxrq)
					{
						ArrayList fanhuizwfl = FlZwRZRQ(emp,oldGWYType,bdrq,false);
						dt3 = (DateTime)fanhuizwfl[0];
						hdjbmc = (string)fanhuizwfl[1];
					}
					else if(oldGWYType == 0 && bdyy == "51" && oldgwlx != ""&&oldgwlx!="0")
					{
						ArrayList fanhuizwflb = FlZwRZRQ(emp,int.Parse(oldgwlx),bdrq,true);
						dt3 = (DateTime)fanhuizwflb[0];
						hdjbmc = (string)fanhuizwflb[1];
					}
					if(bdyy == "51" && oldGWYType > 0 && newGWYType > 0 && oldGWYType != newGWYType)
					{
						ArrayList fanhuizwflc = FlZwRZRQ(emp,int.Parse(oldgwlx),bdrq,false);
						dt3 = (DateTime)fanhuizwflc[0];
						hdjbmc = (string)fanhuizwflc[1];
					}
					// Reason "52" without retention replaces the approved-level date only when the
					// classification date is earlier than the current appointment date dt1.
					if(bdyy == "52" && !IsBaoLiu && newGWYType>0)
					{
						ArrayList fanhuizwfld = FlZwRZRQ(emp,newGWYType,bdrq,false);
						DateTime tmpdt3 = (DateTime)fanhuizwfld[0];
						string tmphdjbmc = (string)fanhuizwfld[1];
						if(tmpdt3 < dt1)
						{
							dt3 = tmpdt3;
							hdjbmc = tmphdjbmc;
						}
					}					
				}
				//事业人员核定级别
				if(tmptype == 2)
				{			
					//事业管理人员
					if(tmpgw == "1")
					{
						// Type-2 approved level follows the before-side post tmpgw, while the
						// current appointment above followed the after-side post hgwgw.
						lzzwread = emp.GetExtPorperty("事业行政职务历史记录");
						if(lzzwread.Select("rq<"+context.db.DBString(bdrq))>0)
						{
							if(lzzwread.Last())
							{
								dt3 = (DateTime)lzzwread["聘任日期"];
								hdjbmc = (string)lzzwread["管理岗位名称"];
							}
						}
						else if(lzzwread.Select("rq>="+context.db.DBString(bdrq))>0)
						{
							if(lzzwread.First())
							{
								dt3 = (DateTime)lzzwread["聘任日期"];
								hdjbmc = (string)lzzwread["管理岗位名称"];
							}
						}
					}
					//事业专业技术
					if(tmpgw == "2")
					{
						lzzwread = emp.GetExtPorperty("事业专业技术职务历史记录");
						if(lzzwread.Select("rq<"+context.db.DBString(bdrq))>0)
						{
							if(lzzwread.Last())
							{
								dt3 = (DateTime)lzzwread["聘任日期"];
								hdjbmc = (string)lzzwread["职务名称"];
							}
						}
						else if(lzzwread.Select("rq>="+context.db.DBString(bdrq))>0)
						{
							if(lzzwread.First())
							{
								dt3 = (DateTime)lzzwread["聘任日期"];
								hdjbmc = (string)lzzwread["职务名称"];
							}

						}
					}
					//工人
					if(tmpgw == "3")
					{
						lzzwread = emp.GetExtPorperty("事业技术等级历史记录");
						if(lzzwread.Select("zw<>'06' and rq<"+context.db.DBString(bdrq))>0)
						{
							if(lzzwread.Last())
							{
								dt3 = (DateTime)lzzwread["聘任日期"];
								hdjbmc = (string)lzzwread["技术等级名称"];
							}
						}
						else if(lzzwread.Select("zw<>'06' and rq>="+context.db.DBString(bdrq))>0)
						{
							if(lzzwread.First())
							{
								dt3 = (DateTime)lzzwread["聘任日期"];
								hdjbmc = (string)lzzwread["技术等级名称"];
							}
						}
					}
					//普通工人
					if(tmpgw == "4")
					{
						lzzwread = emp.GetExtPorperty("事业技术等级历史记录");
						if(lzzwread.Select("zw='06' and rq<"+context.db.DBString(bdrq))>0)
						{
							if(lzzwread.Last())
							{
								dt3 = (DateTime)lzzwread["聘任日期"];
								hdjbmc = (string)lzzwread["技术等级名称"];
							}
						}
						else if(lzzwread.Select("zw='06' and rq>="+context.db.DBString(bdrq))>0)
						{
							if(lzzwread.First())
							{
								dt3 = (DateTime)lzzwread["聘任日期"];
								hdjbmc = (string)lzzwread["技术等级名称"];
							}
						}
					}
				}
				// Empty names fall back to the before and after position cells, which is why
				// indexes 21 and 29 must already be written at this point.
				pair[this.fields.GetKey(9)] = hdjbmc==""?pair[this.fields.GetKey(21)]:hdjbmc;
				pair[this.fields.GetKey(10)] = dt3;
				pair[this.fields.GetKey(11)] = zwmc==""?pair[this.fields.GetKey(29)]:zwmc;
				pair[this.fields.GetKey(12)] = dt1;
				// Classified rows fall back to the titles captured in oldzwdy and newzwdy when a
				// history lookup gave no name.
				if(this.newGWYType > 0)
				{
					if(this.zxrq >= this.gwyfenleidt || bdyy=="51")
					{
						if(hdjbmc == "")
						{
							pair[this.fields.GetKey(9)] = oldzwdy;
						}
						if(zwmc == "")
						{
							pair[this.fields.GetKey(11)] = newzwdy;
						}
					}
				}
				// Only rows through this general branch record the retention text; athlete rows
				// leave index 39 absent.
				pair[this.fields.GetKey(39)] = rzfa;
				#endregion
			}
			// Keeps two rows of one person out of the same month. If the latest saved approval
			// record, or the last SPBList entry when the list exists, falls in zxrq's year and
			// month, zxrq moves to the day after it. A record saved on the 10th with zxrq on the
			// 1st gives the 11th.
			if(this.SPBList == null)
			{
				ExtProperty yjfglishi = emp.GetExtPorperty("06工资审批表数据信息");
				if(yjfglishi.Select("1=1") > 0 && yjfglishi.Last())
				{
					DateTime dtnb = (DateTime)yjfglishi["执行日期"];
					if(this.zxrq.Year == dtnb.Year && this.zxrq.Month == dtnb.Month) 
						this.zxrq = PowerTools.DateAdd("d",1,dtnb);
				}
			}
			else if(this.SPBList.Count > 0)
			{
				DateTime dtnb = (DateTime)((ListDictionary)this.SPBList[SPBList.Count - 1])["执行日期"];
				if(this.zxrq.Year == dtnb.Year && this.zxrq.Month == dtnb.Month) 
					this.zxrq = PowerTools.DateAdd("d",1,dtnb);
			}
			// The possibly shifted date is what gets stored; every pay lookup above used the
			// unshifted zxrq.
			pair[this.fields.GetKey(37)] = zxrq;	// 执行日期
			pair[this.fields.GetKey(38)] = index;
			// Saves the finished pair under the employee, the change date, the final execution
			// date and the reason.
			this.SaveToDb(emp,bdrq,this.zxrq,this.bdyy,pair);
		}
		/// <summary>
		/// Maps education code "16" to "14" and "17" to "15", and returns any other code unchanged.
		/// It is used only before the education-change region lookup.
		/// </summary>
		private String XueLiQingLi(String xl)
		{
			String xchange = xl;
			switch(xl)
			{
				case "16":
					xchange = "14";
					break;
				case "17":
					xchange = "15";
					break;
			}
			return xchange;
		}
		/// <summary>
		/// Returns a two-item list: the appointment date (a default sentinel when nothing matches)
		/// and the title from the last record of the history tied to GWYType. IsNewZW true includes
		/// records on FLZXDate, false keeps strictly earlier ones. Types 3–8 read the grade column
		/// and the others the duty column. An empty title name is looked up from enum 156 by that
		/// code.
		/// </summary>
		private ArrayList FlZwRZRQ(Employee emp,int GWYType,DateTime FLZXDate,Boolean IsNewZW)
		{
			ArrayList arguments = new ArrayList();
			DateTime rzrq = new DateTime(1900,1,1);
			String zw = "";
			String zwj = "";
			String strrq = "rq<=";
			if(!IsNewZW)
				strrq = "rq<";
			ExtProperty gwylist = null;
			if(GWYType == 10)
				gwylist = emp.GetExtPorperty("2019综合管理类职级历史记录");
			else if(GWYType == 11)
				gwylist = emp.GetExtPorperty("2019专业技术类职级历史记录");
			else if(GWYType == 12)
				gwylist = emp.GetExtPorperty("2019行政执法类职级历史记录");
			else if(GWYType == 1)
				gwylist = emp.GetExtPorperty("2017公安执法勤务警员职务历史记录");
			else if(GWYType == 2)
				gwylist = emp.GetExtPorperty("2017公安警务技术职务历史记录");
			else if(GWYType == 3)
				gwylist = emp.GetExtPorperty("2017员额内法官职务历史记录");
			else if(GWYType == 4)
				gwylist = emp.GetExtPorperty("2017员额内检察官职务历史记录");
			else if(GWYType == 5)
				gwylist = emp.GetExtPorperty("2017法官助理职务历史记录");
			else if(GWYType == 6)
				gwylist = emp.GetExtPorperty("2017检察官助理职务历史记录");
			else if(GWYType == 7)
				gwylist = emp.GetExtPorperty("2017法院书记员职务历史记录");
			else if(GWYType == 8)
				gwylist = emp.GetExtPorperty("2017检察院书记员职务历史记录");
			if(gwylist.Select(strrq+context.db.DBString(FLZXDate))>0&&gwylist.Last())
			{
				rzrq = (DateTime)gwylist["任职时间"];
				if(GWYType == 10||GWYType == 11||GWYType == 12||GWYType == 1||GWYType == 2)
				{
					zw = (string)gwylist["职务名称"];
					zwj = (string)gwylist["职务"];
				}
				else if(GWYType>=3&&GWYType<=8)
				{
					zw = (string)gwylist["职务名称"];
					zwj = (string)gwylist["职务等级"];
				}
				if(zw == "")
					zw = GetEnumName(156,zwj);
				
			}
			arguments.Add(rzrq);
			arguments.Add(zw);
			return arguments;
		}		
		/// <summary>
		/// Returns the level pay at step "2" minus step "1" for level JB, read at a standard date
		/// banded exactly like bzrq in BuildOneData. Steps priced 900 and 960 give 60. It reads the
		/// zxrq field before BuildOneData shifts it.
		/// </summary>
		public decimal ComputeDangCha(int JB)
		{
			DateTime tmp = TimeController.CurrentDate(context);
			#region 按执行日期确定所用标准的日期
			if(zxrq < new DateTime(2014,10,1))
			{
				tmp = new DateTime(2006,7,1);
			}
			else if(zxrq < new DateTime(2016,7,1))
			{
				tmp = new DateTime(2014,10,1);
			}
			else if(zxrq < new DateTime(2018,7,1))
			{
				tmp = new DateTime(2016,7,1);
			}
			else
			{
				tmp = TimeController.CurrentDate(context);
			}
			#endregion
			decimal f1 = (decimal)helper.GetValue
				(115,tmp,
				new String[]{JB.ToString(),"1"},"级别工资",context);
				decimal f2 = (decimal)helper.GetValue
					(115,tmp,
				    new String[]{JB.ToString(),"2"},"级别工资",context);
			return f2 - f1;
		}
    }
}
