/*
 * Groups four results into one object: ObterVeiculoChassiResult data plus three other models. Any
 * of them may be null.
 */
using MelveLin.DTO.Models.Faturamento;

namespace MelveLin.DTO.Models.Oficina
{
    public class PlacaChassiChangeAgendaResult
    {
        public ObterVeiculoChassiResult Dados { get; set; }

        public AvisoPassagemModel AvisoPassagem { get; set; }

        public MostraRecallModel MostraRecall { get; set; }

        public ControleTelaTrocaVeiculos ControleInputVisiveis { get; set; }
    }
}
