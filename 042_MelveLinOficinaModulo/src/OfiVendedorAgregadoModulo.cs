/*
 * Manages the salespeople attached to a contact in OFI_VENDEDOR_AGREGADO. Two reads return code
 * and name pairs ordered by name: one fetches the name through a correlated subquery on
 * FAT_VENDEDOR, the other through a join with it. The update replaces a contact's whole set inside
 * one transaction. It deletes every existing link and then inserts one row per code in a
 * comma-separated list.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Oficina.Modulo
{
    public class OfiVendedorAgregadoModulo : BaseModulo, IOfiVendedorAgregadoModulo
    {
        public OfiVendedorAgregadoModulo(): this(null) { }
        public OfiVendedorAgregadoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
        
        public List<Agregados> ObterVendedoresAgregados(int empresa, int revenda, int contato)
        {
            // The subquery yields a null name when FAT_VENDEDOR has no matching salesperson,
            // whereas the join in ObterVendedoresAgregadosOs drops such rows.
            string sql = "select VA.VENDEDOR Codigo," + 
                        "\t          ( Select Nome From FAT_VENDEDOR Where Empresa = VA.EMPRESA and Revenda = VA.REVENDA and Vendedor = VA.VENDEDOR ) Nome " +
                        "       from OFI_VENDEDOR_AGREGADO VA" +
                        "       where EMPRESA = :empresa " +
                        "         and REVENDA = :revenda " +
                        "         and CONTATO = :contato" +
                        "       Order by Nome";

            return DbContext.ObterLista<Agregados>(sql, new { empresa, revenda, contato });
        }

        public List<Agregados> ObterVendedoresAgregadosOs(int empresa, int revenda, long contato)
        {
            return DbContext.ObterLista<Agregados>(@"SELECT VA.VENDEDOR Codigo,
                                                            VE.NOME Nome 
                                                       from OFI_VENDEDOR_AGREGADO VA, 
                                                            FAT_VENDEDOR VE 
                                                      where VA.EMPRESA = :empresa
                                                        and VA.REVENDA = :revenda 
                                                        and VA.CONTATO = :contato
                                                        and VE.EMPRESA = VA.EMPRESA
                                                        and VE.REVENDA = VA.REVENDA
                                                        and VE.VENDEDOR = VA.VENDEDOR 
                                                      order by VE.NOME",
                new {empresa, revenda, contato});
        }

        public string InsereDeletaSelRegistroVendedoresAgregados(AtualizaVendedoresAgregados request, IDbTransaction transaction = null)
        {
            // A transaction is started only when none is passed, but the commit and rollback below
            // run on it either way.
            if (transaction == null)
                transaction = DbContext.IniciaTransacao();
            try
            {
                var sql = @"DELETE from OFI_VENDEDOR_AGREGADO
                                     where EMPRESA = :Empresa
                                       and REVENDA = :Revenda
                                       and CONTATO = :Contato";
                DbContext.Execute(sql, new {request.Empresa, request.Revenda, request.Contato}, transaction);

                // A null or empty list skips the inserts, so after the delete runs the contact has
                // no linked salespeople.
                if (!string.IsNullOrEmpty(request.VendedoresSelecionados))
                    foreach (string vendedor in request.VendedoresSelecionados.Split(','))
                    {
                       // Given 12,7 this inserts rows for salespeople 12 and 7. A non-numeric
                       // entry makes int.Parse throw, which rolls back the delete as well.
                       DbContext.Execute(@"Insert into OFI_VENDEDOR_AGREGADO (EMPRESA, REVENDA, CONTATO, VENDEDOR)
                                                               values (:Empresa, :Revenda, :Contato, :Vendedor)",
                            new {request.Empresa, request.Revenda, request.Contato, Vendedor = int.Parse(vendedor)}, transaction);
                    }

                DbContext.FazCommit(transaction);

                return "Registro de Vendedores Agregados atualizados.";
            }
            catch
            {
                // Every failure is reported with the same generic message and status 412, and the
                // original exception is not passed on.
                DbContext.FazRollback(transaction);
                throw new BeltaroException("Erro ao atualizar registro vendedores agregados.", null, StatusCodes.Status412PreconditionFailed);
            }
        }
    }
}
