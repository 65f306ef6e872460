/*
 * Maintains the service-order revision records in OFI_VW_OS, where a chassis and an emission date
 * together identify one row. GetSelect provides the shared aliased column list, which the list and
 * single-row reads extend with their filters. Before writing, the insert checks through
 * ObterRevisaoVW that no row exists for the same chassis and date. Each read and write method
 * accepts an optional transaction and passes it on to the data context.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Oficina.Modulo
{
    public class OfiVWOSModulo : BaseModulo
    {
        public OfiVWOSModulo(): this(null) { }
        public OfiVWOSModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        public string GetSelect()
        {
            return @"Select CHASSI as Chassi,
                                DTA_EMISSAO as DtaEmissao,
                                USUARIO as Usuario,
                                EMPRESA as Empresa,
                                REVENDA as Revenda,
                                NOME_REVENDA as NomeRevenda,
                                NRO_OS as NroOS,
                                KILOMETRAGEM as Kilometragem,
                                DN
                           from OFI_VW_OS";
        }

        public List<OfiVWOSModel> ObterListaRevisaoVW(string chassi, DbTransaction dbTransaction = null)
        {
            // With CHASSI fixed by the filter, this ordering puts the newest emission date first.
            string sql = GetSelect() + @" where CHASSI = :chassi 
                          order by CHASSI, DTA_EMISSAO DESC";
            return DbContext.ObterLista<OfiVWOSModel>(sql, new { chassi }, dbTransaction);
        }

        public OfiVWOSModel ObterRevisaoVW(string chassi, DateTime dtaEmissao, DbTransaction dbTransaction = null)
        {
            // DTA_EMISSAO is compared for equality, so the date passed must match the stored value
            // exactly.
            string sql = GetSelect() + @" where CHASSI = :chassi 
                            and DTA_EMISSAO = :dtaEmissao";
            return DbContext.Obter<OfiVWOSModel>(sql, new { chassi, dtaEmissao }, dbTransaction);
        }
        public void IncluirRevisaoVW(OfiVWOSModel model, DbTransaction dbTransaction = null)
        {
            // A non-null result means a revision already exists for this chassis and date, so the
            // insert is rejected with status 412 before anything is written.
            if (ObterRevisaoVW(model.Chassi, model.DtaEmissao) != null)
                throw new BeltaroException("Já existe O.S. de revisão nesta data.", null, StatusCodes.Status412PreconditionFailed);
            // A missing chassis is likewise rejected with 412, and the property name is appended
            // to the message.
            if (model.Chassi == null)
                throw new BeltaroException(string.Format("Campo requerido não informado. {0}", nameof(model.Chassi)), null, StatusCodes.Status412PreconditionFailed);

            string sql = @"Insert into OFI_VW_OS 
                             ( CHASSI,
                               DTA_EMISSAO,
                               USUARIO,
                               EMPRESA,
                               REVENDA,
                               NOME_REVENDA,
                               NRO_OS,
                               KILOMETRAGEM,
                               DN )
                            values
                            ( :Chassi,
                              :DtaEmissao,
                              :Usuario,
                              :Empresa,
                              :Revenda,
                              :NomeRevenda,
                              :NroOS,
                              :Kilometragem,
                              :DN )";
            DbContext.Execute(sql, model, dbTransaction);
        }

        public void AlterarRevisaoVW(OfiVWOSModel model, DbTransaction dbTransaction = null)
        {
            // Only the dealership name, order number, mileage and DN are updated. Chassis and date
            // only locate the row, and the user, company and dealership columns stay as inserted.
            string sql = @"Update OFI_VW_OS set
                               NOME_REVENDA = :NomeRevenda,
                               NRO_OS = :NroOS,
                               KILOMETRAGEM = :Kilometragem,
                               DN = :DN
                         where CHASSI = :Chassi
                           and DTA_EMISSAO = :DtaEmissao";
            DbContext.Execute(sql, model, dbTransaction);
        }

        public void ExcluirRevisaoVW(OfiVWOSPadraoModel request, DbTransaction dbTransaction = null)
        {
            // Only the chassis is checked; the date is bound from the request as it is.
            if (request.Chassi == null)
                throw new BeltaroException(string.Format("Campo requerido não informado. {0}", nameof(request.Chassi)), null, StatusCodes.Status412PreconditionFailed);

            string sql = @"Delete from OFI_VW_OS 
                         where CHASSI = :Chassi
                           and DTA_EMISSAO = :DtaEmissao";
            DbContext.Execute(sql, request, dbTransaction);
        }

    }
}
