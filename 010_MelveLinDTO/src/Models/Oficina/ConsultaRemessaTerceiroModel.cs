/*
 * Data model whose only validated fields are SerieNotaFiscal, TipoRemessa and NroRequisicaoServ;
 * every other field is nullable and unchecked.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class ConsultaRemessaTerceiroModel
    {
        public char? NfeSituacao { get; set; }
        public int? Cstat { get; set; }
        public char? TipoNf { get; set; }
        /// <summary>
        /// MaxLength treats null as valid, so only a non-null series longer than five characters
        /// fails.
        /// </summary>
        [MaxLength(5)]
        public string? SerieNotaFiscal { get; set; }
        public long? NumeroNotaFiscal { get; set; }
        public char? Status { get; set; }
        public char? SubtipoTransacao { get; set; }
        public decimal? ValorCusto { get; set; }
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int NroRequisicaoServ { get; set; }
        public int? Fornecedor { get; set; }

        [MaxLength(3)]
        public string? TipoRemessa { get; set; }
    }
}
