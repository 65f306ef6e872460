/*
 * Data shapes for the brand-and-group rows attached to a discard parameter record, with column
 * names and limits declared as attributes. The full variant adds the group description. The update
 * model is built from new values plus the identifier of the record being changed, and the envelope
 * carries that same pair.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecParGestDescarteGrupoModel : PecParGestDescarteGrupoBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("PEC_PAR_GEST_DESCARTE")]
        public long PecParGestDescarte { get; set; }

        [Required]
        [MaxLength(4)]
        [Column("MARCA")]
        public string Marca { get; set; }

        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("GRUPO")]
        public int Grupo { get; set; }
    }

    public class PecParGestDescarteGrupoCompletoModel : PecParGestDescarteGrupoModel
    {
        [Required]
        [MaxLength(40)]
        [Column("DES_GRUPO")]
        public string DesGrupo { get; set; }
    }

    public class PecParGestDescarteGrupoUpdateModel : PecParGestDescarteGrupoModel
    {
        public long OriginalId { get; set; }


        /// <summary>
        /// Copies Id and the three group fields from the new data and keeps the old Id apart in
        /// OriginalId, so an update can change the key itself.
        /// </summary>
        public PecParGestDescarteGrupoUpdateModel(
                PecParGestDescarteGrupoModel registroBase,
                PecParGestDescarteGrupoBaseModel registroOriginal)
        {
            OriginalId = registroOriginal.Id;
            Id = registroBase.Id;
            PecParGestDescarte = registroBase.PecParGestDescarte;
            Marca = registroBase.Marca;
            Grupo = registroBase.Grupo;
        }
    }

    /// <summary>
    /// Holds the same two inputs the update model's constructor takes: the new values and the
    /// identifier of the existing row.
    /// </summary>
    public class PecParGestDescarteGrupoEstruturaUpdateModel
    {
        public PecParGestDescarteGrupoModel NovosDadosRegistro { get; set; }
        public PecParGestDescarteGrupoBaseModel IdentificadorRegistro { get; set; }
    }
}
