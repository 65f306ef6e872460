namespace MelveLin.DTO.Models.Oficina.Cadastro.CadastroServico
{
    public class GerAlertaServicoUpdateModel
    {
    }
}
