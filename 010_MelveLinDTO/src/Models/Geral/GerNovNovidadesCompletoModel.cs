/*
 * Combines a news item's fields with one user's reading and like data, as plain properties with no
 * validation attributes.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerNovNovidadesCompletoModel
    {
        public int id { get; set; }
        public string titulo { get; set; }
        public string descricao { get; set; }
        public string marca { get; set; }
        public string? estado { get; set; }
        public DateTime? data_inclusao { get; set; }
        public string? importante { get; set; }
        public int? id_usuario_feed { get; set; }
        public string? nome_usuario_feed { get; set; }
        /// <summary>
        /// These mirror the fields of the same names in GerNovMovimentoModel, but nothing here
        /// limits like_novidade to S or N.
        /// </summary>
        public string? like_novidade { get; set; }
        public DateTime? like_data { get; set; }
        public DateTime? data_leitura { get; set; }
    }
}
