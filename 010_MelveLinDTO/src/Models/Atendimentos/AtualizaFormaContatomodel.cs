/*
 * Pairs a service key (Empresa, Revenda, Contato) with one FormaContato code.
 */
namespace MelveLin.DTO.Models.Atendimentos
{
    public class AtualizaFormaContatomodel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int FormaContato { get; set; }
    }
}
