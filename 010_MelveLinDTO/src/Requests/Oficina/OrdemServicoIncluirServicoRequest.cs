/*
 * Adds a MaoDeObra service to order NroOs within an attendance. QtdHoras is a double, Periodico is
 * a flag, and NroSolicitacao is the only optional field.
 */
namespace MelveLin.DTO.Requests.Oficina
{
    public class OrdemServicoIncluirServicoRequest
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }
        
        public long Contato { get; set; }
        
        public int NroOs { get; set; }

        public int Usuario { get; set; }

        public string MaoDeObra { get; set; }

        public bool Periodico { get; set; }

        public double QtdHoras { get; set; }

        public int? NroSolicitacao { get; set; }

        public int ServicoSolicitadoSituacao { get; set; }

        public int NroLancamento { get; set; }
    }
}
