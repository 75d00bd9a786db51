/*
 * Carries a success flag, an untyped Data payload and a message string.
 */
namespace EbysNetMobile.Models
{
    public class ResponseModel
    {
        public bool Success { get; set; }
        public object Data { get; set; }
        public string Message { get; set; }
    }
}
