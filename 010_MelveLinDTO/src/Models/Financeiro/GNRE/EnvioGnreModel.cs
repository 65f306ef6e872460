/*
 * Holds per-state GNRE submission rules: top-level flags for UF and revenue, a nested set of Exige
 * flags that line up with the DadosReceita fields, the accepted origin-document type, additional
 * field codes and numeric batch limits. Every bool and int defaults to false or 0 when not set, so
 * a missing rule reads as not required.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Financeiro.Integracao.Gnre;

namespace MelveLin.DTO.Models.Financeiro.GNRE
{
    public class ConfiguracaoEnvioGnreModel
    {
        public bool ExigeUfFavorecida { get; set; }

        public bool ExigeReceita { get; set; }

        public ConfiguracaoReceitaEnvioGnreModel ConfiguracaoReceita { get; set; }
        
        public ConfiguracaoQtdMaximas QtdMaximas { get; set; }

    }

    public class ConfiguracaoReceitaEnvioGnreModel
    {
        public bool ExigeContribuinteEmitente { get; set; }

        public bool ExigeDetalhamento { get; set; }

        public bool ExigeDocumentoOrigem { get; set; }

        public TipoDocumentoOrigem TipoDocumentoOrigem { get; set; }

        public bool ExigeProduto { get; set; }

        public bool ExigePeriodoReferencia { get; set; }

        public bool ExigePeriodoApuracao { get; set; }

        public bool ExigeParcela { get; set; }

        public bool ExigeValor { get; set; }

        public bool ExigeDestinatario { get; set; }

        public bool ExigeDataVencimento { get; set; }

        /// <summary>
        /// The payment-date flag sits with the revenue rules, although DataPagamento itself lives
        /// on the top-level submission model.
        /// </summary>
        public bool ExigeDataPagamento { get; set; }

        public bool ExigeConvenio { get; set; }

        public bool ExigeValorFecp { get; set; }

        public bool ExigeCamposAdicionais { get; set; }

        public List<CampoAdicional> CamposAdicionais { get; set; }
    }

    public class CampoAdicional
    {
        public int Codigo { get; set; }

        public string Campo { get; set; }
    }

    public class TipoDocumentoOrigem
    {
        public int Codigo { get; set; }

        public string Descricao { get; set; }
    }

    public class ConfiguracaoQtdMaximas
    {
        /// <summary>
        /// These limits are plain ints, so an unset limit is 0 rather than unlimited.
        /// </summary>
        public int GuiasPorLote { get; set; }

        public int ItensPorGuia { get; set; }

        public int ItensPorLote { get; set; }

        public int QtdConsultas { get; set; }
    }
}
