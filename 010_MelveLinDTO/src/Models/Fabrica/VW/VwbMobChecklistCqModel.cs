/*
 * Checklist question records: the base model holds only the numeric Id, and the full model adds
 * type, question text, ordering, active flag and brand fields, all optional.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbMobChecklistCqBaseModel
    {
        /// <summary>
        /// The upper bound does not fit in an int, so the Range(double, double) overload is chosen
        /// and the long Id is compared as a double.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("ID")]
        public long Id { get; set; }
    }

    public class VwbMobChecklistCqModel : VwbMobChecklistCqBaseModel
    {
        [Column("TIPO")]
        public char? Tipo { get; set; }

        [MaxLength(200)]
        [Column("PERGUNTA")]
        public string? Pergunta { get; set; }

        [Column("MONTADORA")]
        public char? Montadora { get; set; }

        [Column("ORDEM")]
        public int? Ordem { get; set; }

        [Column("ATIVO")]
        public char? Ativo { get; set; }

        [Column("ID_MONTADORA")]
        public long? IdMontadora { get; set; }

        [MaxLength(4)]
        [Column("MARCA")]
        public string? Marca { get; set; }
    }
}
