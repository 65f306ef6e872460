/*
 * Pairs the replacement values with the key that locates the row being replaced.
 */
namespace MelveLin.DTO.Models.Fabrica.Obvavex
{
    public class ChrEspelhoItemEstruturaUpdateModel
    {
        public ChrEspelhoItemModel NovosDadosRegistro { get; set; }

        public ChrEspelhoItemBaseModel IdentificadorRegistro { get; set; }
    }
}
