/*
 * Manages the link between revision-contract part rows and the part requests that use them. It can
 * check whether a link exists, rewrite a link with a new status and request data, or clear links
 * back to status 'AB' with every link column null, either for one kit or for a whole contact. Once
 * a row is cleared, its PECA_SOL_CONTATO is null, so both existence checks stop finding it.
 */
using System.Data;
using Dapper;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;


namespace MelveLin.Oficina.Modulo
{
    public class OfiContratoRevisaoPecaModulo : BaseModulo
    {
        public OfiContratoRevisaoPecaModulo() : this(null) { }

        public OfiContratoRevisaoPecaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        public bool ExisteRegistro(int pEmpresa,
                                   int pRevenda,
                                   long pContato,
                                   int pNroSolicitacao,
                                   int pItem,
                                   int pKit,
                                   IDbTransaction transaction = null)
        {
            // Delegates to the base ExisteRegistro with the table name and a condition keyed on
            // the request's contact and number, the stock item and the kit. Placeholders follow
            // the anonymous object's names (Item, Contato, NroSolicitacao), not the method's
            // parameter names.
            return base.ExisteRegistro(
                "OFI_CONTRATO_REVISAO_PECA",
                $@"EMPRESA = :Empresa 
                    and REVENDA = :Revenda 
                    and ITEM_ESTOQUE = :Item 
                    and PECA_SOL_CONTATO = :Contato 
                    and PECA_SOL_NRO_SOLICITACAO = :NroSolicitacao 
                    and KIT = :Kit",
                new
                {
                    Empresa = pEmpresa,
                    Revenda = pRevenda,
                    Contato = pContato,
                    NroSolicitacao = pNroSolicitacao,
                    Item = pItem,
                    Kit = pKit
                },
                transaction);
        }
        /// <summary>
        /// Binds registro's properties by name, so it must expose Status, DtaUtilizacao, the five
        /// PecaSol fields, Empresa, Revenda, Contato and NroSolicitacao. The WHERE matches every
        /// row currently linked to that contact and request, across all items and kits, so each of
        /// them gets the same new status and link values.
        /// </summary>
        public void AlteraVinculo(OfiContratoRevisaoPecaAlteracaoModel registro, IDbTransaction transaction = null)
        {
            
            string query = "Update OFI_CONTRATO_REVISAO_PECA Set" +
                            @"
                                STATUS = :Status,
                                DTA_UTILIZACAO = :DtaUtilizacao,
                                PECA_SOL_EMPRESA = :PecaSolEmpresa,
                                PECA_SOL_REVENDA = :PecaSolRevenda,
                                PECA_SOL_CONTATO = :PecaSolContato,
                                PECA_SOL_NRO_SOLICITACAO = :PecaSolNroSolicitacao,
                                PECA_SOL_NRO_LANCAMENTO = :PecaSolNroLancamento
                            Where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and PECA_SOL_CONTATO = :Contato
                                and PECA_SOL_NRO_SOLICITACAO = :NroSolicitacao";
            this.DbContext.Execute(query, registro, transaction);
        }
        /// <summary>
        /// Clears only the rows of the given kit whose link points to the contact, whatever their
        /// request number. Matching uses the contract row's own EMPRESA and REVENDA.
        /// </summary>
        public void RemoverKitContratado(int empresa, int revenda, long contato, int kit, IDbTransaction transaction = null)
        {
            string query = @"Update OFI_CONTRATO_REVISAO_PECA 
                            set STATUS = 'AB',
                                DTA_UTILIZACAO   = null,
                                PECA_SOL_EMPRESA = null,
                                PECA_SOL_REVENDA = null,
                                PECA_SOL_CONTATO = null,
                                PECA_SOL_NRO_SOLICITACAO = null,
                                PECA_SOL_NRO_LANCAMENTO = null
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and PECA_SOL_CONTATO = :contato
                            and KIT = :kit";

            this.DbContext.Execute(query, new { empresa, revenda, contato, kit }, transaction);
        }
        public void RemoveVinculoContratoPeca(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            // Unlike RemoverKitContratado, this matches on the linked PECA_SOL_EMPRESA and
            // PECA_SOL_REVENDA instead of the row's own EMPRESA and REVENDA. It clears every kit
            // and request linked to the contact.
            string removerLimparVinculo =
                                 @"UPDATE 
                                     OFI_CONTRATO_REVISAO_PECA 
                                   SET 
                                   STATUS = 'AB', 
                                   DTA_UTILIZACAO = NULL, 
                                   PECA_SOL_EMPRESA = NULL, 
                                   PECA_SOL_REVENDA = NULL, 
                                   PECA_SOL_CONTATO = NULL, 
                                   PECA_SOL_NRO_SOLICITACAO = NULL, 
                                   PECA_SOL_NRO_LANCAMENTO = NULL 
                                   WHERE 
                                   PECA_SOL_EMPRESA = :empresa
                                   AND PECA_SOL_REVENDA = :revenda
                                   AND PECA_SOL_CONTATO = :contato ";

            this.DbContext.Execute(removerLimparVinculo, new { empresa, revenda, contato }, transaction);
        }
        /// <summary>
        /// Uses the same criteria as ExisteRegistro but through a COUNT, and is true when at least
        /// one row matches. No transaction is passed to this query.
        /// </summary>
        public bool ItemPertenceContrato(int empresa, int revenda, int item, int contato, int solicitacao, int kit)
        {
            string query = @"
        SELECT COUNT(1)
        FROM OFI_CONTRATO_REVISAO_PECA
        WHERE EMPRESA =:empresa
          AND REVENDA =:revenda
          AND ITEM_ESTOQUE =:item
          AND PECA_SOL_CONTATO =:contato
          AND PECA_SOL_NRO_SOLICITACAO =:solicitacao
          AND KIT =:kit";

            return this.DbContext.ObterScalar<int>(query,
                new { empresa, revenda, item, contato, solicitacao, kit }) > 0;

        }

    }
}
