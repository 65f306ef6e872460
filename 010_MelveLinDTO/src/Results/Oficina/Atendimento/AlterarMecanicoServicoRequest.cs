/*
 * Input to reassign a service line's mechanic: company, dealer, order and entry numbers, new
 * mechanic and acting user.
 */
namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class AlterarMecanicoServicoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int MecanicoNovo { get; set; }
        public int Usuario { get; set; }
        public int NroOs { get; set; }
        public int NroLancamento { get; set; }
    }
}
