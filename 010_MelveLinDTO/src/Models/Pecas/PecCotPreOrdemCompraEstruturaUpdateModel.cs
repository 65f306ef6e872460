
/*
 * Pairs the new field values of a record with the key values that identify the record being
 * updated.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecCotPreOrdemCompraEstruturaUpdateModel
    {
        public PecCotPreOrdemCompraModel NovosDadosRegistro { get; set; }
        public PecCotPreOrdemCompraBaseModel IdentificadorRegistro { get; set; }
    }
}
