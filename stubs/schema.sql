-- Stand-in for the salary system's database (SQL Server in the host): the tables, columns and rows the plug-in reads.
-- Dates are text yyyy-MM-dd. History tables: bgn_date..end_date is when a row holds, implement_date..disable_date its version.
create table settings (name text primary key, value text);

create table departmentfix (dept_id integer, dfc00 text, dept_name text, dept_super integer,
  bgn_date text, implement_date text, end_date text default '9999-12-31', disable_date text default '9999-12-31');
create table [Section] (sec_id integer, sec_name text, dept_id integer, sec_super integer,
  bgn_date text, implement_date text, end_date text default '9999-12-31', disable_date text default '9999-12-31');
create table employeefix (emp_id integer, dept_id integer, sec_id integer, etype_id integer, emp_name text,
  efc00 text, efc02 text, efc05 text, efc11 text,
  bgn_date text, implement_date text, end_date text default '9999-12-31', disable_date text default '9999-12-31');
create table employeeunfix (emp_id integer, euc11 text,
  bgn_date text, implement_date text, end_date text default '9999-12-31', disable_date text default '9999-12-31');

-- parameters: one row a value; keys joined by '|'; value keeps its type (1 int, 1.0 decimal, 'x' text).
create table parameter_value (param_id integer, bgn_date text, end_date text default '9999-12-31', keys text, col text, value);
