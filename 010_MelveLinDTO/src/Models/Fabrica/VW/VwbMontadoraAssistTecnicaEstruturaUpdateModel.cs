/*
 * Groups a VwbMontadoraAssistTecnicaModel of new values with the base model naming the record to
 * replace.
 */
namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbMontadoraAssistTecnicaEstruturaUpdateModel
    {
        public VwbMontadoraAssistTecnicaModel NovosDadosRegistro { get; set; }

        public VwbMontadoraAssistTecnicaBaseModel IdentificadorRegistro { get; set; }
    }
}
