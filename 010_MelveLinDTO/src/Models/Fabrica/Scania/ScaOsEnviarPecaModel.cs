/*
 * Part line to send on a service order: sequence, request, entry and action numbers, item
 * description and public code, and an optional quantity.
 */
using MelveLin.DTO.Models.Fabrica.Ixrano;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaOsEnviarPecaModel : ScaOsEnviarPecaBaseModel
    {
        public long Sequencia { get; set; }
        public int NroSolicitacao { get; set; }
        public int Acao { get; set; }
        public int NroLancamento { get; set; }
        public string DesItemEstoque { get; set; }
        public string ItemEstoquePub { get; set; }
        public double? Quantidade { get; set; }
    }
}
