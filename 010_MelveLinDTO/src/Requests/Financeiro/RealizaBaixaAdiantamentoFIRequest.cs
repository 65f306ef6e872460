/*
 * Holds the data for settling advances: the company, revenda, user and supplier, a list of
 * proposals, and two parameter groups. Each proposal nests its own list of advances, optional
 * decimal amounts and a list of account records. One group holds settings for settling the
 * advances and the other for generating a payable.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.DTO.Results.Financeiro;

namespace MelveLin.DTO.Requests.Financeiro
{
    public class RealizaBaixaAdiantamentoFIRequest
    {
        public int Empresa { get; set; }
        
        public int Revenda { get; set; }

        public int Usuario { get; set; }
        
        public int CodigoFornecedor { get; set; }

        /// <summary>
        /// No attributes require this list, so it can be null or empty.
        /// </summary>
        public List<DadosPropostaFIModel> DadosProposta { get; set; }

        public ParametrosBaixaAdiantamentosModel ParametrosBaixaAdiantamentos { get; set; }

        public ParametrosGeraContaPagarModel ParametrosGeraContaPagar { get; set; }
    }

    public class DadosPropostaFIModel
    {
        public List<AdiantamentosPropostasFIModel> Adiantamentos { get; set; }

        /// <summary>
        /// These decimal amounts are nullable, so each one stays null when not sent.
        /// </summary>
        public decimal? ValAdiantamento { get; set; }

        public decimal? ValRetornoAdiantamento { get; set; }

        public decimal? ValBaixar { get; set; }

        public decimal? ValDespesasAdiantamento { get; set; }

        public List<VeiRetornoContaModel> Contas { get; set; }
    }

    /// <summary>
    /// Inherits every property of ConsultaTituloResult and adds a nullable Nota, so an advance
    /// keeps the full title data.
    /// </summary>
    public class AdiantamentosPropostasFIModel : ConsultaTituloResult
    {
        public int? Nota { get; set; }
    }

    /// <summary>
    /// Every member except TipoCobranca is nullable, so only the values sent are set.
    /// </summary>
    public class ParametrosBaixaAdiantamentosModel
    {
        public string TipoCobranca { get; set; }

        public int? Caixa { get; set; }

        public int? Banco { get; set; }

        public int? Transacao { get; set; }

        public int? Grupo { get; set; }
    }

    /// <summary>
    /// Origem, Departamento and NumeroDias are plain ints that default to 0. Banco and Caixa are
    /// nullable, as in ParametrosBaixaAdiantamentosModel.
    /// </summary>
    public class ParametrosGeraContaPagarModel
    {
        public string TipoCobranca { get; set; }

        public int Origem { get; set; }

        public int? Banco { get; set; }

        public int Departamento { get; set; }

        public int? Caixa { get; set; }

        public int NumeroDias { get; set; }
    }
}
