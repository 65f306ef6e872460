/*
 * Reads and updates the Scania numbering range and the inventory and recompra transaction-type
 * columns of PEC_PARAMETRO, one row per EMPRESA and REVENDA. Both methods run one statement
 * through DbContext with the caller's optional transaction.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Módulo para manipular registros na tabela 'PecParametroScania'
    /// </summary>
    public class PecParametroScaniaModulo : BaseModulo
    {
        /// <summary>
        /// Forwards a null context to the main constructor.
        /// </summary>
        public PecParametroScaniaModulo() : this(default(IMelveLinDbContext)) { }

        public PecParametroScaniaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
      
        /// <summary>Recupera um registro da tabela 'PecParametroScania' </summary>
        public PecParametroScaniaModel ObterRegistroPecParametro(PecParametroScaniaBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = null)
        {
            // Selects only the key and the SCA_ columns, so the model holds just this subset of
            // PEC_PARAMETRO.
            string strSQL = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,						
						SCA_NUM_INICIAL ScaNumInicial,
						SCA_NUM_FINAL ScaNumFinal,						
						SCA_TIPO_TRANSACAO_INVENTARIO ScaTipoTransacaoInventario,
						SCA_TIPO_TRANSACAO_RECOMPRA ScaTipoTransacaoRecompra
					FROM PEC_PARAMETRO 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda";
            return DbContext.Obter<PecParametroScaniaModel>(strSQL, identificadorRegistro, transaction);
        }

        /// <summary> Altera um registro na tabela 'PecParametroScania' </summary>
        public string AlteraRegistroPecParametro(PecParametroScaniaModel registro, PecParametroScaniaBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = null)
        {

            // EMPRESA and REVENDA are rewritten too. The row is found by :OriginalEmpresa and
            // :OriginalRevenda from the update model built from both arguments, so passing
            // different key values moves the row to a new key.
            string strSQL = @"UPDATE PEC_PARAMETRO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						SCA_NUM_INICIAL = :ScaNumInicial,
						SCA_NUM_FINAL = :ScaNumFinal,						
						SCA_TIPO_TRANSACAO_INVENTARIO = :ScaTipoTransacaoInventario,
						SCA_TIPO_TRANSACAO_RECOMPRA = :ScaTipoTransacaoRecompra
					WHERE	
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda";
            try
            {
                if (DbContext.Execute(strSQL, new PecParametroScaniaUpdateModel(registro, identificadorRegistro), transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (System.Exception exception)
            {
                // The caught exception's text is appended to the message, so the original error is
                // kept.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'PEC_PARAMETRO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + exception);
            }
        }
    }
}
