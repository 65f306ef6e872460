/*
 * Maps three nullable columns, CLIENTE, DEPARTAMENTO and CONTATO, so each can hold null instead of
 * 0.
 */
namespace MelveLin.DTO.Models.Geral
{
    using System.ComponentModel.DataAnnotations.Schema;

    public class BuscaDefeitoOSResponseModel
    {
        [Column("CLIENTE")]
        public int? Cliente { get; set; }

        [Column("DEPARTAMENTO")]
        public int? Departamento { get; set; }

        [Column("CONTATO")]
        public long? Contato { get; set; }
    }
}
