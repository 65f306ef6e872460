/*
 * Request carrying company, dealer and situation codes; each defaults to 0.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaOrdemDeServicoIniTelaRequesModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Situacao { get; set; }
    }
}
