/*
 * Eight unvalidated request values. The amounts are double here, while the payment models use
 * decimal for Valor.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiFormaPagamentoOnlineRequest
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Contato { get; set; }

        public int Cliente { get; set; }

        public string TipoAtendimento { get; set; }

        public string TipoServicoOS { get; set; }

        public double ValorTotal { get; set; }

        public double ValorCond { get; set; }
    }
}
