/*
 * Pairs new labour values with the Empresa and Maodeobra key identifying the row.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaMaodeobraEstruturaUpdateModel
    {
        public ScaMaodeobraModel NovosDadosRegistro { get; set; }
        public ScaMaodeobraBaseModel IdentificadorRegistro { get; set; }
    }
}
