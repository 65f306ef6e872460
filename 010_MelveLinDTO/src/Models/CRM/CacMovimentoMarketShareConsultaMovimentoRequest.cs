/*
 * Carries the filters for a market share movement query: a company code, a required selection of
 * companies/dealers, an optional date range, brand, family and seller selections, lost-sale
 * options, and a nested set of S/N information-origin flags. These rules come from data
 * annotations, so their messages apply only when the object is run through a validator.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class CacMovimentoMarketShareOrigemInformacoes
    {
        /// <summary>
        /// The S/N pattern has to match the whole value because RegularExpressionAttribute anchors
        /// its match, but a null char passes, so each of these flags is optional.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "Identificador da pergunta deve ser S ou N.")]
        public char? NaoParticipou { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "Identificador da pergunta deve ser S ou N.")]
        public char? VendaDireta { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "Identificador da pergunta deve ser S ou N.")]
        public char? VendaRealizada { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "Identificador da pergunta deve ser S ou N.")]
        public char? VendaPerdida { get; set; }
    }

    public class CacMovimentoMarketShareConsultaMovimentoRequest
    {
        [Required(ErrorMessage = "Código da empresa da aplicação não informado!")]
        public int Empresa { get; set; }

        /// <summary>
        /// Required rejects null, empty and whitespace-only strings, so an empty selection fails
        /// with this message.
        /// </summary>
        [Required(ErrorMessage = "Código de Empresas/Revendas não informado!")]
        public string SelRegistroEmpresaRevenda { get; set; }

        public DateTime? DataInicial { get; set; }

        public DateTime? DataFinal { get; set; }

        public string SelRegistroMarca { get; set; }

        public string SelRegistroFamilia { get; set; }

        public string SelRegistroVendedor { get; set; }

        public EnumCacMovimentoMarketShareOpcaoSelecaoVendaPerdidaTipoData OpcaoSelecaoVendaPerdida { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "Identificador da pergunta deve ser S ou N.")]
        public char? ConsiderarSomenteVendasPerdidasConfirmadas { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "Identificador da pergunta deve ser S ou N.")]
        public char? ConsiderarVendasPerdidasSemInteresse { get; set; }

        public CacMovimentoMarketShareOrigemInformacoes OrigemInformacoes { get; set; }

        public CacMovimentoMarketShareConsultaParametros Parametros { get; set; }
    }
}
