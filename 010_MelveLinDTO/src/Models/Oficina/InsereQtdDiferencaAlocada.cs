/*
 * Carrier pairing Quantidade with QtdAlocada for one line keyed by Empresa, Revenda, Contato,
 * NroSolicitacao and NroLancamento; both quantities are doubles.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class InsereQtdDiferencaAlocada
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int NroSolicitacao { get; set; }
        public int NroLancamento { get; set; }
        public double Quantidade { get; set; }
        public double QtdAlocada { get; set; }
    }
}
