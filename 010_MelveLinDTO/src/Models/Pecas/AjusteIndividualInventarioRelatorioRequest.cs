/*
 * Groups three object references for the individual adjustment report: InfoRevendaModel header and
 * footer data, the item texts and ConsultaPecaAjusteIndividualModel details. Any of them may be
 * null.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Pecas
{
    public class AjusteIndividualInventarioRelatorioRequest
    {
        public InfoRevendaModel CabecalhoRodape { get; set; }
        public AjusteIndividualInventarioDadosItemModel DadosItem { get; set; }
        public ConsultaPecaAjusteIndividualModel InfoModel { get; set; }
    }
}
