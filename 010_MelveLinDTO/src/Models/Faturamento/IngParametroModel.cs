/*
 * Splits a parameter record across two classes: IngParametroInserirModel holds every field except
 * Codigo, and IngParametroModel inherits them and adds Codigo. Each field is Required and has a
 * camelCase JsonProperty name. The int fields use Range bounds starting at 1, so an omitted int,
 * which arrives as 0, fails validation.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Inherits every validated field, so validating this type checks Codigo together with the base
    /// class attributes.
    /// </summary>
    public class IngParametroModel : IngParametroInserirModel
    {
        /// <summary>
        /// Required alone would accept an absent int as 0, so the Range starting at 1 is what
        /// forces Codigo to be sent.
        /// </summary>
        [Required]
        [Range(1, 9999, ErrorMessage = "O campo aceita apenas valores entre 1 e 9999.")]
        [JsonProperty("codigo")]
        public int Codigo { get; set; }
    }

    public class IngParametroInserirModel
    {
        [Required]
        [Range(1, 999999, ErrorMessage = "O campo aceita apenas valores entre 1 e 999999.")]
        [JsonProperty("empresa")]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 99, ErrorMessage = "O campo aceita apenas valores entre 1 e 99.")]
        [JsonProperty("revenda")]
        public int Revenda { get; set; }

        [Required]
        [MaxLength(80, ErrorMessage = "O campo aceita no máximo 80 caracteres.")]
        [JsonProperty("descCodigo")]
        public string DescCodigo { get; set; }

        /// <summary>
        /// TipoTransacaoEL and CondicaoPagamentoEL are ints bounded to 1–999, while TipoTransacao
        /// below is a string.
        /// </summary>
        [Required]
        [Range(1, 999, ErrorMessage = "O campo aceita apenas valores entre 1 e 999.")]
        [JsonProperty("tipoTransacaoEL")]
        public int TipoTransacaoEL { get; set; }

        [Required]
        [Range(1, 999, ErrorMessage = "O campo aceita apenas valores entre 1 e 999.")]
        [JsonProperty("condicaoPagamentoEL")]
        public int CondicaoPagamentoEL { get; set; }

        /// <summary>
        /// This is the only Required string with no MaxLength. Null and empty are rejected, but any
        /// length passes.
        /// </summary>
        [Required]
        [JsonProperty("tipoTransacao")]
        public string TipoTransacao { get; set; }

        [Required]
        [Range(1, 999, ErrorMessage = "O campo aceita apenas valores entre 1 e 999.")]
        [JsonProperty("departamento")]
        public int Departamento { get; set; }

        [Required]
        [Range(1, 999, ErrorMessage = "O campo aceita apenas valores entre 1 e 999.")]
        [JsonProperty("condicaoPagamento")]
        public int CondicaoPagamento { get; set; }

        /// <summary>
        /// Banco allows up to five digits (1–99999), wider than the 1–999 used by six of the nine
        /// int fields.
        /// </summary>
        [Required]
        [Range(1, 99999, ErrorMessage = "O campo aceita apenas valores entre 1 e 99999.")]
        [JsonProperty("banco")]
        public int Banco { get; set; }

        [Required]
        [MaxLength(4, ErrorMessage = "O campo aceita no máximo 4 caracteres.")]
        [JsonProperty("marca")]
        public string Marca { get; set; }

        [Required]
        [Range(1, 999, ErrorMessage = "O campo aceita apenas valores entre 1 e 999.")]
        [JsonProperty("grupo")]
        public int Grupo { get; set; }

        /// <summary>
        /// GrupoDesconto is a string capped at 3 characters, so "1234" fails, whereas Grupo above
        /// is numeric.
        /// </summary>
        [Required]
        [MaxLength(3, ErrorMessage = "O campo aceita no máximo 3 caracteres.")]
        [JsonProperty("grupoDesconto")]
        public string GrupoDesconto { get; set; }

        [Required]
        [Range(1, 999, ErrorMessage = "O campo aceita apenas valores entre 1 e 999.")]
        [JsonProperty("categoria")]
        public int Categoria { get; set; }
    }
}
