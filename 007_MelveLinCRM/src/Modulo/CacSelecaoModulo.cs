/*
 * Reads and writes CAC_SELECAO rows through the DbContext inherited from BaseModulo. It can list
 * rows for a company and branch, fetch one row by its four-part key or by key without the folder,
 * and insert, update or delete a row. It can also list selections with their folder and user
 * login. SQL uses colon-prefixed named parameters filled from same-named properties of the object
 * passed in, and column aliases match model property names. All methods but the folder listing
 * accept an optional transaction and hand it straight to DbContext. Writes report their outcome as
 * Portuguese status strings built from the affected-row count.
 */
using MelveLin.DTO;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace MelveLin.CRM.Modulo
{
    public class CacSelecaoModulo : BaseModulo
    {
        public CacSelecaoModulo() : this(null) { }
        public CacSelecaoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
        
        /// <summary>
        /// Returns every selection of one company and branch. There is no ORDER BY, so row order is
        /// whatever the database yields.
        /// </summary>
        public List<CacSelecaoModel> ObterListaCacSelecao(int empresa, int revenda, IDbTransaction transaction = null) 
        {
            string sqlWhere = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						PASTA_SELECAO PastaSelecao,
						SELECAO Selecao,
						DES_SELECAO DesSelecao,
						TIPO_SELECAO TipoSelecao,
						DTA_SELECAO DtaSelecao,
						CARTA_ENVIADA CartaEnviada,
						EMAIL_ENVIADO EmailEnviado,
						USUARIO Usuario,
						POSSIBILIDADE_SMS PossibilidadeSms
					FROM CAC_SELECAO
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";
            
            // The anonymous object's member names empresa and revenda are what bind :empresa and
            // :revenda.
            return DbContext.ObterLista<CacSelecaoModel>(sqlWhere, new {empresa = empresa, revenda = revenda}, transaction);
        }

        /// <summary>
        /// Looks up one row by the full key. The Empresa, Revenda, PastaSelecao and Selecao
        /// properties of identificadorRegistro supply the four parameters.
        /// </summary>
        public CacSelecaoModel ObterRegistroCacSelecao(CacSelecaoBaseModel identificadorRegistro, IDbTransaction transaction = null) {
            string sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						PASTA_SELECAO PastaSelecao,
						SELECAO Selecao,
						DES_SELECAO DesSelecao,
						TIPO_SELECAO TipoSelecao,
						DTA_SELECAO DtaSelecao,
						CARTA_ENVIADA CartaEnviada,
						EMAIL_ENVIADO EmailEnviado,
						USUARIO Usuario,
						POSSIBILIDADE_SMS PossibilidadeSms
					FROM CAC_SELECAO 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND PASTA_SELECAO = :PastaSelecao
					AND SELECAO = :Selecao";

            return DbContext.Obter<CacSelecaoModel>(sql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Same query as the full-key lookup but without PASTA_SELECAO, so the PastaSelecao value
        /// on identificadorRegistro plays no part and a selection is found whatever folder holds
        /// it.
        /// </summary>
        public CacSelecaoModel ObterCacSelecaoPelaSelecao(CacSelecaoBaseModel identificadorRegistro, IDbTransaction transaction = null) {
			string sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						PASTA_SELECAO PastaSelecao,
						SELECAO Selecao,
						DES_SELECAO DesSelecao,
						TIPO_SELECAO TipoSelecao,
						DTA_SELECAO DtaSelecao,
						CARTA_ENVIADA CartaEnviada,
						EMAIL_ENVIADO EmailEnviado,
						USUARIO Usuario,
						POSSIBILIDADE_SMS PossibilidadeSms
					FROM CAC_SELECAO 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND SELECAO = :Selecao";

			return DbContext.Obter<CacSelecaoModel>(sql, identificadorRegistro, transaction);	
		}

        public string CriaRegistroCacSelecao(CacSelecaoModel registro, IDbTransaction transaction = null) {
            string sqlInsert = @"INSERT INTO CAC_SELECAO (
					EMPRESA,
					REVENDA,
					PASTA_SELECAO,
					SELECAO,
					DES_SELECAO,
					TIPO_SELECAO,
					DTA_SELECAO,
					CARTA_ENVIADA,
					EMAIL_ENVIADO,
					USUARIO,
					POSSIBILIDADE_SMS)
					VALUES (
					:Empresa,
					:Revenda,
					:PastaSelecao,
					:Selecao,
					:DesSelecao,
					:TipoSelecao,
					:DtaSelecao,
					:CartaEnviada,
					:EmailEnviado,
					:Usuario,
					:PossibilidadeSms)";
                
            // Execute's return is taken as the affected-row count. Zero rows yields a message
            // rather than an exception.
            if (DbContext.Execute(sqlInsert, registro, transaction) > 0){
                return "Registro gravado com sucesso";
            } else {
                return "Nenhum registro foi gravado";
            }
        }
        
        /// <summary>
        /// SET writes all four key columns from registro while WHERE matches the Original-prefixed
        /// values, so a row can be moved to a new key. For example, Selecao 10 can become 11 with
        /// OriginalSelecao still 10.
        /// </summary>
        public string AlteraRegistroCacSelecao(CacSelecaoModel registro, CacSelecaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
            string sqlUpdate = @"UPDATE CAC_SELECAO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						PASTA_SELECAO = :PastaSelecao,
						SELECAO = :Selecao,
						DES_SELECAO = :DesSelecao,
						TIPO_SELECAO = :TipoSelecao,
						DTA_SELECAO = :DtaSelecao,
						CARTA_ENVIADA = :CartaEnviada,
						EMAIL_ENVIADO = :EmailEnviado,
						USUARIO = :Usuario,
						POSSIBILIDADE_SMS = :PossibilidadeSms
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND PASTA_SELECAO = :OriginalPastaSelecao
					AND SELECAO = :OriginalSelecao";

			try
			{
                // The SQL expects this combined object to supply both the plain property names and
                // the Original-prefixed key names.
                var registroUpdateModel = new CacSelecaoUpdateModel(registro, identificadorRegistro);
                
				if (DbContext.Execute(sqlUpdate, registroUpdateModel, transaction) > 0)
					return "Registro atualizado com sucesso";
				else
					return "Nenhum registro foi atualizado";
			}
			catch(Exception ex) {
				// Any failure in the try block, including building the update model, is rethrown
				// as BeltaroException with code 412 and the original exception's text appended to
				// the message.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'CAC_SELECAO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex, "", null, 412);
			}
        }

        /// <summary>
        /// The key parts arrive as separate arguments and are packed into a CacSelecaoModel only to
        /// serve as parameter source for the DELETE.
        /// </summary>
        public string ExcluiRegistroCacSelecao(int Empresa, int Revenda, long PastaSelecao, long Selecao, IDbTransaction transaction = null)
		{
			string sql = @"DELETE FROM CAC_SELECAO WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND PASTA_SELECAO = :PastaSelecao
					AND SELECAO = :Selecao";
			
			try
			{
				int retorno = DbContext.Execute( sql , new CacSelecaoModel{ Empresa = Empresa,Revenda = Revenda,PastaSelecao = PastaSelecao,Selecao = Selecao }, transaction);
				if (retorno > 0){
					// The message carries the count. For example, retorno 1 gives "1 registro(s)
					// excluído(s) com sucesso".
					return $"{retorno.ToString()} registro(s) excluído(s) com sucesso";
				} else {
					return "Nenhum registro foi excluído.";
				}
			}
			catch(Exception ex) {
                // Uses a three-argument BeltaroException overload, unlike the update path, but
                // with the same 412 code.
                throw new BeltaroException("Erro ao excluir registro na tabela 'CAC_SELECAO'." + ex, null, 412);
			}
		}

        /// <summary>
        /// Lists selections of a company with folder data. It has no branch filter and no
        /// transaction parameter, and a null pastaSelecao means every folder.
        /// </summary>
        public List<CacSelecaoPastaModel> ObterListaCacSelecaoPasta(int empresa, int? pastaSelecao)
		{
			// The CASE turns one-letter TIPO_SELECAO codes into Portuguese labels, and any other
			// code leaves TipoSelecaoDescricao null. The inner join keeps only selections whose
			// USUARIO has a GER_USUARIO row.
			string sql = @"SELECT 
								    CPS.PASTA_SELECAO_PAI PastaSelecaoPai,
									CPS.PASTA_SELECAO     PastaSelecao,
									CPS.DES_PASTA         DesPasta,
									CS.SELECAO            Selecao,
									CS.DES_SELECAO        DesSelecao,
									GR.LOGIN              LoginUsuario,
									CS.DTA_SELECAO        DtaSelecao,
									CS.TIPO_SELECAO       TipoSelecao,
									CASE CS.TIPO_SELECAO
								        WHEN 'C' THEN 'Clientes'
								        WHEN 'V' THEN 'Veículos'
								        WHEN 'O' THEN 'Ordens de Serviço'
								        WHEN 'Q' THEN 'Questionários'
								        WHEN 'D' THEN 'Duplicatas'
								        WHEN 'S' THEN 'Serviços Periódicos'
								        WHEN 'R' THEN 'Reparos Pendentes'
								        WHEN 'T' THEN 'Contatos'
								        WHEN 'I' THEN 'Interesses'
								        WHEN 'M' THEN 'Mescla'
								        WHEN 'P' THEN 'Peças'
								        WHEN 'A' THEN 'Cotas de Consórcio'
								        WHEN 'L' THEN 'Controle de Locações'
								END 					  TipoSelecaoDescricao
								FROM 
								    CAC_SELECAO CS
								RIGHT JOIN CAC_PASTA_SELECAO CPS ON CPS.EMPRESA = CS.EMPRESA AND CPS.PASTA_SELECAO = CS.PASTA_SELECAO
								INNER JOIN GER_USUARIO GR ON GR.USUARIO = CS.USUARIO
								WHERE 
								    CS.EMPRESA = :Empresa";

			// The folder filter is added only when a value is given. For example, pastaSelecao 5
			// appends "AND CS.PASTA_SELECAO = :PastaSelecao" before the ordering.
			if (pastaSelecao.HasValue)
				sql += " AND CS.PASTA_SELECAO = :PastaSelecao";

			// Appended last so it follows the optional filter. Rows group by folder, then sort by
			// selection description.
			sql += " ORDER BY CPS.PASTA_SELECAO, CS.DES_SELECAO";

			return DbContext.ObterLista<CacSelecaoPastaModel>(sql, new { Empresa = empresa, PastaSelecao = pastaSelecao });
		}
    }
}
