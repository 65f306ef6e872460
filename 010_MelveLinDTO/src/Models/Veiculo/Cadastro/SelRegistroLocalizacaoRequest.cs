/*
 * Passes the chosen entries as one Selecionados string rather than as a list.
 */
namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    public class SelRegistroLocalizacaoRequest
    {
        public string Selecionados { get; set; }
    }
}
