/*
 * Two boolean flags kept together; both are false until set.
 */
namespace MelveLin.DTO.Models.Oficina.Cadastro.CadastroServico
{
    public class ValidaTipoRequisicaoOfiCadastroServicoModel
    {
        public bool FornecedorValorCusto { get; set; }
        public bool SolicitacaoObrigServterc { get; set; }
    }
}
