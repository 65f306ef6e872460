/*
 * Sets the status of one revision contract, identified by Empresa, Revenda, cliente, chassi and
 * contrato, with a single UPDATE. The update runs in the caller's transaction when one is given.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;
using Dapper;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;


namespace MelveLin.Oficina.Modulo
{
    public class OfiContratoRevisaoModulo : BaseModulo
    {
        public OfiContratoRevisaoModulo() : this(null) { }
        public OfiContratoRevisaoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        public void AtualizaStatusContratoRevisao(int empresa, int revenda, int? cliente, string chassi, long? contrato, string status, IDbTransaction transaction = null)
        {

            #region QueryUpdate
            // All five key columns must match. A null cliente, chassi or contrato compares as
            // unknown with =, so no row is updated and no error is raised.
            string query = @" UPDATE OFI_CONTRATO_REVISAO 
                        SET STATUS = :status
                        WHERE EMPRESA = :empresa
                            AND REVENDA = :revenda
                            AND CLIENTE = :cliente
                            AND CHASSI = :chassi
                            AND CONTRATO = :contrato ";
            #endregion QueryUpdate

            this.DbContext.Execute(query, new { empresa, revenda, cliente, chassi, contrato, status }, transaction);
        }

    }
}
