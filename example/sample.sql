-- Sample data of the example host: a county's departments, sections and employees.
insert into settings values ('CurrentDate', '2007-03-01');

insert into departmentfix (dept_id, dfc00, dept_name, dept_super, bgn_date, implement_date) values
 (1, '001', '县财政局', 0, '1990-01-01', '1990-01-01'),
 (2, '002', '县第一中学', 0, '1990-01-01', '1990-01-01'),
 (3, '003', '县体育运动学校', 0, '1990-01-01', '1990-01-01');
insert into [Section] (sec_id, sec_name, dept_id, sec_super, bgn_date, implement_date) values
 (1, '办公室', 1, 0, '1990-01-01', '1990-01-01'),
 (2, '教务处', 2, 0, '1990-01-01', '1990-01-01'),
 (3, '训练科', 3, 0, '1990-01-01', '1990-01-01');

-- 101-103 行政 (人员类型 1, 身份 1) in 办公室; 201 事业 (人员类型 2) in 教务处.
insert into employeefix (emp_id, dept_id, sec_id, etype_id, emp_name, efc00, efc02, efc05, efc11, bgn_date, implement_date) values
 (101, 1, 1, 1, '张伟', '1', '0001', '350821196505120011', '01100001', '1985-07-01', '1985-07-01'),
 (102, 1, 1, 1, '李娜', '1', '0002', '350821197203150022', '01100002', '1994-08-01', '1994-08-01'),
 (103, 1, 1, 1, '王强', '1', '0003', '350821198209090033', '01100003', '2006-08-01', '2006-08-01'),
 (201, 2, 2, 2, '陈静', '1', '0004', '350821197011110044', '02100001', '1992-09-01', '1992-09-01');
insert into employeeunfix (emp_id, euc11, bgn_date, implement_date) values
 (101, '01100001', '1985-07-01', '1985-07-01'),
 (102, '01100002', '1994-08-01', '1994-08-01'),
 (103, '01100003', '2006-08-01', '2006-08-01'),
 (201, '02100001', '1992-09-01', '1992-09-01');

-- 4 地区类别工资系数 (距离补贴)
insert into parameter_value (param_id, bgn_date, keys, col, value) values
 (4, '1993-10-01', '1', '系数', 0.1), (4, '1993-10-01', '2', '系数', 0.15), (4, '1993-10-01', '3', '系数', 0.2);
