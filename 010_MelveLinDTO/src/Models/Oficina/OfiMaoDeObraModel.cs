/*
 * Two shapes for OfiMaoDeObra records. The request model needs only Empresa and leaves Maodeobra
 * and DesResumida nullable. The base model requires both Empresa and Maodeobra.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiMaoDeObraModelRequest
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [MaxLength(25)]
        [Column("MAODEOBRA")]
        public string? Maodeobra { get; set; }

        [MaxLength(35)]
        [Column("DES_RESUMIDA")]
        public string? DesResumida { get; set; }
    }

    public class OfiMaoDeObraBaseModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Unlike the request model, Maodeobra here is non-nullable and Required, so validation
        /// rejects both null and an empty string, with the same 25-character limit.
        /// </summary>
        [Required]
        [MaxLength(25)]
        [Column("MAODEOBRA")]
        public string Maodeobra { get; set; }
    }
}
