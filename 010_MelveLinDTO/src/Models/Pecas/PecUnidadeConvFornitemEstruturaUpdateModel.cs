/*
 * Pairs new row values with the key of the row they replace.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecUnidadeConvFornitemEstruturaUpdateModel
    {
        public PecUnidadeConvFornitemModel NovosDadosRegistro { get; set; }

        public PecUnidadeConvFornitemBaseModel IdentificadorRegistro { get; set; }
    }
}
