/*
 * Reads and updates per-dealer settings in GER_REVENDA, looked up by company and dealer codes
 * (EMPRESA, REVENDA) or by client code. Each method builds one SQL statement with colon-prefixed
 * placeholders and hands it, with an anonymous object supplying the values, to the inherited
 * DbContext helpers. Column aliases in the SELECT lists are named after the model properties the
 * rows are mapped into. Apart from that DbContext, the methods share no state and need no call
 * order. Methods that take an optional transaction pass it through, so they can run inside a
 * caller's transaction; AtualizaLoginRaioX is the only write.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Extensions;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Geral.Modulos
{
    public partial class GerRevendaModulo : BaseModulo
    {


        /// <summary>
        /// Returns null when the logged-in and selected dealer codes are equal. Otherwise it
        /// returns the selected client's code and that client's name from FAT_CLIENTE. For example,
        /// 5 and 5 gives null, while 5 and 7 runs the name query.
        /// </summary>
        public ValidaFornecedorComRevendaResult ValidaFornecedorComRevenda(int revendaLogada, int revendaSelecionada, int codClienteRevendaSelecionada)
        {
            ValidaFornecedorComRevendaResult lDados = new ValidaFornecedorComRevendaResult();

            if (revendaLogada == revendaSelecionada)
            {
                return null;
            }

            // The anonymous object's property name must match the :codClienteRevendaSelecionada
            // placeholder. Renaming the method parameter renames the property and breaks the
            // binding, and the same rule applies to every query here.
            lDados.NomeRevenda = this.DbContext.Obter<string>(
                "select NOME from FAT_CLIENTE fc WHERE CLIENTE = :codClienteRevendaSelecionada",
                new { codClienteRevendaSelecionada });

            lDados.CodClienteRevenda = codClienteRevendaSelecionada;
            
            return lDados;
        }

        /// <summary>
        /// Metodo para consultar a revenda 2s apartir do cliente.
        /// </summary>
        /// <param name="cliente">cliente da venda</param>
        /// <returns>retorna o valor da revenda 2s</returns>
        public char? RetornaRevenda2S(int cliente)
        {
            // The inner join on both EMPRESA and REVENDA means a dealer with no TOY_PARAMETRO row
            // yields no REVENDA_2S value. The interpolated string has no holes, so the client
            // value reaches the query only through :cliente.
            string query = $@" SELECT REVENDA_2S 
                                 FROM GER_REVENDA GR 
                                 INNER JOIN TOY_PARAMETRO TP ON (GR.EMPRESA = TP.EMPRESA 
                                              AND GR.REVENDA = TP.REVENDA) 
                                 WHERE GR.CLIENTE =  :cliente";

            // The single-character flag is read as a nullable char.
            return this.DbContext.ObterScalar<char?>(query, new { cliente });
        }


        public DadosRevendaModel RetornaClienteComRazaoSocial(int empresa, int revenda)
        {
            // The aliases Cliente and RazaoSocial fill DadosRevendaModel.
            // RetornaInformacoesRevendas fills the same model from a different set of columns.
            string query = $@" SELECT CLIENTE Cliente, RAZAO_SOCIAL RazaoSocial
                            FROM GER_REVENDA 
                            WHERE EMPRESA = :empresa
                              AND REVENDA = :revenda ";

            return this.DbContext.Obter<DadosRevendaModel>(query, new {empresa, revenda });
        }


        public ParamsHumanus RetornaParamsHumanus(int empresa, int revenda)
        {
            // The aliases UrlModulo, AliasName, UserName and Password must match the ParamsHumanus
            // property names to be mapped.
            string query =
                $@"SELECT URL_MODULO_HUMANUS UrlModulo,
                                ALIAS_HUMANUS AliasName,      
                                USUARIO_HUMANUS UserName,    
                                SENHA_HUMANUS Password       
                         FROM   GER_REVENDA         
                         WHERE  EMPRESA = :empresa  
                         AND    REVENDA = :revenda";
                    
            return this.DbContext.Obter<ParamsHumanus>(query, new { empresa, revenda });
        }

        public ConsultaParametrosPisCofinsModel ConsultaParametrosPisCofins(int empresa, int revenda)
        {
            // Nine PIS/COFINS-related columns of one dealer row are read, each aliased to its
            // property on ConsultaParametrosPisCofinsModel.
            string query = $@"select				
					   PCT_PIS_USADOS PctPisUsados, 
					   PCT_COFINS_USADOS PctCofinsUsados,  
                       PCT_PIS PctPis, 
					   PCT_COFINS PctCofins,                
                       IPI_BASE_PIS IpiBasePis,                       
                       SOMA_FRETEPF_ICMRET SomaFretepfIcmret, 
					   ESTPECAS_ST EstpecasSt,   
                       MARCA Marca, 
					   LUCRO_PRESUMIDO LucroPresumido     
                  from GER_REVENDA 
				  WHERE EMPRESA = :empresa
					AND REVENDA = :revenda ";

            var lDados = this.DbContext.Obter<ConsultaParametrosPisCofinsModel>(query, new { empresa, revenda });

            return lDados;
        }

        /// <summary>
        /// Metodo para obter o login do Raio X
        /// </summary>
        public string ObterLoginRaioX(int empresa, int revenda)
        {
            string lComandoSql = @"SELECT 
	                            RAIO_X_LOGIN 
                            FROM 
	                            ger_revenda
                            WHERE 
	                            empresa = :empresa
                            AND 
	                            revenda = :revenda";


            // This reads the same RAIO_X_LOGIN column that AtualizaLoginRaioX writes.
            return DbContext.ObterScalar<string>(lComandoSql, new { empresa, revenda });
        }

        public void AtualizaLoginRaioX(int empresa, int revenda, string usuario)
        {
            // Every row matching the company and dealer pair is updated. If no row matches,
            // nothing changes, and no affected-row count is inspected.
            string lComandoSql = @"UPDATE ger_revenda 
                        SET RAIO_X_LOGIN = :usuario 
                        WHERE EMPRESA = :empresa AND REVENDA = :revenda";

            DbContext.Execute(lComandoSql, new { empresa, revenda, usuario });
        }

        /// <summary>
        /// Método que obtém os parâmetros do SMS para envio de mensagem via SMS.
        /// </summary>
        /// <param name="empresa">Empresa código</param>
        /// <param name="revenda">Revenda código</param>
        /// <param name="transaction">Transação Atual</param>
        /// <returns>Um model de Parâmetros do SMS que está configurado na Revenda Selecionada</returns>
        public ParametrosSMSModel ObterDadosSMS(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string query = @"
                        SELECT
                            USUARIO_SMS Usuario,
                            SENHA_SMS Senha,
                            TOKEN_SMS Token
                        FROM GER_REVENDA
                        WHERE EMPRESA = :Empresa
                          AND REVENDA = :Revenda
                        ";

            // The placeholders are :Empresa and :Revenda, so the anonymous object uses capitalised
            // property names to match them.
            return this.DbContext.Obter<ParametrosSMSModel>(query, new { Empresa = empresa, Revenda = revenda }, transaction: transaction);
        }

        /// <summary>
        /// Verifica se a revenda usa POS CONNECT
        /// </summary>
        /// <param name="empresa">Código da empresa</param>
        /// <param name="revenda">Código da Revenda</param>
        /// <returns>True caso a revenda usa POS CONNECT e False caso contrário.</returns>
        public bool UsaPosConnect(int empresa, int revenda)
        {
            // coalesce turns a null USA_POSCONECT into 'N' before the value reaches C#.
            string query = @"SELECT coalesce(USA_POSCONECT, 'N')
                          FROM GER_REVENDA
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda";

            // Only the exact string "S" gives true, and 'N', lowercase or any other value gives
            // false. Calling Equals on the literal also avoids an exception if the scalar comes
            // back null.
            return "S".Equals(this.DbContext.ExecuteScalar<string>(query, new {empresa, revenda}));
        }

        /// <summary>
        /// Verifica o parametro imprime NF de ajuste inventario na tabela ger_revenda
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="transaction">Transacao Atual</param>
        /// <returns>Retorna N ou S. E se não encontra o parametro nada é retornado</returns>
        public char? VerificaParametroImprimeNfAjusteInv(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // The flag is returned as char?, expected to be 'S' or 'N' per the summary. The
            // optional transaction is forwarded unchanged.
            return this.DbContext.ObterScalar<char?>(
                "SELECT IMPRIME_NF_AJUSTE_INV FROM GER_REVENDA WHERE EMPRESA = :Empresa AND REVENDA = :Revenda",
                new { Empresa = empresa, Revenda = revenda }, transaction: transaction);
        }

        public List<DadosRevendaModel> RetornaInformacoesRevendas(int empresa, IDbTransaction transaction = null)
        {
            string query = $@" SELECT REVENDA Revenda,
                                        NOME_FANTASIA NomeFantasia,
                                        CLIENTE Cliente
                                 FROM GER_REVENDA 
                                 WHERE EMPRESA = :empresa
                                    ORDER BY REVENDA";

            // Rows come back ordered by REVENDA ascending. The call passes buffered: true and
            // forwards the caller's transaction, if one is given.
            return this.DbContext.ObterLista<DadosRevendaModel>(query, new {empresa}, transaction: transaction, buffered:true);
        }
    }

}
