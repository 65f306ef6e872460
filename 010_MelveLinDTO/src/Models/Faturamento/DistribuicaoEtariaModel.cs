/*
 * Counts one age band for one-char Sexo; an element of AtendimentoTotalModel.DistribuicaoEtaria.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class DistribuicaoEtariaModel
    {
        public string Distribuicao { get; set; }
        public char Sexo { get; set; }
        public int Quantidade { get; set; }
    }
}
