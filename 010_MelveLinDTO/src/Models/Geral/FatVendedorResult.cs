/*
 * Maps one row with VENDEDOR, DEPARTAMENTO, USUARIO and two contact counts. Only NRO_CONTATOS is
 * nullable, so only that property can hold null.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    public class FatVendedorResult
    {
        [Column("VENDEDOR")]
        public int Vendedor { get; set; }

        [Column("NRO_CONTATOS")]
        public int? NroContatos { get; set; }

        [Column("DEPARTAMENTO")]
        public int Departamento { get; set; }

        [Column("USUARIO")]
        public int Usuario { get; set; }

        [Column("TOT_CONTATOS")]
        public int TotContatos { get; set; }
    }
}
