/*
 * Data holders for a detailed query. One type holds header values: NroOS, a long Contato, an
 * optional NroVirada and two dates. Other types cover services, parts, requests, contacts and
 * questionnaire answers. Quantities and money amounts are decimal here, not the double used by the
 * similarly named types in sibling namespaces. Discounts and some totals are nullable, so a row
 * can lack them without reading as zero.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina.FichaSeguimento.ConsultaDetalhadaOs
{
    /// <summary>
    /// Both PerDesconto and ValDesconto are nullable, and neither is derived from the other here,
    /// so a row may carry one, both or neither.
    /// </summary>
    public class DadosServicoModel
    {
        #region * Propriedades *
        public int NroLancamento { get; set; }
        public string ModeloServico { get; set; }
        public string MaoDeObra { get; set; }
        public string Descricao { get; set; }
        public decimal Quantidade { get; set; }
        public decimal ValServico { get; set; }
        public decimal? PerDesconto { get; set; }
        public decimal? ValDesconto { get; set; }
        public String TipoServico { get; set; }
        /// <summary>
        /// Nullable here but non-nullable in the part row below, so service totals can be absent
        /// while part totals read 0 when unset.
        /// </summary>
        public decimal? ValTotal { get; set; }
        #endregion
    }

    public class DadosOrdemServicoModel
    {
        #region * Propriedades *
        public int NroOS { get; set; }
        public long Contato { get; set; }
        /// <summary>
        /// Nullable, while Kilometragem is a plain int that reads 0 when not supplied.
        /// </summary>
        public int? NroVirada { get; set; }
        public int Kilometragem { get; set; }
        public DateTime DtaEmissao { get; set; }
        public DateTime? DtaEncerramento { get; set; }

        #endregion
    }

    public class DadosSolicitacaoModel
    {
        #region * Propriedades *
        public int NroSolicitacao { get; set; }
        public string DesSolicitacao { get; set; }
        public string DesDiagnostico { get; set; }


        #endregion
    }

    public class DadosPecaModel
    {
        #region * Propriedades *
        public int NroLancamento { get; set; }
        public string ItemEstoquePub { get; set; }
        public string DesItemEstoque { get; set; }
        public decimal Quantidade { get; set; }
        public decimal ValUnitario { get; set; }
        public decimal? PerDesconto { get; set; }
        public decimal? ValDesconto { get; set; }
        public decimal ValTotal { get; set; }
        public String TipoServico { get; set; }


        #endregion
    }

    public class DadosContatoModel
    {
        #region * Propriedades *
        public DateTime DtaContato { get; set; }
        /// <summary>
        /// A single char; when unset it holds '\0', not a space or a letter.
        /// </summary>
        public char Situacao { get; set; }
        public string DesContato { get; set; }

        #endregion
    }

    public class DadosQuestionarioModel
    {
        #region * Propriedades *
        public DateTime? DtaResposta { get; set; }
        public string DesQuestionario { get; set; }


        #endregion
    }
}
