/*
 * Extends the demand-history model with a per-month list. The copy constructor takes the listed
 * properties from a base instance and sets DemandaMensal to null, so callers must fill the monthly
 * list afterwards. A null classeBase throws NullReferenceException.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Pecas
{
    public class InfoGerencialHistoricoDemandaModel : PecItemRevendaInfoHistoricoDemandaModel
    {
        public InfoGerencialHistoricoDemandaModel() { }
        
        public InfoGerencialHistoricoDemandaModel(PecItemRevendaInfoHistoricoDemandaModel classeBase)
        {
            Classificacao123 = classeBase.Classificacao123;
            ClassificacaoABC = classeBase.ClassificacaoABC;
            CodigoEstoque = classeBase.CodigoEstoque;
            DemandaMedia = classeBase.DemandaMedia;
            DemandaMensal = null;
            QtdeAlocadaOuEmNegociacao = classeBase.QtdeAlocadaOuEmNegociacao;
            QuantidadeDisponivel = classeBase.QuantidadeDisponivel;
            QuantidadePedida = classeBase.QuantidadePedida;
            Revenda = classeBase.Revenda;
        }

        public List<PecDemandaHistoricoMensalModel> DemandaMensal { get; set; }
    }
}
