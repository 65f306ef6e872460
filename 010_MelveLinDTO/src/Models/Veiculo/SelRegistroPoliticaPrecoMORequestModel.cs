using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Paged selection of price policies for one company; neither field is validated.
    /// </summary>
    public class SelRegistroPoliticaPrecoMORequestModel : BuscaSelRegistro
    {
        /// <summary>
        /// cod da empresa
        /// </summary>
        public int Empresa { get; set; }

        /// <summary>
        /// cod da PoliticaPreco
        /// </summary>
        public int PoliticaPreco { get; set; }
    }

}
