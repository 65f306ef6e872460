/*
 * Links a vehicle, given by chassis, to a contact. The Autoshop subclass adds a plate, and
 * Cliente, Usuario and the owner-change confirmation may be left null.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.Atendimento
{
    public class VincularVeiculoAtendimentoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public string Chassi { get; set; }
        public int? Cliente { get; set; }
        public int? Usuario { get; set; }
        public string? ConfirmacaoAlteracaoDeProprietario { get; set; }
    }

    public class VincularVeiculoAtendimentoAutoShopRequest : VincularVeiculoAtendimentoRequest
    {
        public string Placa { get; set; }
    }
}
