namespace CalraNor.Common.Bean
{
    /// <summary>
    /// Ftp目录中的一项：Type 为 "file" 时是文件，否则是文件夹
    /// </summary>
    public class FileBean
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public string Type { get; set; }
    }
}
