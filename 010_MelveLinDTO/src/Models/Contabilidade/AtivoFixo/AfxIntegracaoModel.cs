/*
 * Integration record adding Contato, Ordem and the Baixa and Aquisicao field groups to the Empresa
 * and Revenda inherited from BaseIntegracaoModel.
 */
namespace MelveLin.DTO.Models.Contabilidade.AtivoFixo
{
    public class AfxIntegracaoModel : BaseIntegracaoModel
    {
        public long Contato { get; set; }
        public int Ordem { get; set; }
        public long? BemBaixa { get; set; }
        public int? AgregadoBaixa { get; set; }
        public int? TipoMovimentoBaixa { get; set; }
        public int? RevendaAquisicao { get; set; }
        public long? BemAquisicao { get; set; }
        /// <summary>
        /// AgregadoAquisicao is a non-nullable long, so an unset value is 0 rather than null.
        /// </summary>
        public long AgregadoAquisicao { get; set; }
        public int? TipoMovimentoAquisicao { get; set; }
        public long? ContaPatrimonialAquisicao { get; set; }
        public int? CentroCustoAquisicao { get; set; }

    }
}
