/*
 * AlterarServicoRequest holds the keys, and RealizaAlterarServicoRequest inherits them and adds
 * the selected ServicoSelecionadoModel.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class RealizaAlterarServicoRequest : AlterarServicoRequest
    {
        public ServicoSelecionadoModel Servico { get; set; }
    }

    public class AlterarServicoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public int NroLancamento { get; set; }
        public int Usuario { get; set; }
    }
}
