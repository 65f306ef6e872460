/*
 * Pairs new recall values with the seven-part recall key identifying the row.
 */
namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbRecallEstruturaUpdateModel
    {
        public VwbRecallModel NovosDadosRegistro { get; set; }
        public VwbRecallBaseModel IdentificadorRegistro { get; set; }
    }
}
