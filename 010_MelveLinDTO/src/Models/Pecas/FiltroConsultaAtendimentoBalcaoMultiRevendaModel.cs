/*
 * Query filter with every base filter field, plus one EmpresasRevendas string.
 */
namespace MelveLin.DTO.Models.Pecas;

public class FiltroConsultaAtendimentoBalcaoMultiRevendaModel : FiltroConsultaAtendimentoBalcaoModel
{
    public string EmpresasRevendas { get; set; }
}
