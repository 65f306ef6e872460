/*
 * Bundles a Revenda number with a service model and a service-specification code model into one
 * object.
 */
using MelveLin.DTO.Models.Fabrica.Scania;

namespace MelveLin.DTO.Models.Oficina.Cadastro.CadastroServico
{
    public class CadastroServicoModel
    {

        public int Revenda { get; set; }
        public CadastroOfiServicoModel ServicoModel { get; set; }

        public ScaServicoEspecificacaoCodModel ServicoEspecificacaoModel { get; set; }
    }
}
