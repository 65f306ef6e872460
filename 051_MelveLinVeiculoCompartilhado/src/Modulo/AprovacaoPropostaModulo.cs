using MelveLin.DTO.Models.Veiculo;
using MelveLin.Fabrica.Chrysler.Modulo;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.VeiculoCompartilhado.Modulo
{
    /// <summary>
    /// Sending a vehicle proposal to managerial approval, and the Salesforce flags of the
    /// dealership the proposal screens read.
    /// </summary>
    public class AprovacaoPropostaModulo : BaseModulo
    {
        public AprovacaoPropostaModulo()
        {
        }

        public AprovacaoPropostaModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
        }

        /// <summary>
        /// Chrysler/Jeep dealerships (brand CHRY or JEEP) whose CHR parameter says they use
        /// Salesforce; false for any other brand.
        /// </summary>
        public bool UtilizaSalesForceChr(int empresa, int revenda, string marca)
        {
            if (marca == "CHRY" || marca == "JEEP")
                return new ChrParametroModulo(DbContext).UtilizaSalesForceChr(empresa, revenda);

            return false;
        }

        /// <summary>
        /// Renault dealerships (brand RENA) whose REN parameter says they use Salesforce; false
        /// for any other brand.
        /// </summary>
        public bool UtilizaSalesForce(int empresa, int revenda, string marca)
        {
            if (marca == "RENA")
                return new RenParametroModulo(DbContext).UtilizaSalesForce(empresa, revenda);

            return false;
        }

        /// <summary>
        /// Puts the proposal in situation '1' (PROPOSTA PENDENTE DE APROVAÇÃO), where the
        /// managerial approval screen finds it; runs in the caller's transaction when given.
        /// </summary>
        public void EnviarParaAprovacao(AprovacaoPropostaModel.EnviarParaAprovacaoModel filtros, IDbTransaction transaction = null)
        {
            string sql = @"UPDATE VEI_PROPOSTA
                              SET SITUACAO = '1'
                            WHERE EMPRESA = :Empresa
                              AND REVENDA = :Revenda
                              AND PROPOSTA = :Proposta";

            DbContext.Execute(sql, new { filtros.Empresa, filtros.Revenda, filtros.Proposta }, transaction);
        }
    }
}
