/*
 * An error code and message passed to callbacks alongside their results.
 */
namespace VELMENIX.Util
{
    public class VELMENIXError
    {
        public VELMENIXError()
        {
        }

        public string Message { get; set; }

        public int Code { get; set; }
    }
}
