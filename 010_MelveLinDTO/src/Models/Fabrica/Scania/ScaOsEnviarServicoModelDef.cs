/*
 * Service line to send: sequence, action, request and entry numbers, with no item fields.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaOsEnviarServicoModel
    {
        public long Sequencia { get; set; }
        public int Acao { get; set; }
        public int NroSolicitacao { get; set; }
        public int NroLancamento { get; set; }
    }
}
