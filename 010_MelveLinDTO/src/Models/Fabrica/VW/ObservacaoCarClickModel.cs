/*
 * Adds the Nome and Exibe strings to the VwbVeicSitecarclickModel record it inherits, so it also
 * carries Empresa, Veiculo, DataHora, Usuario, Observacao and ExibeCarclick.
 */
namespace MelveLin.DTO.Models.Fabrica.VW;

public class ObservacaoCarClickModel : VwbVeicSitecarclickModel
{
    public string Nome { get; set; }
    public string Exibe { get; set; }
}
