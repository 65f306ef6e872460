/*
 * Input for checking a service visit: company, dealer, chassis, customer and user codes, with a
 * campaign list, plate, contact and the reply about linking vehicle and contact.
 */
using MelveLin.DTO.Models.CRM;

namespace MelveLin.DTO.Responses.Faturamento
{
    public class VerificaAtendimentoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Chassi { get; set; }
        public int Cliente { get; set; }
        public int Usuario { get; set; }
        public List<DadosCampanhaAtualizacaoModel> Campanhas { get; set; }
        public string RespostaAssociarVeiculoContato { get; set; }
        public string Placa { get; set; }
        public string Contato { get; set; }
    }
}
