/*
 * Holds the search, lookup, extra-data and option-list shapes for certificate records, each tied
 * to an Empresa of 0–999999 and, in the parameter models, a Revenda of 0–99. DataAnnotations
 * attributes carry the rules: Range caps numbers by digit count and rejects negatives, MaxLength
 * caps text, and RegularExpression limits Tipo to one digit. The search model exposes four
 * nullable status flags next to a Situacao list that Newtonsoft.Json skips, so only the flags
 * travel in JSON.
 */
using MelveLin.DTO.Models.Geral;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaCertificadoInicioGarantiaParametrosModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        /// <summary>
        /// Optional: a null NumeroCig skips Range, while any supplied value must lie in 0–999999.
        /// </summary>
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int? NumeroCig { get; set; }

        /// <summary>
        /// Each date pair is two independent optional bounds; no attribute requires both ends or
        /// checks that Inicial comes before Final.
        /// </summary>
        public DateTime? PeriodoTransmissaoInicial { get; set; }
        public DateTime? PeriodoTransmissaoFinal { get; set; }
        public DateTime? DataEntregaVeiculoInicial { get; set; }
        public DateTime? DataEntregaVeiculoFinal { get; set; }

        /// <summary>
        /// Newtonsoft.Json ignores this list both ways, so a JSON body cannot fill it and
        /// serialized output omits it; any value it holds is set in code.
        /// </summary>
        [JsonIgnore]
        public List<int> Situacao { get; set; }
        public bool? SitNaoTransmitidos { get; set; }
        public bool? SitTransmitidos { get; set; }

        public bool? SitRetornoOk { get; set; }
        public bool? SitRetornoErro { get; set; }

        /// <summary>
        /// RegularExpressionAttribute must match the value's whole text, so the int, converted to a
        /// string, passes only as "0" or "1"; 10 becomes "10" and fails, as does -1.
        /// </summary>
        [Required]
        [RegularExpression("[01]", ErrorMessage = "Apenas números entre [0...1]: 0 -> Venda 1 -> Transferência")]
        public int Tipo { get; set; }

    }

    public class RennotiaCertificadoInicioGarantiaConsultaModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        public int? Revenda { get; set; }
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int NumeroCig { get; set; }
        /// <summary>
        /// Required rejects null, empty and whitespace-only text, so with MaxLength(20) a valid
        /// Veiculo has 1 to 20 characters.
        /// </summary>
        [Required]
        [MaxLength(20)]
        public string Veiculo { get; set; }
        [MaxLength(70)]
        public string? NomeCliente { get; set; }
        [MaxLength(50)]
        public string? DesSituacao { get; set; }
    }

    public class RennotiaCertificadoInicioGarantiaDadosAdicionaisParametrosModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [Required]
        [MaxLength(20)]
        public string Veiculo { get; set; }

        public char? Tipo { get; set; }
        public char? SubtipoTransacao { get; set; }
    }

    public class RennotiaCertificadoInicioGarantiaCombosParametrosModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
    }

    public class RennotiaCertificadoInicioGarantiaDadosAdicionaisModel
    {
        public string? Recurso1Padrao { get; set; }

        [Required]
        [MaxLength(17)]
        public string IdentificacaoProduto { get; set; }

        public FatMovimentoCapaCigModel FatMovimentoCapaCig { get; set; }
    }

    /// <summary>
    /// Option lists for the certificate form, one list for each Id field on RennotiaCigModel.
    /// </summary>
    public class RennotiaCertificadoInicioGarantiaCombosModel
    {
        public List<TipoGenericoModel> ListaImplementoRennotia { get; set; }
        public List<TipoGenericoModel> ListaSegMercadoRennotia { get; set; }
        public List<TipoGenericoModel> ListaSeveridadeRennotia { get; set; }
        public List<TipoGenericoModel> ListaTipoUsoRennotia { get; set; }
        public List<TipoGenericoModel> ListaAplicacaoCigRennotia { get; set; }
    }


}
