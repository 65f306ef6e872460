/*
 * Pairs the new values of an entry type with the key of the row being changed, allowing the code
 * to change.
 */
namespace MelveLin.DTO.Models.Fabrica
{
    public class ScaTipoEntradaEstruturaUpdateModel
    {
        public ScaTipoEntradaModel NovosDadosRegistro { get; set; }
        public ScaTipoEntradaBaseModel IdentificadorRegistro { get; set; }
    }
}
