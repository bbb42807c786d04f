/*
 * Contract for any object that can be shut through a single parameterless Close call.
 */
namespace CalraNor.Common
{
    public interface ICloseInstance
    {
        void Close();
    }
}
