/*
 * Holds exactly the two arguments that PecItemRevendaUpdateModel's constructor takes: the new data
 * and the key of the record to change.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemRevendaEstruturaUpdateModel
    {
        public PecItemRevendaModel NovosDadosRegistro { get; set; }

        public PecItemRevendaBaseModel IdentificadorRegistro { get; set; }
    }
}
