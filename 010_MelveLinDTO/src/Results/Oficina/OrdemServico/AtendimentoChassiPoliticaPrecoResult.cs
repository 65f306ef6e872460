/*
 * Plate and chassis of a service-call vehicle with its optional price policy.
 */
namespace MelveLin.DTO.Results.Oficina.OrdemServico
{
    public class AtendimentoChassiPoliticaPrecoResult
    {
        public string Placa { get; set; }
        public string Chassi { get; set; }
        public int? PoliticaPreco { get; set; }
    }
}
