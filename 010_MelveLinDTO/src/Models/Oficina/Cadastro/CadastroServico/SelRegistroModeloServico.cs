/*
 * Pairs an Empresa number with the Selecionados string as one object.
 */
namespace MelveLin.DTO.Models.Oficina.Cadastro.CadastroServico
{
    public class SelRegistroModeloServico
    {
        public int Empresa { get; set; }
        public string Selecionados { get; set; }
    }
}
