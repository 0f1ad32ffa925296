-- 资金计划：每行一个供应商的计划日期与计划金额；调整日期（tzdate）与调整金额（tzmoney）由控件保存。
CREATE TABLE uj_Funding_plan_auto (
    id integer NOT NULL PRIMARY KEY,
    cVenCode nvarchar(20) NOT NULL,
    dPlanDate date NOT NULL,
    iPlanMoney decimal(18, 2),
    tzdate nvarchar(20),
    tzmoney nvarchar(20)
)
GO
-- 查询：计划日期在 @psdate 与 @pddate 之间、供应商编码在 @csup_id 与 @csup_ids 之间的资金计划（空的一端不限）
CREATE PROCEDURE uj_Funding_plan_mark @psdate date, @pddate date, @likechar varchar(200), @jsplan varchar(4), @csup_id varchar(30), @csup_ids varchar(30)
AS
SELECT p.id, p.cVenCode AS 供应商编码, v.cVenName AS 供应商名称, p.dPlanDate AS 计划日期, p.iPlanMoney AS 计划金额,
    p.tzdate AS 调整日期, p.tzmoney AS 调整金额
FROM uj_Funding_plan_auto p LEFT JOIN vendor v ON v.cVenCode = p.cVenCode
WHERE p.dPlanDate BETWEEN @psdate AND @pddate
    AND (@csup_id = '' OR p.cVenCode >= @csup_id) AND (@csup_ids = '' OR p.cVenCode <= @csup_ids)
ORDER BY p.dPlanDate, p.id
GO
