/*
 * Holds three strings and no logic; callers set and read the fields directly.
 */
namespace 测试dgv更新
{
    /// <summary>
    /// 期间：名称与起止时间
    /// </summary>
    public class clsQiJian
    {
        public string qijian;
        public string sTime;
        public string eTime;
    }
}
