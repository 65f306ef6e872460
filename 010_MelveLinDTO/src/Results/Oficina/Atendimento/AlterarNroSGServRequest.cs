/*
 * Input to change a service line's SG number: company, dealer, order, entry and new value.
 */
namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class AlterarNroSGServRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public int NroLancamento { get; set; }
        public int NovoValorSg { get; set; }
    }
}
