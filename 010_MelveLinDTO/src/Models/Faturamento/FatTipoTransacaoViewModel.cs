/*
 * Groups small request and response shapes built around a code, its description, Tipo and
 * SubtipoTransacao. The combo classes share the code/description pair through inheritance, while
 * the two Busca responses repeat the same members in separate classes. Validation again relies on
 * whole-value patterns. On non-nullable char properties, Required cannot fail, so only the pattern
 * catches an unset value.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class TipoTransacaoVinculadas
    {
        public string? TipoTransacao { get; set; }
        public string? TipoTransacaoVinculada { get; set; }
        public string? DesTipoTransacao { get; set; }

    }

    public class ComboFatTipoTransacao
    {
        public string? TipoTransacao { get; set; }
        public string? DesTipoTransacao { get; set; }
    }

    /// <summary>
    /// Inherits the code and description, and adds two fields kept as strings rather than chars.
    /// </summary>
    public class ComboFatTipoTransacaoFI : ComboFatTipoTransacao {

        public string? SubtipoTransacao { get; set; }
        public string? CalculaPisCofins { get; set; }
    }

    public class VerificaTransacaoVinculadaModel : ComboFatTipoTransacao
    {
       public string? TipoTransacaoVinculada { get; set; }
    }

    public class GetFatTipoTransacaoRequestModel
    {
        /// <summary>
        /// Tipo is a non-nullable char, so Required always passes. An unset value is '\0', which
        /// becomes a one-character string and fails "[ES]".
        /// </summary>
        [Required]
        [RegularExpression("[ES]", ErrorMessage = "E - Entrada ou S - Saída")]
        public char Tipo { get; set; }
    }

    public class GetFatTipoTransacaoResponseModel
    {
        public string? TipoTransacao { get; set; }
        public string? DesTipoTransacao { get; set; }
    }


    public class BuscaTipoTransacaoResponse
    {
        public char? BloquearEntradaSemicmst { get; set; }

        public char? CalculaPisCofins { get; set; }

        public string? TipoTransacao { get; set; }

        public string? DesTipoTransacao { get; set; }

        public char? Tipo { get; set; }

        /// <summary>
        /// Required works here because the property is char?; null is rejected before the pattern
        /// is checked.
        /// </summary>
        [Required]
        [RegularExpression("[NTSLD]")]
        public char? SubtipoTransacao { get; set; }


        /// <summary>
        /// This is never null. The default '\0' fails the pattern, so the caller must set N or S
        /// explicitly. VendaAOrdem follows the same rule.
        /// </summary>
        [RegularExpression("[NS]", ErrorMessage = "Existe somente N = Não e S = Sim")]
        public char UtilizaDespesas { get; set; }

        [RegularExpression("[NS]", ErrorMessage = "Existe somente N = Não e S = Sim")]
        public char VendaAOrdem { get; set; }
    }

    public class TipoSubTipoTransacaoModel
    {
        public string? TipoTransacao { get; set; }
        public string? DesTipoTransacao { get; set; }
        public char Tipo { get; set; }
        public char SubtipoTransacao { get; set; }
    }

    public class GetSubTipoTransacaoRequestModel
    {
       public string? TipoTransacao { get; set; }
    }

    public class GetSubTipoTransacaoResponseModel
    {

        [MaxLength(1)]
        [RegularExpression("[NTSLDAIPZ]", ErrorMessage = "Subtipos de transações")]
        public string? SubtipoTransacao { get; set; }
        public char? Tipo { get; set; }
    }

    public class BuscaTipoTransacaoRequestModel
    {
        [Required]
        public string? TipoTransacao { get; set; }

        /// <summary>
        /// Same rule as GetFatTipoTransacaoRequestModel: only the pattern rejects an unset '\0'.
        /// </summary>
        [Required]
        [RegularExpression("[ES]", ErrorMessage = "Existe somente E = Entrada e S = Saída")]
        public char Tipo { get; set; }

    }

    /// <summary>
    /// Has the same members and rules as BuscaTipoTransacaoResponse, but declared separately, so a
    /// change to one does not reach the other.
    /// </summary>
    public class BuscaTipoTransacaoEntradaResponse
    {
        public char? BloquearEntradaSemicmst { get; set; }

        public char? CalculaPisCofins { get; set; }

        public string? TipoTransacao { get; set; }

        public string? DesTipoTransacao { get; set; }

        public char? Tipo { get; set; }

        [Required]
        [RegularExpression("[NTSLD]")]
        public char? SubtipoTransacao { get; set; }


        [RegularExpression("[NS]", ErrorMessage = "Existe somente N = Não e S = Sim")]
        public char UtilizaDespesas { get; set; }

        [RegularExpression("[NS]", ErrorMessage = "Existe somente N = Não e S = Sim")]
        public char VendaAOrdem { get; set; }
    }

    public class  ConsultaTransacaoLitigioRequest
    {
        /// <summary>
        /// Required cannot fail on a non-nullable int; an unset Usuario stays 0 and passes.
        /// </summary>
        [Required]
        public int Usuario { get;  set; }
        public bool TransacaoLitigio { get; set; }
        public int? Tipo { get; set; }
    }

}
