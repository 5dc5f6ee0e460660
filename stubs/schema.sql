-- Stand-in for the salary system's database (SQL Server in the host): the tables, columns and rows the plug-in reads.
-- Dates are text yyyy-MM-dd. History tables: bgn_date..end_date is when a row holds, implement_date..disable_date its version.
-- Extended properties are tables Ext_<name>, one row per record of an employee, in sort_index order.
-- field_dict maps each Chinese field name to its table, column and type; sort marks an Ext table's order field.
create table settings (name text primary key, value text);

create table departmentfix (dept_id integer, dfc00 text, dept_name text, dept_super integer,
  bgn_date datetime, implement_date datetime, end_date datetime default '9999-12-31', disable_date datetime default '9999-12-31');
create table [Section] (sec_id integer, sec_name text, dept_id integer, sec_super integer,
  bgn_date datetime, implement_date datetime, end_date datetime default '9999-12-31', disable_date datetime default '9999-12-31');
create table employeefix (emp_id integer, dept_id integer, sec_id integer, efc00 text, efc12 text, efc03 text, efc02 text, efc05 text, efc11 text, efd01 datetime, efd03 datetime, efd05 datetime, efn03 integer, efn04 integer, efn05 integer, efn06 integer, efa00 numeric, emp_name text, etype_id integer,
  efa01 numeric, efc04 text, efc07 text, efc08 text, efc09 text, efc15 text, efd00 datetime, efd02 datetime, efn00 integer, efn01 integer, efn02 integer,
  bgn_date datetime, implement_date datetime, end_date datetime default '9999-12-31', disable_date datetime default '9999-12-31');
create table employeeunfix (emp_id integer, euc11 text, euc00 text, euc01 text, euc02 text, euc03 text, euc04 text, euc05 integer, euc06 text, euc07 text, euc08 text, euc09 text, eun00 integer, eun02 integer, eun03 integer, eun04 integer, eun05 integer, eun06 integer, eun07 integer, eun08 integer, eun09 integer, eud00 datetime, eud01 datetime, eud02 datetime, eud03 datetime, eud04 datetime, eua30 numeric, eua31 numeric, eua32 numeric, eua33 numeric,
  eua00 numeric, eua01 numeric, eua02 numeric, eua03 numeric, eua04 numeric, eua05 numeric, eua06 numeric, eua07 numeric, eua08 numeric, eua09 numeric, eua10 numeric, eua11 numeric, eua12 numeric, eua13 numeric, eua14 numeric, eua15 numeric, eua17 numeric, eua18 numeric, eua19 numeric, eua20 numeric, eua21 numeric, eua22 numeric, eua23 numeric, eua26 numeric, eua27 numeric,
  bgn_date datetime, implement_date datetime, end_date datetime default '9999-12-31', disable_date datetime default '9999-12-31');
create table departmentunfix (dept_id integer, duc00 text, duc01 text, dud00 datetime,
  bgn_date datetime, implement_date datetime, end_date datetime default '9999-12-31', disable_date datetime default '9999-12-31');
create table [Ext_学历历史记录] (emp_id integer, sort_index integer, rq datetime, xl text, bjrgl integer,
  implement_date datetime default '1900-01-01', disable_date datetime default '9999-12-31');
create table [Ext_职务历史记录] (emp_id integer, sort_index integer, rq datetime, zwdy text, zwmc text, bdyy text, sfld integer, bz text,
  implement_date datetime default '1900-01-01', disable_date datetime default '9999-12-31');
create table [Ext_考核结果历史记录] (emp_id integer, sort_index integer, khnd integer, kaohe text, bz text,
  implement_date datetime default '1900-01-01', disable_date datetime default '9999-12-31');
create table [Ext_奖励历史记录] (emp_id integer, sort_index integer, rq datetime, jldm text,
  implement_date datetime default '1900-01-01', disable_date datetime default '9999-12-31');
create table [Ext_特殊工资变动历史记录] (emp_id integer, sort_index integer, rq datetime, bddc integer,
  implement_date datetime default '1900-01-01', disable_date datetime default '9999-12-31');
create table [Ext_一年优晋升历史记录] (emp_id integer, sort_index integer, nf integer,
  implement_date datetime default '1900-01-01', disable_date datetime default '9999-12-31');
create table [Ext_降级处分历史记录] (emp_id integer, sort_index integer, rq datetime, jdjbs integer,
  implement_date datetime default '1900-01-01', disable_date datetime default '9999-12-31');
create table [Ext_浮动工资历史记录] (emp_id integer, sort_index integer, rq datetime, fdqs datetime, fddc integer, fdzgd integer,
  implement_date datetime default '1900-01-01', disable_date datetime default '9999-12-31');
create table [Ext_行政技术工人技术等级历史记录] (emp_id integer, sort_index integer, rq datetime, jsdj text, bdyy text,
  implement_date datetime default '1900-01-01', disable_date datetime default '9999-12-31');
create table [Ext_军队转业人员职务历史记录] (emp_id integer, sort_index integer, rq datetime, jgdj text, zyjsdj text, wzgbdj text, zydc integer, zwbdyy text,
  implement_date datetime default '1900-01-01', disable_date datetime default '9999-12-31');
create table [Ext_工资历史记录] (emp_id integer, sort_index integer, dc integer, jb integer, djc integer, gz integer, zwdy text, bdsj datetime, zxsj datetime, bdyy text, xxyy text, fddc integer, zwgz numeric, jbgz numeric,
  implement_date datetime default '1900-01-01', disable_date datetime default '9999-12-31');
create table [Ext_差异工资历史记录] (emp_id integer, sort_index integer, dc integer, jb integer, djc integer, gz integer, zwdy text, bdsj datetime, zxsj datetime, bdyy text, xxyy text, fddc integer, zwgz numeric, jbgz numeric, ydc integer, yjb integer, ydjc integer, yzwdy text, yfddc integer, cyyy text,
  implement_date datetime default '1900-01-01', disable_date datetime default '9999-12-31');
create table [Ext_A109] (emp_id integer, sort_index integer, A10908 datetime, A10909 text, A10903 text, A10904 integer, A10905 integer, A10906 integer, A10907 datetime, A10910 text,
  implement_date datetime default '1900-01-01', disable_date datetime default '9999-12-31');
create table field_dict (name text, table_name text, column_name text, type text, sort integer default 0);
insert into field_dict (name, table_name, column_name, type, sort) values
 ('姓名','employeefix','emp_name','string',0),
 ('人员类型ID','employeefix','etype_id','int',0),
 ('身份','employeefix','efc00','string',0),
 ('岗位','employeefix','efc03','string',0),
 ('人员编号','employeefix','efc02','string',0),
 ('身份证号码','employeefix','efc05','string',0),
 ('排序编号','employeefix','efc11','string',0),
 ('参加工作时间','employeefix','efd01','date',0),
 ('转正时间','employeefix','efd03','date',0),
 ('进入单位时间','employeefix','efd05','date',0),
 ('参加工作前工龄','employeefix','efn03','int',0),
 ('试用期限','employeefix','efn04','int',0),
 ('硕博高定一级职务','employeefix','efn05','int',0),
 ('中断工作年限','employeefix','efn06','int',0),
 ('93工改前工资额','employeefix','efa00','decimal',0),
 ('进入单位原因','employeefix','efc12','string',0),
 ('离退休类别','employeefix','efc07','string',0),
 ('批准离退时间','employeefix','efd02','date',0),
 ('职务工资待遇','employeeunfix','euc00','string',0),
 ('职务名称','employeeunfix','euc01','string',0),
 ('学历','employeeunfix','euc02','string',0),
 ('工资变动原因','employeeunfix','euc03','string',0),
 ('正常晋升详细原因','employeeunfix','euc04','string',0),
 ('级别','employeeunfix','euc05','int',0),
 ('预定任务内容','employeeunfix','euc06','string',0),
 ('转业对应地方职务','employeeunfix','euc07','string',0),
 ('职务工资执行职务','employeeunfix','euc08','string',0),
 ('工改后参加工作时最高学历','employeeunfix','euc09','string',0),
 ('职务工资档次','employeeunfix','eun00','int',0),
 ('级别工资称职有效起始年份','employeeunfix','eun02','int',0),
 ('倒级差','employeeunfix','eun03','int',0),
 ('大专以上不计入工龄的年限','employeeunfix','eun04','int',0),
 ('高出地方档次','employeeunfix','eun05','int',0),
 ('是否领导职务','employeeunfix','eun06','int',0),
 ('新级别','employeeunfix','eun07','int',0),
 ('新档次','employeeunfix','eun08','int',0),
 ('工龄','employeeunfix','eun09','int',0),
 ('工资变动时间','employeeunfix','eud00','date',0),
 ('工资标准执行时间','employeeunfix','eud01','date',0),
 ('学历取得时间','employeeunfix','eud02','date',0),
 ('任职时间','employeeunfix','eud03','date',0),
 ('预定任务日期','employeeunfix','eud04','date',0),
 ('地区差','employeeunfix','eua30','decimal',0),
 ('核算地区差','employeeunfix','eua31','decimal',0),
 ('新职务工资','employeeunfix','eua32','decimal',0),
 ('新级别工资','employeeunfix','eua33','decimal',0),
 ('地区工资类别','departmentunfix','duc00','string',0),
 ('所在地类型','departmentunfix','duc01','string',0),
 ('工改职务确定时间','departmentunfix','dud00','date',0),
 ('日期','Ext_学历历史记录','rq','date',1),
 ('学历','Ext_学历历史记录','xl','string',0),
 ('不计入工龄的年限','Ext_学历历史记录','bjrgl','int',0),
 ('日期','Ext_职务历史记录','rq','date',1),
 ('职务待遇','Ext_职务历史记录','zwdy','string',0),
 ('职务名称','Ext_职务历史记录','zwmc','string',0),
 ('变动原因','Ext_职务历史记录','bdyy','string',0),
 ('是否领导职务','Ext_职务历史记录','sfld','int',0),
 ('备注','Ext_职务历史记录','bz','string',0),
 ('考核年度','Ext_考核结果历史记录','khnd','int',1),
 ('考核结果代码','Ext_考核结果历史记录','kaohe','string',0),
 ('考核结果','Ext_考核结果历史记录','kaohe','string',0),
 ('备注','Ext_考核结果历史记录','bz','string',0),
 ('日期','Ext_奖励历史记录','rq','date',1),
 ('奖励代码','Ext_奖励历史记录','jldm','string',0),
 ('日期','Ext_特殊工资变动历史记录','rq','date',1),
 ('职务工资变动档次','Ext_特殊工资变动历史记录','bddc','int',0),
 ('年份','Ext_一年优晋升历史记录','nf','int',1),
 ('日期','Ext_降级处分历史记录','rq','date',1),
 ('降低级别数','Ext_降级处分历史记录','jdjbs','int',0),
 ('日期','Ext_浮动工资历史记录','rq','date',1),
 ('浮动工资起始时间','Ext_浮动工资历史记录','fdqs','date',0),
 ('浮动工资档次','Ext_浮动工资历史记录','fddc','int',0),
 ('浮动转固定年限','Ext_浮动工资历史记录','fdzgd','int',0),
 ('日期','Ext_行政技术工人技术等级历史记录','rq','date',1),
 ('技术等级','Ext_行政技术工人技术等级历史记录','jsdj','string',0),
 ('变动原因','Ext_行政技术工人技术等级历史记录','bdyy','string',0),
 ('任职时间','Ext_军队转业人员职务历史记录','rq','date',1),
 ('军官等级','Ext_军队转业人员职务历史记录','jgdj','string',0),
 ('专业技术等级','Ext_军队转业人员职务历史记录','zyjsdj','string',0),
 ('文职干部等级','Ext_军队转业人员职务历史记录','wzgbdj','string',0),
 ('转业职务工资档次','Ext_军队转业人员职务历史记录','zydc','int',0),
 ('职务变动原因','Ext_军队转业人员职务历史记录','zwbdyy','string',0),
 ('职务工资档次','Ext_工资历史记录','dc','int',0),
 ('级别','Ext_工资历史记录','jb','int',0),
 ('倒级差','Ext_工资历史记录','djc','int',0),
 ('杠子有效与否','Ext_工资历史记录','gz','int',0),
 ('职务工资待遇','Ext_工资历史记录','zwdy','string',0),
 ('工资变动时间','Ext_工资历史记录','bdsj','date',0),
 ('工资标准执行时间','Ext_工资历史记录','zxsj','date',0),
 ('工资变动原因','Ext_工资历史记录','bdyy','string',0),
 ('正常晋升详细原因','Ext_工资历史记录','xxyy','string',0),
 ('浮动档次','Ext_工资历史记录','fddc','int',0),
 ('职务工资','Ext_工资历史记录','zwgz','decimal',0),
 ('级别工资','Ext_工资历史记录','jbgz','decimal',0),
 ('职务工资档次','Ext_差异工资历史记录','dc','int',0),
 ('级别','Ext_差异工资历史记录','jb','int',0),
 ('倒级差','Ext_差异工资历史记录','djc','int',0),
 ('杠子有效与否','Ext_差异工资历史记录','gz','int',0),
 ('职务工资待遇','Ext_差异工资历史记录','zwdy','string',0),
 ('工资变动时间','Ext_差异工资历史记录','bdsj','date',0),
 ('工资标准执行时间','Ext_差异工资历史记录','zxsj','date',0),
 ('工资变动原因','Ext_差异工资历史记录','bdyy','string',0),
 ('正常晋升详细原因','Ext_差异工资历史记录','xxyy','string',0),
 ('浮动档次','Ext_差异工资历史记录','fddc','int',0),
 ('职务工资','Ext_差异工资历史记录','zwgz','decimal',0),
 ('级别工资','Ext_差异工资历史记录','jbgz','decimal',0),
 ('原职务工资档次','Ext_差异工资历史记录','ydc','int',0),
 ('原级别','Ext_差异工资历史记录','yjb','int',0),
 ('原倒级差','Ext_差异工资历史记录','ydjc','int',0),
 ('原职务工资待遇','Ext_差异工资历史记录','yzwdy','string',0),
 ('原浮动档次','Ext_差异工资历史记录','yfddc','int',0),
 ('差异原因','Ext_差异工资历史记录','cyyy','string',0),
 ('工资变动时间','Ext_A109','A10908','date',1),
 ('变动原因','Ext_A109','A10909','string',0),
 ('职务工资待遇','Ext_A109','A10903','string',0),
 ('职务工资档次','Ext_A109','A10904','int',0),
 ('工资级别','Ext_A109','A10905','int',0),
 ('倒级差数','Ext_A109','A10906','int',0),
 ('工资执行时间','Ext_A109','A10907','date',0),
 ('工资变动详细原因','Ext_A109','A10910','string',0);

-- enums (code tables): key and name; a proxy enum's items also carry the proxy key that selects them.
create table enum_item (enum_id integer, proxy_key text default '', key text, name text);

-- parameters: one row a value; keys joined by '|'; value keeps its type (1 int, 1.0 decimal, 'x' text).
create table parameter_value (param_id integer, bgn_date datetime, end_date datetime default '9999-12-31', keys text, col text, value);

-- The system's copies of the old T tables (ttables.sql, created first) carry the matched employee.
alter table T101 add column emp_id integer;
alter table TCGZ1 add column emp_id integer;
alter table T103 add column emp_id integer;
alter table TCLTGZ1 add column emp_id integer;
