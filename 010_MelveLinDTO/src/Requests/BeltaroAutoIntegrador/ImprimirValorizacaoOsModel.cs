/*
 * Describes a request whose single-character options are constrained by DataAnnotations patterns
 * and whose order number is range-checked, on top of what
 * RelatorioBeltaroAutoIntegradorRequestModel supplies. The processing date is held as a DateTime
 * that Newtonsoft.Json skips, and reaches serializers only through a derived text form.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Requests.BeltaroAutoIntegrador
{
    public class ImprimirValorizacaoOsModel: RelatorioBeltaroAutoIntegradorRequestModel
    {
        /// <summary>
        /// RegularExpressionAttribute requires the whole value to match, so only one of the five
        /// letters passes; an unset char is '\0', which is not in the class and fails.
        /// </summary>
        [Required]
        [RegularExpression("[TEIGR]", ErrorMessage = "T -> Todos  E -> Externo  I -> Interno  G -> Garantia  R -> Revisão")]
        public char TipoServico { get; set; }

        [Required]
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char ListarDevolucaoPecas { get; set; }

        [Required]
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char ImprimirCampoAssinatura { get; set; }

        [Required]
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char SomarICMSRetidoNoTotal { get; set; }

        [Required]
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char ImprimirCondicaoPagamento { get; set; }

        [Required]
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char ListarSolicitacoes { get; set; }

        [Required]
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char NaoImprimeValore { get; set; }

        [Required]
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char NaoImprimeHorasVendidas { get; set; }
        public int Observacao { get; set; }

        /// <summary>
        /// Accepts 0 through 9999999; 10000000 is rejected with the seven-digit message.
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Número da ordem de serviço pode ter um máximo de 7 digitos")]
        public int NroOS { get; set; }

        public string ListaOsSelecionadas { get; set; }
        public string TituloReclamacoesCliente { get; set; }

        public int Usuario { get; set; }
        public string LoginUsuario { get; set; }

        [JsonIgnore]
        public DateTime DataProcessamentoDT { get; set; }
        /// <summary>
        /// Read-only and formatted from DataProcessamentoDT as a four-digit year, two-digit month
        /// and two-digit day joined by hyphens, so this string is what JSON output carries.
        /// </summary>
        public string DataProcessamento { get { return DataProcessamentoDT.ToString("yyyy-MM-dd"); } }
        public decimal? ValorTotalPCC { get; set; }
        public decimal? ValorISSQNRetido { get; set; }
        public decimal? ValorTotalIR { get; set; }


        }
}
