/*
 * Builds a revision-type update that holds the old key beside the new values, so a changed ScaTipo
 * stays paired with the value it replaces.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaTipoRevisaoUpdateModel : ScaTipoRevisaoModel
    {
        public int OriginalScaTipo { get; set; }

        public ScaTipoRevisaoUpdateModel(ScaTipoRevisaoModel registroBase, ScaTipoRevisaoBaseModel registroOriginal)
        {
            // Example: renumbering type 3 to 5 gives OriginalScaTipo 3 and ScaTipo 5.
            OriginalScaTipo = registroOriginal.ScaTipo;
            ScaTipo = registroBase.ScaTipo;
            ScaDesTipo = registroBase.ScaDesTipo;
        }
    }

    public class ScaTipoRevisaoEstruturaUpdateModel
    {
        public ScaTipoRevisaoModel NovosDadosRegistro { get; set; }
        public ScaTipoRevisaoBaseModel IdentificadorRegistro { get; set; }
    }
}
