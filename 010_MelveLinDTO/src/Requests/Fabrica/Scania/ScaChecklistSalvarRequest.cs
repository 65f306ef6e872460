/*
 * Carries a checklist header together with its item list for saving. The header identifies the
 * order by Empresa, Revenda and NroOs and names a ListaVerificacao. Each
 * ScaChecklistItemSalvarRequest holds one item's status, note and position. The Column attributes
 * give the database column name that each field corresponds to.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaChecklistSalvarRequest
    {
        /// <summary>
        /// The field is nullable and not required, so a request may omit it. When present, it must
        /// be 0 to 999999.
        /// </summary>
        [Column("ID_CHECK_BASE")]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo 6 digitos.")]
        public int? IdCheckBase { get; set; }

        [Column("EMPRESA")]
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo 6 digitos.")]
        public int Empresa { get; set; }

        [Column("REVENDA")]
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo 2 digitos.")]
        public int Revenda { get; set; }

        [Column("NRO_OS")]
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo 7 digitos.")]
        public int NroOs { get; set; }

        [Column("TECNICO_RESP")]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo 5 digitos.")]
        public int? TecnicoResponsavel { get; set; }
        /// <summary>
        /// Observações Gerais
        /// </summary>
        [Column("OBSERVACAO_GERAL")]
        [MaxLength(4000, ErrorMessage = "Campo pode ter no máximo 4.000 caracteres.")]
        public string? Observacao { get; set; }


        [Column("LISTA_VERIFICACAO")]
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo 6 digitos.")]
        public int ListaVerificacao { get; set; }

        /// <summary>
        /// Required rejects only a null list, so an empty list passes this check.
        /// </summary>
        [Required]
        public List<ScaChecklistItemSalvarRequest> Items { get; set; }
    }

    public class ScaChecklistItemSalvarRequest
    {

        [Column("OBSERVACAO")]
        [MaxLength(100, ErrorMessage = "Campo pode ter no máximo 100 caracteres.")]
        public string? Observacao { get; set; }

        /// <summary>
        /// Situacao is a free string of up to 10 characters, and no pattern limits its values.
        /// </summary>
        [MaxLength(10, ErrorMessage = "Campo pode ter no máximo 10 caracteres.")]
        [Required]
        public string Situacao { get; set; } = null!;

        [Column("ID_CHECK_ITEM")]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo 6 digitos.")]
        public int? IdCheckItem { get; set; }

        [Column("ORDEM")]
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo 5 digitos.")]
        public int Ordem { get; set; }

        /// <summary>
        /// The field is neither required nor nullable, so an unset value stays 0, which is inside
        /// the range.
        /// </summary>
        [Column("CHECKLIST")]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo 5 digitos.")]
        public int Checklist { get; set; }
    }
}
