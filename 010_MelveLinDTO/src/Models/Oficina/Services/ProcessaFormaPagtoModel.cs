/*
 * Groups a GravaFormaPagtoModel request, an OfiFormaPagamentoOsModel and the percentages in one
 * object. None is created by default.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Oficina.Services
{
    public class ProcessaFormaPagtoModel
    {
        public GravaFormaPagtoModel Request { get; set; }
        public OfiFormaPagamentoOsModel PagamentoOs { get; set; }
        public GravaFormaPagtoPercentuaisModel Percentuais { get; set; }
    }
}
