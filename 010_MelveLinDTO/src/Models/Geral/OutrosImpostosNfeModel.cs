/*
 * Groups one Pis, one Cofins and one Ipi object; each is null until set.
 */
using MelveLin.Application.Fulfillment;

namespace MelveLin.DTO.Models.Geral
{
    public class OutrosImpostosNfeModel
    {
        public Pis Pis { get; set; }
        public Cofins Cofins { get; set; }
        public Ipi Ipi { get; set; }
    }
}
