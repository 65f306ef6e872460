/*
 * MobCheckinModel is a full checkin record. SolicitacaoManterCheckinModel groups requested work
 * with its ItemSolicitacaoManterCheckinModel lines. Money and quantity values on the request and
 * its items are strings, not numbers.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Mobile
{
    public class MobCheckinModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int NroCheckin { get; set; }

        public string Veiculo { get; set; }

        public string Proprietario { get; set; }

        public int Avaliador { get; set; }

        public char? NivelCombustivel { get; set; }

        /// <summary>
        /// Non-nullable, so it reads DateTime.MinValue when not supplied.
        /// </summary>
        public DateTime DtaCheckin { get; set; }

        public string Observacao { get; set; }

        public string Placa { get; set; }

        public int Vendedor { get; set; }

        public int? IdTipoVeiculo { get; set; }

        /// <summary>
        /// Contato, NroOs and Cliente are nullable, so a checkin can exist before it is linked to
        /// them.
        /// </summary>
        public long? Contato { get; set; }

        public int? NroOs { get; set; }

        public char? Importado { get; set; }

        public int? NroPrisma { get; set; }

        public int? Kilometragem { get; set; }

        public string CorPrisma { get; set; }

        public int? Cliente { get; set; }

        public char? GerouCheckout { get; set; }

        public int? ContatoProspect { get; set; }
    }

    public class SolicitacaoManterCheckinModel
    {
        public int CodigoSolicitacao { get; set; }

        public string DescricaoSolicitacao { get; set; }

        public string CodigoTipoServico { get; set; }

        /// <summary>
        /// A string, so totals need parsing before arithmetic; no format is fixed here.
        /// </summary>
        public string ValorTotal { get; set; }

        public bool Excluida { get; set; }

        public bool Editavel { get; set; }

        /// <summary>
        /// An int that reads 0 when the field is omitted.
        /// </summary>
        public int CodigoSolicitacaoOrigem { get; set; }

        /// <summary>
        /// Starts empty, so items can be added without a null check.
        /// </summary>
        public List<ItemSolicitacaoManterCheckinModel> Itens { get; set; } = new List<ItemSolicitacaoManterCheckinModel>();
    }

    public class ItemSolicitacaoManterCheckinModel
    {
        public string CodigoItem { get; set; }

        public string DescricaoItem { get; set; }

        public string TipoItem { get; set; }

        public string ValorUnitario { get; set; }

        public string QuantidadeItem { get; set; }

        public string TotalItem { get; set; }

        public string CodigoPacote { get; set; }

        /// <summary>
        /// The only numeric field on the item; the other values are strings.
        /// </summary>
        public int NroLancamento { get; set; }
    }
}
