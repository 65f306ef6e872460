/*
 * One result row pairing company, model and revenda with a policy code and its description.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class ObterModeloPoliticaPrecoResponse
    {
        #region Propriedades

        public int Empresa { get; set; }
        public string Modelo { get; set; }
        public int Revenda { get; set; }
        public int PoliticaPreco { get; set; }
        public string DescricaoPolitica { get; set; }

        #endregion
    }
}
