/*
 * Models a segment, the segment's fleet-type lists, and the row linking one segment to one fleet
 * type.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiSeguimentoModel
    {
        [Required]
        [Column("SEGUIMENTO")]
        public int Seguimento { get; set; }

        [StringLength(50, MinimumLength = 0)]
        [Column("DES_SEGUIMENTO")]
        public string? DesSeguimento { get; set; }
    }

    /// <summary>
    /// Both lists are nullable, so code reading them must handle null as well as an empty list.
    /// </summary>
    public class ListasOfiSeguimento
    {
        public int Seguimento { get; set; }
        public List<OfiTipoFrotaModel>? FrotasIncluidas { get; set; }
        public List<OfiTipoFrotaModel>? ListaFrotas { get; set; }
    }

    /// <summary>
    /// TipoFrota has no Required attribute, but as an int it still defaults to 0, and Required on
    /// Seguimento always passes.
    /// </summary>
    public class OfiSeguimentoTipoFrotaModel
    {
        [Required]
        [Column("SEGUIMENTO")]
        public int Seguimento { get; set; }

        [Column("TIPO_FROTA")]
        public int TipoFrota { get; set; }
    }
}
