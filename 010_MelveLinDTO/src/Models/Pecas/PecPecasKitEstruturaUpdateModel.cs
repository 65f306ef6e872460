/*
 * Pairs new kit row values with the key of the row being replaced.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecPecasKitEstruturaUpdateModel
    {
        public PecPecasKitModel NovosDadosRegistro { get; set; }
        public PecPecasKitBaseModel IdentificadorRegistro { get; set; }
    }
}
