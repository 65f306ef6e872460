/*
 * Holds the order's parts in a list named Part, with one entry per order line.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Parcerias
{
    public class SubmitOrderRequestPartNumbers
    {
        public List<SubmitOrderRequestPart> Part { get; set; }
    }
}
