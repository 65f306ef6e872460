using MelveLin.DTO.Models.VeiculoCompartilhado;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Classe responsável por representar um VeiPropostaEstruturaUpdateModel.
    /// </summary>
    public class VeiPropostaEstruturaUpdateModel
    {
        /// <summary>
        /// Propriedade do registro que contém os novos dados para atualização.
        /// </summary>
        public VeiPropostaModel NovosDadosRegistro { get; set; }

        /// <summary>
        /// Propriedade do registro que contém os dados originais.
        /// </summary>
        public VeiPropostaBaseModel IdentificadorRegistro { get; set; }

    }
}
