/*
 * Three severity levels, numbered Info 0, Warn 1 and Error 2, for exceptions.
 */
namespace CalraNor.Common
{
    public enum ExceptionType
    {
        Info = 0, //弹出框提示info
        Warn = 1, //弹出框提示info
        Error = 2
    }
}
