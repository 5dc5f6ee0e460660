/*
 * Builds one retirement approval report row for one employee. The constructor maps each report
 * label to a column code. BuildOneData then reads the employee and the department, fills a
 * dictionary keyed by label, and passes it to the base class's SaveToDb. Employees whose type is
 * neither 1 nor 2 produce nothing. Wage and ratio figures come from a manager object that the
 * caller must supply through the matching SetManager overload before BuildOneData: type 1 reads
 * only manager1to3 and type 2 only manager2to4.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Specialized;
using Salary.Common.Context;
using Salary.DataAccess;
using Salary.Common.Enum;
using Salary.Purview;
using Salary.Common.Time;
using Salary.BizRule;
using Fetch.DatabaseAccess;
using Fetch.Common;

namespace Special.Lanlefen.ReportDataProvider
{
    /// <summary>
    /// 离退休审批表
    /// </summary>
    public class Lituixiu : SpbDataBuilder
    {
        /// <summary>
        /// Set only by SetManager; it stays null unless the caller supplies it, and the type-1
        /// branch calls it without a check.
        /// </summary>
        NewEtype1To3 manager1to3;
        NewEtype2To4 manager2to4;

        /// <summary>
        /// Only stores the arguments and builds the label table; no data is read until BuildOneData
        /// runs.
        /// </summary>
        public Lituixiu(Context context, int emp_id, System.DateTime bdrq, System.DateTime zxrq, string bdyy) {
            //姓名身份证信息
            //出生日期 岗位 参加工作日期 工龄 学历 性别 离退休类别 批准离退休时间 职务
            //离退休比例 省生活补贴比例 特殊贡献比列 警衔教护龄比例 离退休费 省生活补贴 特殊贡献 警衔教护龄费
            //工作经历 其他 职务工资 级别工资 护理费 地区工资补贴
            base.bblx = "离退休审批表";

            // These members are not declared here, so they come from the base class; BuildOneData
            // and SaveToDb read them later.
            this.context = context;
            this.emp_id = emp_id;
            this.bdrq = bdrq;
            this.zxrq = zxrq;
            this.bdyy = bdyy;
            this.fields = new NameValueCollection();

            // BuildOneData addresses labels by position through fields.GetKey(i), so the order of
            // these Add calls matters. Inserting or moving a line shifts every later index; for
            // example, index 16 must stay 工作经历 and index 29 must stay 基本离退休费.
            fields.Add("单位名称", "c00");
            fields.Add("姓名", "c01");
            fields.Add("身份证号码", "c02");
            fields.Add("性别", "c03");
            fields.Add("出生日期", "d00");
            fields.Add("岗位", "c04");
            fields.Add("参加工作时间", "d01");
            fields.Add("工龄", "n00");
            fields.Add("学历", "c05");
            fields.Add("离退休类别", "c06");
            fields.Add("职务", "c07");
            fields.Add("批准离退休时间", "d02");

            fields.Add("职务工资", "a00");
            fields.Add("级别工资", "a01");
            fields.Add("警衔津贴", "a02");
            fields.Add("教护龄津贴", "a03");
            fields.Add("工作经历", "c08");

            fields.Add("离退休比例", "n01");
            fields.Add("离退休费", "a04");
            fields.Add("省生活补贴比例", "n02");
            fields.Add("省生活补贴", "a05");
            fields.Add("特殊贡献比例", "n03");
            fields.Add("特殊贡献金额", "a06");
            fields.Add("地区工资补贴", "a07");
            fields.Add("警衔教护龄比例", "n04");
            fields.Add("警衔教护龄津贴", "a08");
            fields.Add("生活补贴", "a09");
            fields.Add("计发比例", "n05");
            fields.Add("其它", "a10");
            fields.Add("基本离退休费", "a11");
        }

        /// <summary>
        /// Each overload sets only its own field, so a caller sets the one that matches the
        /// employee's type.
        /// </summary>
        public void SetManager(NewEtype1To3 manager) {
            this.manager1to3 = manager;
        }

        public void SetManager(NewEtype2To4 manager) {
            this.manager2to4 = manager;
        }

        /// <summary>
        /// Fills values under the label names taken from fields, not under the column codes, and
        /// then saves them.
        /// </summary>
        internal override void BuildOneData() {

            Employee emp = new Employee(emp_id);
            emp.SetEnv(context, new TimeScope(context));
            emp._Caller = this;

            int etype_id = emp.Etype.ID;
            // Any other type returns before SaveToDb, so no row is written for it.
            if (etype_id != 1 && etype_id != 2) {
                return;
            }

            int dep_id = (int)emp["单位ID"];
            Department dep = new Department(dep_id);
            dep.SetEnv(context, new TimeScope(context));

            ListDictionary values = new ListDictionary();

            // 单位名称
            values[fields.GetKey(0)] = dep["单位名称"];
            // 姓名
            values[fields.GetKey(1)] = emp["姓名"];
            // 身份证号码
            values[fields.GetKey(2)] = emp["身份证号码"];
            // 性别
            values[fields.GetKey(3)] = EnumDataAccess.GetEnumByID(10,context).GetByKey(emp["性别"].ToString());
            // 出生日期
            values[fields.GetKey(4)] = emp["出生日期"];
            // 岗位
            int etype = emp.Etype.ID;
            // The position enumeration is looked up per employee type: setting the proxy key to
            // the type ID before GetByKey makes the stored code resolve within that type's list.
            string key = emp["岗位"].ToString();
            ProxyEnum enm = EnumDataAccess.GetEnumByID(83,context) as ProxyEnum;
            enm.SetProxyKey(etype.ToString(),context);
            string val = enm.GetByKey(key);
            values[fields.GetKey(5)] = val;
            // 参加工作时间
            values[fields.GetKey(6)] = emp["参加工作时间"];
            // 学历
            ExtProperty xueli = emp.GetExtPorperty("学历历史记录");
            // Only education records dated before bdrq count, and Last moves to the final one
            // among them. With none, the label gets an empty string; if Last returns false, the
            // label is left out of values.
            if (xueli.Select("rq<" + context.db.DBString(bdrq)) > 0) {
                if (xueli.Last()) {
                    values[fields.GetKey(8)] = EnumDataAccess.GetEnumByID(5,context).GetByKey((string)xueli["学历"]);
                }
            }
            else {
                values[fields.GetKey(8)] = "";
            }

            // 职务
            string strZhiWu = "";
            // Merges dated entries from several history records. SortedList keeps them in
            // ascending date order, which is the order in which they are printed.
            SortedList zhiwu_list = new SortedList();
            // 行政 + 工人
            if (etype_id == 1) {
                ExtProperty zhiwu = emp.GetExtPorperty("职务历史记录");
                if (zhiwu.Select("rq<" + context.db.DBString(bdrq)) > 0) {
                    while (zhiwu.Next()) {
                        zhiwu_list.Add(zhiwu["任职时间"],zhiwu["职务名称"]);
                    }
                }

                zhiwu = emp.GetExtPorperty("行政技术工人技术等级历史记录");
                if (zhiwu.Select("rq<" + context.db.DBString(bdrq)) > 0) {
                    while (zhiwu.Next()) {
                        // SortedList.Add throws on a duplicate key, so a grade dated the same day
                        // as a post is stored one day later. For example, if both fall on day D,
                        // the grade goes under D+1 and prints after the post.
                        if (zhiwu_list.ContainsKey(zhiwu["任职时间"])) {
                            zhiwu_list.Add(Convert.ToDateTime(zhiwu["任职时间"]).AddDays(1), EnumDataAccess.GetEnumByID(19,context).GetByKey((string)zhiwu["技术等级"]));
                        }
                        else {
                            zhiwu_list.Add(zhiwu["任职时间"],EnumDataAccess.GetEnumByID(19,context).GetByKey((string)zhiwu["技术等级"]));
                        }
                    }
                }
            }
            
            // 事业
            if (etype_id == 2) {
                ExtProperty zhiwu = emp.GetExtPorperty("事业行政职务历史记录");
                if (zhiwu.Select("rq<" + context.db.DBString(bdrq)) > 0) {
                    while (zhiwu.Next()) {
                        zhiwu_list.Add(zhiwu["聘任日期"],zhiwu["管理岗位名称"]);
                    }
                }

                zhiwu = emp.GetExtPorperty("事业专业技术职务历史记录");
                if (zhiwu.Select("rq<" + context.db.DBString(bdrq)) > 0) {
                    while (zhiwu.Next()) {
                        // A professional title that clashes with a management post's date is moved
                        // one day later, for the same reason as above.
                        if (zhiwu_list.ContainsKey(zhiwu["聘任日期"])) {
                            zhiwu_list.Add(Convert.ToDateTime(zhiwu["聘任日期"]).AddDays(1), zhiwu["职务名称"]);
                        }
                        else {
                            zhiwu_list.Add(zhiwu["聘任日期"],zhiwu["职务名称"]);
                        }
                    }
                }

                zhiwu = emp.GetExtPorperty("事业技术等级历史记录");
                if (zhiwu.Select("rq<" + context.db.DBString(bdrq)) > 0) {
                    while (zhiwu.Next()) {
                        // A technical grade that clashes moves two days later, which keeps it
                        // after a title already moved to D+1; a post, title and grade all on day D
                        // print as D, D+1 and D+2.
                        if (zhiwu_list.ContainsKey(zhiwu["聘任日期"])) {
                            zhiwu_list.Add(Convert.ToDateTime(zhiwu["聘任日期"]).AddDays(2), zhiwu["技术等级名称"]);
                        }
                        else {
                            zhiwu_list.Add(zhiwu["聘任日期"],zhiwu["技术等级名称"]);
                        }
                    }
                }

            }

            // Each entry becomes the date, two spaces, the name and a CRLF. The key cast needs
            // every key to be a DateTime. With no entries, the field is an empty string.
            for (int i = 0; i < zhiwu_list.Count; ++i) {
                strZhiWu = strZhiWu + ((DateTime)zhiwu_list.GetKey(i)).ToShortDateString() + "  " + (string)zhiwu_list.GetByIndex(i) + "\r\n";
            }
            values[fields.GetKey(16)] = strZhiWu;

            if (etype_id == 1) {
                // These casts unbox, so GetItem must return a boxed decimal here, and a boxed int
                // for the ratios below, or an InvalidCastException is thrown.
                decimal duty_wage = (decimal)manager1to3.GetItem("职务工资");
                decimal level_add_wage = (decimal)manager1to3.GetItem("级别工资") + (decimal)manager1to3.GetItem("增加一档级别工资");
                decimal level_supp_wage = (decimal)manager1to3.GetItem("级别工资附加额");
                decimal police_rank_wage = (decimal)manager1to3.GetItem("警衔津贴");
                decimal retained_wage = new decimal(0);

                decimal teach_nurse_wage = new decimal(0);

                // 连续工龄
                values[fields.GetKey(7)] = manager1to3.GetItem("连续工龄");
                // 离退休类别
                values[fields.GetKey(9)] = manager1to3.RetireType;
                // 离退休时职级
                values[fields.GetKey(10)] = manager1to3.GetItem("离退休时职级");
                // 批准离退休时间
                values[fields.GetKey(11)] = manager1to3.GetItem("批准离退时间");
                // 职务工资
                values[fields.GetKey(12)] = duty_wage;
                // 级别工资
                values[fields.GetKey(13)] = level_add_wage + level_supp_wage;
                // 警衔津贴
                values[fields.GetKey(14)] = police_rank_wage + retained_wage;
                //教护龄津贴
                values[fields.GetKey(15)] = teach_nurse_wage;

                // 计发比例
                int left_ratio = (int)manager1to3.GetItem("计发比例");
                // 特殊岗位加发比例
                int special_ratio = (int)manager1to3.GetItem("特殊岗位加发比例");
                // Base ratio plus the special-post ratio, shown as 计发比例.
                int left_sum_ratio = (int)manager1to3.GetItem("计发比例") + (int)manager1to3.GetItem("特殊岗位加发比例");
                // 省生活补贴比例
                int life_ratio = (int)manager1to3.GetItem("省退休补助费比例");
                // For this type, the police/teaching ratio is the combined payable ratio plus the
                // provincial subsidy ratio; for example, 80 + 5 + 10 = 95.
                int life_sum_ratio = left_sum_ratio + life_ratio;

                values[fields.GetKey(17)] = left_ratio;
                // The pension base is the duty wage plus the level wage with its extra step, plus
                // the retained wage, which is zero here. The level supplement is shown under 级别工资
                // but is left out of this base. Example: ratio 80, duty 500, level 300 gives 80 ×
                // 800 / 100 = 640.
                values[fields.GetKey(18)] = left_ratio * (duty_wage + level_add_wage + retained_wage) / 100;
                values[fields.GetKey(19)] = life_ratio;
                values[fields.GetKey(20)] = manager1to3.GetItem("省退休补助费");
                values[fields.GetKey(21)] = special_ratio;
                values[fields.GetKey(22)] = special_ratio * (duty_wage + level_add_wage + retained_wage) / 100;
                // The regional allowance is copied from the employee only when zxrq is before the
                // cutoff parsed here; otherwise it is zero.
                values[fields.GetKey(23)] = zxrq < DateTime.Parse("2018-01-01") ? emp["地区差"] : Decimal.Parse("0");
                values[fields.GetKey(24)] = life_sum_ratio;
                // Example: ratio 95 and a police allowance of 200 give 95 × 200 / 100 = 190.
                values[fields.GetKey(25)] = (life_sum_ratio) * (police_rank_wage + teach_nurse_wage) / 100;
                // The living subsidy is the sum of three manager items.
                values[fields.GetKey(26)] = (decimal)manager1to3.GetItem("工改保留部分") + (decimal)manager1to3.GetItem("交通费") + (decimal)manager1to3.GetItem("护理费");
                values[fields.GetKey(27)] = left_sum_ratio;
                values[fields.GetKey(28)] = manager1to3.GetItem("其它费");
                values[fields.GetKey(29)] = manager1to3.GetItem("基本离退休费");
            }
            if (etype_id == 2) {
                decimal duty_wage = (decimal)manager2to4.GetItem("岗位工资");
                decimal level_add_wage = (decimal)manager2to4.GetItem("薪级工资") + (decimal)manager2to4.GetItem("增加一级薪级工资");
                // This type has no level supplement; it is fixed at zero so the formulas shared
                // with type 1 still apply.
                decimal level_supp_wage = new decimal(0);
                // The retained wage is shown in the 警衔津贴 slot and is also part of the pension base
                // below.
                decimal retained_wage = (decimal)manager2to4.GetItem("活工资保留额");
                decimal teach_nurse_wage = (decimal)manager2to4.GetItem("教护龄津贴");

                // 连续工龄
                values[fields.GetKey(7)] = manager2to4.GetItem("连续工龄");
                // 离退休类别
                values[fields.GetKey(9)] = manager2to4.RetireType;
                // 离退休时职级
                values[fields.GetKey(10)] = manager2to4.GetItem("离退休时职级");
                // 批准离退休时间
                values[fields.GetKey(11)] = manager2to4.GetItem("批准离退时间");
                // 职务工资
                values[fields.GetKey(12)] = duty_wage;
                // 级别工资
                values[fields.GetKey(13)] = level_add_wage;
                // 警衔津贴
                values[fields.GetKey(14)] = level_supp_wage + retained_wage;
                //教护龄津贴
                values[fields.GetKey(15)] = teach_nurse_wage;

                // 计发比例
                int left_ratio = (int)manager2to4.GetItem("计发比例");
                // 特殊岗位加发比例
                int special_ratio = (int)manager2to4.GetItem("特殊贡献加发比例");
                int left_sum_ratio = (int)manager2to4.GetItem("计发比例") + (int)manager2to4.GetItem("特殊贡献加发比例");
                // 省生活补贴比例
                int life_ratio = (int)manager2to4.GetItem("省退休补助费比例");
                // Fixed at 100, so the teaching/nursing allowance is paid in full below; for
                // example, 100 × (0 + 150) / 100 = 150.
                int life_sum_ratio = 100;

                values[fields.GetKey(17)] = left_ratio;
                values[fields.GetKey(18)] = left_ratio * (duty_wage + level_add_wage + retained_wage) / 100;
                values[fields.GetKey(19)] = life_ratio;
                values[fields.GetKey(20)] = manager2to4.GetItem("省退休补助费");
                values[fields.GetKey(21)] = special_ratio;
                values[fields.GetKey(22)] = special_ratio * (duty_wage + level_add_wage + retained_wage) / 100;
                // Same cutoff on zxrq as for type 1.
                values[fields.GetKey(23)] = zxrq < DateTime.Parse("2018-01-01") ? emp["地区差"] : Decimal.Parse("0");
                values[fields.GetKey(24)] = life_sum_ratio;
                values[fields.GetKey(25)] = (life_sum_ratio) * (level_supp_wage + teach_nurse_wage) / 100;
                values[fields.GetKey(26)] = (decimal)manager2to4.GetItem("工改保留部分") + (decimal)manager2to4.GetItem("交通费") + (decimal)manager2to4.GetItem("护理费");
                values[fields.GetKey(27)] = left_sum_ratio;
                // Reads 其他保留工资 here, where type 1 reads 其它费.
                values[fields.GetKey(28)] = manager2to4.GetItem("其他保留工资");
                values[fields.GetKey(29)] = manager2to4.GetItem("基本离退休费");
            }
            // Both types reach this call; the filled values are passed with bdrq, zxrq and bdyy to
            // the base class, which saves them.
            base.SaveToDb(emp, bdrq, zxrq, bdyy, values);
        }
    }
}
