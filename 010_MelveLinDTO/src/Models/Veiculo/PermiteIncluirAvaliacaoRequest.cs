/*
 * Input for checking whether a new evaluation may be included for a plate, with optional
 * evaluation and client numbers, an approval-request flag and a prompt text.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;

namespace MelveLin.DTO.Models.Veiculo
{
    public class PermiteIncluirAvaliacaoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public string Placa { get; set; }
        public int? Avaliacao { get; set; }
        public bool SolicitaAprovacao { get; set; }
        public int? Cliente { get; set; }
        public string PerguntaSolicitarIncluirFichaAvaliacao { get; set; }
    }
}
