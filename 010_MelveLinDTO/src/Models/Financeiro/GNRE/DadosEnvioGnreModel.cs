/*
 * Describes one GNRE submission as a tree of settable properties: DadosEnvioGnreModel holds the
 * version, UFFavorecida, payment date, the issuing taxpayer and one DadosReceita, which in turn
 * nests the origin document, reference period, value, recipient and CampoExtra list. No attributes
 * rename anything, so the JSON keys are the C# names unless serializer settings change them.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Financeiro.Integracao.Gnre;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro.GNRE
{
    public class DadosEnvioGnreModel
    {
        public string Versao { get; set; }

        public string UFFavorecida { get; set; }

        public DadosContribuinteEmitente ContribuinteEmitente { get; set; }

        public DadosReceita DadosReceita { get; set; }

        /// <summary>
        /// Dates are stored as strings, so their format is whatever the caller writes; nothing here
        /// parses or checks it.
        /// </summary>
        public string DataPagamento { get; set; }
    }

    public class DadosContribuinteEmitente
    {
        public string CNPJ { get; set; }

        public string RazaoSocial { get; set; }

        public string Rua { get; set; }

        public string Numero { get; set; }

        public string Endereco { get; set; }

        public string Municipio { get; set; }

        public string UF { get; set; }

        public string CEP { get; set; }
    }

    public class DadosReceita
    {
        public int Receita { get; set; }

        /// <summary>
        /// Nullable, so an absent detail stays null instead of reading as 0 the way the
        /// non-nullable Receita does.
        /// </summary>
        public int? DetalhamentoReceita { get; set; }

        public DadosDocumentoOrigem DocumentoOrigem { get; set; }

        public string Produto { get; set; }

        public DadosReferencia Referencia { get; set; }

        public int Apuracao { get; set; }

        public int Parcela { get; set; }

        public string DataVencimento { get; set; }

        public DadosValor Valor { get; set; }

        public decimal? ValorFcp { get; set; }

        public DadosContribuinteDestinatario ContribuinteDestinatario { get; set; }

        public List<CampoExtra> CamposExtras { get; set; }
    }

    public class DadosDocumentoOrigem
    {
        public string Tipo { get; set; }

        public string Value { get; set; }
    }

    public class DadosReferencia
    {
        public int Periodo { get; set; }

        public string Mes { get; set; }

        public string Ano { get; set; }

        public int Parcela { get; set; }
    }

    public class DadosValor
    {
        /// <summary>
        /// A byte limits the type code to 0 through 255, while the amount itself is kept as a
        /// string in Value.
        /// </summary>
        public byte Tipo { get; set; }

        public string Value { get; set; }
    }
}
