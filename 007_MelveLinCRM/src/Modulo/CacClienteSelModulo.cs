/*
 * Reads and writes rows of the Cac_cliente_sel table through the database context passed to
 * BaseModulo, mapping each column to a model property by its SQL alias. A single row is addressed
 * by six columns: EMPRESA, REVENDA, PASTA_SELECAO, SELECAO, CLIENTE and CONTADOR. The single-row
 * read, update and delete all filter on that set, while the list read and ObterUltimaSelecao
 * filter only on EMPRESA and REVENDA. Every method takes an optional transaction so callers can
 * group several calls, and the writes report their outcome as a message string rather than a row
 * count.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.CRM;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;

namespace MelveLin.CRM.Modulo
{
    public class CacClienteSelModulo : BaseModulo
    {
        public CacClienteSelModulo() : this(null) { }
	    
        public CacClienteSelModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
        
        /// <summary>
        /// Returns all rows for one EMPRESA and REVENDA pair with no ORDER BY, so the list order is
        /// whatever the database produces.
        /// </summary>
        public List<CacClienteSelModel> ObterListaCacClienteSel(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						PASTA_SELECAO PastaSelecao,
						SELECAO Selecao,
						CLIENTE Cliente,
						EXCLUIDO Excluido,
						RESPOSTA Resposta,
						USUARIO Usuario,
						OBSERVACAO Observacao,
						NRO_TENTATIVAS NroTentativas,
						DTA_TENTATIVA1 DtaTentativa1,
						DTA_TENTATIVA2 DtaTentativa2,
						DTA_TENTATIVA3 DtaTentativa3,
						EMPRESA_ORIGEM EmpresaOrigem,
						REVENDA_ORIGEM RevendaOrigem,
						CHASSI Chassi,
						EMAIL_ENVIADO EmailEnviado,
						CHAVE_SELECIONADA ChaveSelecionada,
						EMPRESA_VENDEDOR EmpresaVendedor,
						REVENDA_VENDEDOR RevendaVendedor,
						VENDEDOR Vendedor,
						CONTADOR Contador,
						TIPO_REVISAO_SERVICO TipoRevisaoServico
					FROM Cac_cliente_sel
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

            // The anonymous object's property names come from the argument names and must match
            // the :empresa and :revenda placeholders, so renaming either argument breaks the
            // binding.
            return DbContext.ObterLista<CacClienteSelModel>(sql, new { empresa, revenda }, transaction);
        }
        /// <summary>
        /// The six key placeholders are bound from identificadorRegistro's properties by name, so
        /// the base model must carry every key value, CONTADOR included.
        /// </summary>
        public CacClienteSelModel ObterRegistroCacClienteSel(CacClienteSelBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
        	string sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						PASTA_SELECAO PastaSelecao,
						SELECAO Selecao,
						CLIENTE Cliente,
						EXCLUIDO Excluido,
						RESPOSTA Resposta,
						USUARIO Usuario,
						OBSERVACAO Observacao,
						NRO_TENTATIVAS NroTentativas,
						DTA_TENTATIVA1 DtaTentativa1,
						DTA_TENTATIVA2 DtaTentativa2,
						DTA_TENTATIVA3 DtaTentativa3,
						EMPRESA_ORIGEM EmpresaOrigem,
						REVENDA_ORIGEM RevendaOrigem,
						CHASSI Chassi,
						EMAIL_ENVIADO EmailEnviado,
						CHAVE_SELECIONADA ChaveSelecionada,
						EMPRESA_VENDEDOR EmpresaVendedor,
						REVENDA_VENDEDOR RevendaVendedor,
						VENDEDOR Vendedor,
						CONTADOR Contador,
						TIPO_REVISAO_SERVICO TipoRevisaoServico
					FROM Cac_cliente_sel 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND PASTA_SELECAO = :PastaSelecao
					AND SELECAO = :Selecao
					AND CLIENTE = :Cliente
					AND CONTADOR = :Contador";
            return DbContext.Obter<CacClienteSelModel>(sql, identificadorRegistro, transaction);
        }
        /// <summary>
        /// All 23 columns, CONTADOR among them, are taken from registro, so the caller must supply
        /// the full key, because nothing here generates it. Errors from Execute are not caught
        /// here, unlike in the update and delete.
        /// </summary>
        public string CriaRegistroCacClienteSel(CacClienteSelModel registro, IDbTransaction transaction = null)
        {
			string sql =  @"INSERT INTO Cac_cliente_sel (
					EMPRESA,
					REVENDA,
					PASTA_SELECAO,
					SELECAO,
					CLIENTE,
					EXCLUIDO,
					RESPOSTA,
					USUARIO,
					OBSERVACAO,
					NRO_TENTATIVAS,
					DTA_TENTATIVA1,
					DTA_TENTATIVA2,
					DTA_TENTATIVA3,
					EMPRESA_ORIGEM,
					REVENDA_ORIGEM,
					CHASSI,
					EMAIL_ENVIADO,
					CHAVE_SELECIONADA,
					EMPRESA_VENDEDOR,
					REVENDA_VENDEDOR,
					VENDEDOR,
					CONTADOR,
					TIPO_REVISAO_SERVICO)
					VALUES (
					:Empresa,
					:Revenda,
					:PastaSelecao,
					:Selecao,
					:Cliente,
					:Excluido,
					:Resposta,
					:Usuario,
					:Observacao,
					:NroTentativas,
					:DtaTentativa1,
					:DtaTentativa2,
					:DtaTentativa3,
					:EmpresaOrigem,
					:RevendaOrigem,
					:Chassi,
					:EmailEnviado,
					:ChaveSelecionada,
					:EmpresaVendedor,
					:RevendaVendedor,
					:Vendedor,
					:Contador,
					:TipoRevisaoServico)";
            int result = DbContext.Execute(sql, registro, transaction);
			// Only the row count decides the message: a count of zero returns the "nothing saved"
			// text instead of throwing.
			if (result>0) {
				return "Registro gravado com sucesso";
			}
			return "Nenhum registro foi gravado";
        }
        /// <summary>
        /// The SET clause also rewrites the key columns, so an update can move a row to a new key.
        /// The WHERE clause locates the row by its old key through the Original-prefixed
        /// placeholders.
        /// </summary>
        public string AlteraRegistroCacClienteSel(CacClienteSelModel registro, CacClienteSelBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
			string sql =  @"UPDATE Cac_cliente_sel SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						PASTA_SELECAO = :PastaSelecao,
						SELECAO = :Selecao,
						CLIENTE = :Cliente,
						EXCLUIDO = :Excluido,
						RESPOSTA = :Resposta,
						USUARIO = :Usuario,
						OBSERVACAO = :Observacao,
						NRO_TENTATIVAS = :NroTentativas,
						DTA_TENTATIVA1 = :DtaTentativa1,
						DTA_TENTATIVA2 = :DtaTentativa2,
						DTA_TENTATIVA3 = :DtaTentativa3,
						EMPRESA_ORIGEM = :EmpresaOrigem,
						REVENDA_ORIGEM = :RevendaOrigem,
						CHASSI = :Chassi,
						EMAIL_ENVIADO = :EmailEnviado,
						CHAVE_SELECIONADA = :ChaveSelecionada,
						EMPRESA_VENDEDOR = :EmpresaVendedor,
						REVENDA_VENDEDOR = :RevendaVendedor,
						VENDEDOR = :Vendedor,
						CONTADOR = :Contador,
						TIPO_REVISAO_SERVICO = :TipoRevisaoServico
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND PASTA_SELECAO = :OriginalPastaSelecao
					AND SELECAO = :OriginalSelecao
					AND CLIENTE = :OriginalCliente
					AND CONTADOR = :OriginalContador";
            try {
				// The combined parameter object must expose both the plain names used in SET and
				// the Original-prefixed names used in WHERE, since one object binds the whole
				// statement.
				var paramRegistro = new CacClienteSelUpdateModel(registro, identificadorRegistro);
				int result = DbContext.Execute(sql, paramRegistro, transaction);
                if (result>0) {
                    return "Registro atualizado com sucesso";
                }
                return "Nenhum registro foi atualizado";
            } 
            catch(Exception ex)
            {
                // Any failure, including a bad parameter binding, is rethrown with status 412 and
                // the full ex.ToString() text, stack trace included, appended to the message.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'Cac_cliente_sel'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412, "");
            }
        }

        public string ExcluiRegistroCacClienteSel(int Empresa,int Revenda,long PastaSelecao,long Selecao,int Cliente, int Contador, IDbTransaction transaction = null)
        {
            string sql = @"DELETE FROM Cac_cliente_sel WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND PASTA_SELECAO = :PastaSelecao
					AND SELECAO = :Selecao
					AND CLIENTE = :Cliente
					AND CONTADOR = :Contador";
			try 
			{
                // A fresh model carries only the six key values. The DELETE references nothing
                // else, so the other properties keep their defaults without effect.
                int rowsAffected = DbContext.Execute(sql, new CacClienteSelModel() { Empresa = Empresa, Revenda = Revenda, PastaSelecao = PastaSelecao , Selecao = Selecao , Cliente = Cliente, Contador = Contador }, transaction);
				if(rowsAffected > 0){
					// The affected count is echoed as is. For example, 1 gives "1 registro(s)
					// excluído(s) com sucesso".
					return  rowsAffected.ToString() + " registro(s) excluído(s) com sucesso";
				}
				else{
					return "Nenhum registro foi excluído.";	
				}
			}
			catch(Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'Cac_cliente_sel'." + ex.ToString(), null, 412, "");
			}
        }
        
        /// <summary>
        /// Only Empresa and Revenda of identificadorRegistro are used, and its other key fields are
        /// ignored. For example, rows with SELECAO 3, 7 and 5 for that pair return 7.
        /// </summary>
        public long ObterUltimaSelecao(CacClienteSelBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
        	string sql = "select MAX(SELECAO) from Cac_cliente_sel WHERE EMPRESA = :Empresa and REVENDA = :Revenda";
        	return DbContext.ObterScalar<long>(sql, identificadorRegistro, transaction);
        }
    }	
}
