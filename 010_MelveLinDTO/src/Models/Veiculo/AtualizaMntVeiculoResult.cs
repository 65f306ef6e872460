/*
 * Result of a vehicle update: a MensagemRetorno text, whether data changed, the resulting Situacao
 * and SituacaoBq, and a PrecoConcessionaria that may be null.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class AtualizaMntVeiculoResult
    {
        public string MensagemRetorno { get; set; }
        public bool AlterouDados { get; set; }
        public string Situacao { get; set; }
        public string SituacaoBq { get; set; }
        public decimal? PrecoConcessionaria { get; set; }

    }
}
