using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.DTO.Interfaces.Fabrica.Selrozo
{
    /// <summary>
    /// Selrozo event list. Gravar returns an int, and the Revert and Save methods each take the
    /// vehicle situation request.
    /// </summary>
    public interface IToyListaEventosModulo
    {
        void AtualizaStatusEventosAnteriores(ToyListaEventosAtualizaStatusModel model);
        void GeraEventoRevertRetailWithoutOrder(ValidaSituacaoVeiculoRequest request);
        void GeraEventoSaveRetailWithoutOrder(ValidaSituacaoVeiculoRequest request);
        int GravarToyListaEventos(ToyListaEventosModel model);
        void ValidaSituacaoVeiculo(ValidaSituacaoVeiculoRequest request);
    }
}
