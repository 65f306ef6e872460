/*
 * Reply to a posted order: a status header, a per-line status list and an optional error text.
 * Every field can be null, so readers should check for null before navigating.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class CumpasPostReturn
    {
        public PostReturnHeader Header { get; set; }
        public PostReturnDataArea DataArea { get; set; }
        /// <summary>
        /// Top-level error text, separate from the header's ReturnCodeDescription.
        /// </summary>
        public string? Error { get; set; }
    }

    public class PostReturnHeader
    {
        public string? Status { get; set; }
        public string? ReturnCodeDescription { get; set; }
    }

    public class PostReturnDataArea
    {
        /// <summary>
        /// Each entry ties a line and order id to the ERP order id and a comment.
        /// </summary>
        public List<PostReturnOrderStatus>? OrderStatus { get; set; }
    }

    public class PostReturnOrderStatus
    {
        public string? LineId { get; set; }
        public string? OrderId { get; set; }
        public string? ERPOrderId { get; set; }
        public string? Comment { get; set; }
    }
}
