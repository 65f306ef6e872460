using Newtonsoft.Json;

namespace MelveLin.DTO.Results.Mobile
{
    /// <summary>
    /// Photo of a stock vehicle, with its cover flag as stored in the database.
    /// </summary>
    public class MobFotoCapaVeiculoEstoqueModel
    {
        /// <summary>
        /// ID da foto
        /// </summary>
        public long IdFoto { get; set; }

        /// <summary>
        /// Valor da Capa no banco de dados
        /// </summary>
        public int CapaBD { get; set; }

        /// <summary>
        /// Indica se a foto é a capa (1) ou não (0)
        /// </summary>
        public bool Capa => CapaBD == 1;
    }
}
