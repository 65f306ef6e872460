/*
 * Extends ScaParametroBaseModel with an NroOs and NroSolicitacao filter and, separately, with a
 * SequancialRr value; neither class adds validation.
 */
using MelveLin.DTO.Models.Fabrica.Scania;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaDadosGarantiaFiltroOs : ScaParametroBaseModel
    {
        public int NroOs { get; set; }
        public int NroSolicitacao { get; set; }
    }

    public class ScaDadosAtualizacaoSequencialRr : ScaParametroBaseModel
    {
        public int SequancialRr { get; set; }
    }
}
