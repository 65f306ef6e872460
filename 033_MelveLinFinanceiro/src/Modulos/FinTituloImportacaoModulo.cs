/*
 * Reads, inserts, updates and deletes rows of FIN_TITULO_IMPORTACAO through the DbContext
 * inherited from BaseModulo, using SQL with colon-prefixed named parameters filled from objects
 * whose property names match the placeholders. A row is located by seven columns: EMPRESA,
 * REVENDA, TIPO, BANCO, NOSSO_NUMERO, CPF_CNPJ and CODIGO_BARRA. The list method filters on the
 * first two, the lookup method adds the others only when they are set, and update and delete
 * require all seven to match. Each method takes an optional transaction so a caller can run
 * several of them in one unit of work. Write methods turn the affected-row count into a Portuguese
 * status message.
 */
using MelveLin.DTO.Models.Financeiro.MelveLin.DTO.Models.FinTituloImportacaoModel;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Financeiro.Modulos
{
    public class FinTituloImportacaoModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the context constructor with null, leaving it to BaseModulo to decide what a
        /// null context means.
        /// </summary>
        public FinTituloImportacaoModulo() : this(null)
        {
        }

        public FinTituloImportacaoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Each column is aliased to the FinTituloImportacaoModel property of the same name, which
        /// is what lets ObterLista map rows to the model.
        /// </summary>
        public List<FinTituloImportacaoModel> ObterListaFinTituloImportacao(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string query = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						TIPO Tipo,
						BANCO Banco,
						NOSSO_NUMERO NossoNumero,
						CPF_CNPJ CpfCnpj,
						CODIGO_BARRA CodigoBarra,
						DTA_IMPORTACAO DtaImportacao,
						USUARIO_IMPORTACAO UsuarioImportacao,
						DTA_PAGAMENTO DtaPagamento,
						OCORRENCIA_BANCO OcorrenciaBanco,
						EMPRESA_TITULO EmpresaTitulo,
						REVENDA_TITULO RevendaTitulo,
						TITULO Titulo,
						DUPLICATA_TITULO DuplicataTitulo,
						CLIENTE_TITULO ClienteTitulo,
						TIPO_TITULO TipoTitulo,
						VALOR Valor,
						LINHA_ARQUIVO LinhaArquivo,
						SITUACAO Situacao,
						DTA_PROCESSAMENTO DtaProcessamento,
						USUARIO_PROCESSAMENTO UsuarioProcessamento,
						DTA_VENCIMENTO DtaVencimento,
						CODIGO_MOVIMENTO CodigoMovimento,
						NUMERO_DOCUMENTO_DDA NumeroDocumentoDda,
						CPF_CNPJ_SACADORAVALISTA CpfCnpjSacadoravalista,
						NOME_SACADORAVALISTA NomeSacadoravalista,
						LINHA_ARQUIVO_SEG_H LinhaArquivoSegH
					FROM FIN_TITULO_IMPORTACAO
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";
            // The anonymous object's members empresa and revenda bind by name to :empresa and
            // :revenda.
            return DbContext.ObterLista<FinTituloImportacaoModel>(query, new { empresa, revenda }, transaction, true);
        }

        /// <summary>
        /// Builds the WHERE clause piece by piece: empresa and revenda are always applied, and each
        /// further key field narrows the result only when it holds a value. For example, Tipo "R"
        /// with Banco and NossoNumero null and empty CpfCnpj and CodigoBarra yields EMPRESA =
        /// :Empresa AND REVENDA = :Revenda AND TIPO = :Tipo.
        /// </summary>
        public List<FinTituloImportacaoModel> ObterRegistroFinTituloImportacao(FinTituloImportacaoBaseModel identificadorRegistro, bool situacaoNaoProcessada = false, IDbTransaction transaction = null)
        {
            string query = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						TIPO Tipo,
						BANCO Banco,
						NOSSO_NUMERO NossoNumero,
						CPF_CNPJ CpfCnpj,
						CODIGO_BARRA CodigoBarra,
						DTA_IMPORTACAO DtaImportacao,
						USUARIO_IMPORTACAO UsuarioImportacao,
						DTA_PAGAMENTO DtaPagamento,
						OCORRENCIA_BANCO OcorrenciaBanco,
						EMPRESA_TITULO EmpresaTitulo,
						REVENDA_TITULO RevendaTitulo,
						TITULO Titulo,
						DUPLICATA_TITULO DuplicataTitulo,
						CLIENTE_TITULO ClienteTitulo,
						TIPO_TITULO TipoTitulo,
						VALOR Valor,
						LINHA_ARQUIVO LinhaArquivo,
						SITUACAO Situacao,
						DTA_PROCESSAMENTO DtaProcessamento,
						USUARIO_PROCESSAMENTO UsuarioProcessamento,
						DTA_VENCIMENTO DtaVencimento,
						CODIGO_MOVIMENTO CodigoMovimento,
						NUMERO_DOCUMENTO_DDA NumeroDocumentoDda,
						CPF_CNPJ_SACADORAVALISTA CpfCnpjSacadoravalista,
						NOME_SACADORAVALISTA NomeSacadoravalista,
						LINHA_ARQUIVO_SEG_H LinhaArquivoSegH
					FROM FIN_TITULO_IMPORTACAO 
					WHERE 
						EMPRESA = :Empresa 
						AND REVENDA = :Revenda";

			// Standard SQL treats SITUACAO <> 'P' as unknown when SITUACAO is NULL, so with this
			// flag on, rows with no situation are dropped along with the 'P' rows.
			if (situacaoNaoProcessada)
			{
                query += " AND SITUACAO <> 'P'";
			}

            // Null and empty string both skip the filter, so a blank Tipo cannot be searched for.
            if (!string.IsNullOrEmpty(identificadorRegistro.Tipo))
            {
                query += " AND TIPO = :Tipo";
            }

			// Only null skips this filter; a Banco of 0 is still applied as BANCO = 0.
			if (identificadorRegistro.Banco != null) 
			{ 
				query += " AND BANCO = :Banco";
			}

			// As with Banco, only null skips the filter, so 0 is matched literally.
			if (identificadorRegistro.NossoNumero != null)
			{
				query += " AND NOSSO_NUMERO = :NossoNumero";
			}

			// Null or empty skips the CPF_CNPJ filter.
			if (!string.IsNullOrEmpty(identificadorRegistro.CpfCnpj))
			{
				query += " AND CPF_CNPJ = :CpfCnpj";
			}

			// Null or empty skips the CODIGO_BARRA filter.
			if (!string.IsNullOrEmpty(identificadorRegistro.CodigoBarra))
			{
				query += " AND CODIGO_BARRA = :CodigoBarra";
			}

			// All seven identifier values are passed whether or not their clause was appended, and
			// their names match the :Empresa-style placeholders.
			return DbContext.ObterLista<FinTituloImportacaoModel>(query,
                new 
                {
                    identificadorRegistro.Empresa,
                    identificadorRegistro.Revenda,
                    identificadorRegistro.Tipo,
                    identificadorRegistro.Banco,
                    identificadorRegistro.NossoNumero,
                    identificadorRegistro.CpfCnpj,
                    identificadorRegistro.CodigoBarra
                }, transaction, true);
        }

        /// <summary>
        /// Writes all 28 columns from registro, so every property named in VALUES must exist on the
        /// model. Null properties become NULL columns.
        /// </summary>
        public string CriaRegistroFinTituloImportacao(FinTituloImportacaoModel registro, IDbTransaction transaction = null)
        {
            string query = @"INSERT INTO FIN_TITULO_IMPORTACAO (
					EMPRESA,
					REVENDA,
					TIPO,
					BANCO,
					NOSSO_NUMERO,
					CPF_CNPJ,
					CODIGO_BARRA,
					DTA_IMPORTACAO,
					USUARIO_IMPORTACAO,
					DTA_PAGAMENTO,
					OCORRENCIA_BANCO,
					EMPRESA_TITULO,
					REVENDA_TITULO,
					TITULO,
					DUPLICATA_TITULO,
					CLIENTE_TITULO,
					TIPO_TITULO,
					VALOR,
					LINHA_ARQUIVO,
					SITUACAO,
					DTA_PROCESSAMENTO,
					USUARIO_PROCESSAMENTO,
					DTA_VENCIMENTO,
					CODIGO_MOVIMENTO,
					NUMERO_DOCUMENTO_DDA,
					CPF_CNPJ_SACADORAVALISTA,
					NOME_SACADORAVALISTA,
					LINHA_ARQUIVO_SEG_H)
					VALUES (
					:Empresa,
					:Revenda,
					:Tipo,
					:Banco,
					:NossoNumero,
					:CpfCnpj,
					:CodigoBarra,
					:DtaImportacao,
					:UsuarioImportacao,
					:DtaPagamento,
					:OcorrenciaBanco,
					:EmpresaTitulo,
					:RevendaTitulo,
					:Titulo,
					:DuplicataTitulo,
					:ClienteTitulo,
					:TipoTitulo,
					:Valor,
					:LinhaArquivo,
					:Situacao,
					:DtaProcessamento,
					:UsuarioProcessamento,
					:DtaVencimento,
					:CodigoMovimento,
					:NumeroDocumentoDda,
					:CpfCnpjSacadoravalista,
					:NomeSacadoravalista,
					:LinhaArquivoSegH)";

            // Unlike update and delete, failures from Execute are not wrapped here and reach the
            // caller unchanged.
            return DbContext.Execute(query, registro, transaction, true, false) > 0 ? "Registro gravado com sucesso" : "Nenhum registro foi gravado";
        }

        /// <summary>
        /// The SET list includes the seven key columns, so a row can be moved to a new key.
        /// identificadorRegistro supplies the old key through the Original* parameters. Because the
        /// WHERE clause uses plain equality, a null old key value matches no row and the result is
        /// "Nenhum registro foi atualizado".
        /// </summary>
        public string AlteraRegistroFinTituloImportacao(FinTituloImportacaoModel registro, FinTituloImportacaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string query = @"UPDATE FIN_TITULO_IMPORTACAO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						TIPO = :Tipo,
						BANCO = :Banco,
						NOSSO_NUMERO = :NossoNumero,
						CPF_CNPJ = :CpfCnpj,
						CODIGO_BARRA = :CodigoBarra,
						DTA_IMPORTACAO = :DtaImportacao,
						USUARIO_IMPORTACAO = :UsuarioImportacao,
						DTA_PAGAMENTO = :DtaPagamento,
						OCORRENCIA_BANCO = :OcorrenciaBanco,
						EMPRESA_TITULO = :EmpresaTitulo,
						REVENDA_TITULO = :RevendaTitulo,
						TITULO = :Titulo,
						DUPLICATA_TITULO = :DuplicataTitulo,
						CLIENTE_TITULO = :ClienteTitulo,
						TIPO_TITULO = :TipoTitulo,
						VALOR = :Valor,
						LINHA_ARQUIVO = :LinhaArquivo,
						SITUACAO = :Situacao,
						DTA_PROCESSAMENTO = :DtaProcessamento,
						USUARIO_PROCESSAMENTO = :UsuarioProcessamento,
						DTA_VENCIMENTO = :DtaVencimento,
						CODIGO_MOVIMENTO = :CodigoMovimento,
						NUMERO_DOCUMENTO_DDA = :NumeroDocumentoDda,
						CPF_CNPJ_SACADORAVALISTA = :CpfCnpjSacadoravalista,
						NOME_SACADORAVALISTA = :NomeSacadoravalista,
						LINHA_ARQUIVO_SEG_H = :LinhaArquivoSegH
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND TIPO = :OriginalTipo
					AND BANCO = :OriginalBanco
					AND NOSSO_NUMERO = :OriginalNossoNumero
					AND CPF_CNPJ = :OriginalCpfCnpj
					AND CODIGO_BARRA = :OriginalCodigoBarra";
            try
            {
                // The statement needs both new values and Original* values from a single parameter
                // object, so registro and identificadorRegistro are combined into one model before
                // execution.
                FinTituloImportacaoUpdateModel registroUpdate = new FinTituloImportacaoUpdateModel(registro, identificadorRegistro);
                return DbContext.Execute(query, registroUpdate, transaction, true, false) > 0 ? "Registro atualizado com sucesso" : "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                // Any failure becomes a BeltaroException carrying code 412. The full ex.ToString()
                // text, stack trace included, is appended to the message.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'FIN_TITULO_IMPORTACAO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412);
            }
        }

        /// <summary>
        /// Deletes by the full seven-column key given as separate arguments. With Banco and
        /// NossoNumero passed as int and long, there is no null case for them here.
        /// </summary>
        public string ExcluiRegistroFinTituloImportacao(int Empresa, int Revenda, string Tipo, int Banco, long NossoNumero, string CpfCnpj, string CodigoBarra, IDbTransaction transaction = null)
        {
            string query = @"DELETE FROM FIN_TITULO_IMPORTACAO WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND TIPO = :Tipo
					AND BANCO = :Banco
					AND NOSSO_NUMERO = :NossoNumero
					AND CPF_CNPJ = :CpfCnpj
					AND CODIGO_BARRA = :CodigoBarra";
            try
            {
                // A FinTituloImportacaoModel with only the key fields set serves as the parameter
                // source; its property names match the placeholders.
                int resultado = DbContext.Execute(query,
                        new FinTituloImportacaoModel
                        {
						    Empresa = Empresa,
						    Revenda = Revenda,
						    Tipo = Tipo,
						    Banco = Banco,
						    NossoNumero = NossoNumero,
						    CpfCnpj = CpfCnpj,
						    CodigoBarra = CodigoBarra
					    }, transaction, true, false);

                // Reports the count itself. Two matching rows give "2 registro(s) excluído(s) com
                // sucesso", and zero gives the "Nenhum" message.
                return resultado > 0 ? resultado.ToString() + " registro(s) excluído(s) com sucesso" : "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                // Wraps errors like the update path, also with 412, but calls a different
                // BeltaroException overload with no empty second argument.
                throw new BeltaroException("Erro ao excluir registro na tabela 'FIN_TITULO_IMPORTACAO'." + ex.ToString(), null, 412);
            }
        }
    }
}
