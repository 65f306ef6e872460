/*
 * Composite key of a client contact, Cliente plus NroContato, which the full contact model extends
 * and the update structure uses as identifier; neither field has a Range bound.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteContatoBaseModel
    {
        [Required, Column("CLIENTE")]
        public int Cliente { get; set; }

        [Required, Column("NRO_CONTATO")]
        public int NroContato { get; set; }
    }
}
