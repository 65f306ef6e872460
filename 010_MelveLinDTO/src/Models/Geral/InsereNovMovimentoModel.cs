/*
 * Holds the fields for inserting a news movement. It matches GerNovMovimentoModel without that
 * model's own id or its like and sync fields, and only id_novidade is required.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class InsereNovMovimentoModel
    {
        [Required]
        public int id_novidade { get; set; }
        public DateTime? data_leitura { get; set; }
        [StringLength(14, MinimumLength = 0)]
        public string? cnpj { get; set; }
        public int? codigo_usuario { get; set; }
        [StringLength(100, MinimumLength = 0)]
        public string? nome_filial { get; set; }
    }
}
