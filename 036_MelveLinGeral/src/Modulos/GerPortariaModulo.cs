/*
 * Writes and removes GER_PORTARIA entries for direct sales, always within the transaction the
 * caller passes as conexao.
 */
namespace MelveLin.Geral.Modulos
{
    using MelveLin.DTO.Models.Financeiro.Compartilhado;
    using MelveLin.Infra.Interfaces;
    using MelveLin.Infra.Modulos;
    using System.Data;

    public class GerPortariaModulo : BaseModulo
    {
        public GerPortariaModulo() : this(null) { }
        public GerPortariaModulo(IMelveLinDbContext _dbContext) : base(_dbContext) { }

        /// <summary>
        /// Copies title data from retornoFinTitulo into a new row with SITUACAO fixed to 'N'. The
        /// title's Revenda fills both REVENDA and REVENDA_TITULO, ValTitulo goes into
        /// VAL_PAGAMENTO, and the operation and counter come from the caller.
        /// </summary>
        public void InsertVendaDireta(IDbTransaction conexao, int operacao, int count, FinTituloModel retornoFinTitulo)
        {
            string sql = @"
                                insert into GER_PORTARIA 
                             (EMPRESA, REVENDA, OPERACAO, CONTADOR, TITULO, DUPLICATA, CLIENTE, 
                              TIPO, VAL_PAGAMENTO, SITUACAO, REVENDA_TITULO, PROPOSTA) 
                            values (:Empresa,:Revenda,:operacao,:count,:Titulo,:Duplicata,
                            :Cliente,:Tipo,:ValTitulo,'N',:Revenda,:Proposta)";

            DbContext.Execute(sql, new { retornoFinTitulo.Empresa, retornoFinTitulo.Revenda, operacao, count, retornoFinTitulo.Titulo, retornoFinTitulo.Duplicata, retornoFinTitulo.Cliente, retornoFinTitulo.Tipo, retornoFinTitulo.ValTitulo, retornoFinTitulo.Proposta }, conexao);
        }

        /// <summary>
        /// Removes every GER_PORTARIA row of the proposal for that Empresa and Revenda, whatever
        /// its operation or counter.
        /// </summary>
        public void DeleteVendaDireta(int empresa, int revenda, int proposta, IDbTransaction conexao)
        {
            string sql = @"delete from GER_PORTARIA 
                             where EMPRESA  = :empresa 
                               and REVENDA  = :revenda
                               and PROPOSTA = :proposta";

            DbContext.Execute(sql, new { empresa = empresa, revenda = revenda, proposta = proposta }, conexao);
        }

    }
}
