/*
 * Three public string fields and no logic, so dates and amounts stay unparsed text.
 */
namespace 测试dgv更新
{
    /// <summary>
    /// 待保存的一行：id 与调整日期（data1）、调整金额（data2）
    /// </summary>
    public class clsUpdateRow
    {
        public string id;
        public string data1;
        public string data2;
    }
}
