-- The ERP's own vendor table (供应商档案), which the host's database holds, with the columns
-- that the control reads and a few vendors. The SQL Server stand-in runs it at its start.
CREATE TABLE vendor (cVenCode nvarchar(20) NOT NULL PRIMARY KEY, cVenName nvarchar(98))
GO
INSERT INTO vendor (cVenCode, cVenName) VALUES ('01001', '北京华联物资有限公司')
INSERT INTO vendor (cVenCode, cVenName) VALUES ('01002', '上海宏达机电有限公司')
INSERT INTO vendor (cVenCode, cVenName) VALUES ('02001', '广州南方包装材料厂')
GO
