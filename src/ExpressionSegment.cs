namespace SelsaRo.AIF.MOM.MOMMessageFilter
{
#region
    /// <summary>
    /// 表达式切片类
    /// </summary>
    class ExpressionSegment
    {
        /// <summary>
        /// 切片类型
        /// </summary>
        public ExSegType SegType;
        /// <summary>
        /// 切片表达字符
        /// </summary>
        public string ExSegment = "";
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="sSegment">表达字符</param>
        /// <param name="segType">切片类型</param>
        public ExpressionSegment( string sSegment, ExSegType segType)
        {
            // Holds one piece of a split expression text with its kind.
            ExSegment = sSegment; 
            SegType = segType;
        }
    }
#endregion
}
