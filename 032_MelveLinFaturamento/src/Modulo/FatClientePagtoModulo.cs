/*
 * Reads, inserts, updates and deletes rows of FAT_CLIENTE_PAGTO. Each row links a client to a
 * payment condition and is keyed by client, company and condition. SQL runs through the inherited
 * DbContext, with an optional transaction, and parameters are bound by name from the object passed
 * in. SelRegistroClientePagto builds a picker of the conditions not yet linked to the client.
 * RegistraPagamentosCliente splits the selected-items string using the picker's "." and ","
 * separators and inserts one link per item through CriaRegistroFatClientePagto. Create, update and
 * delete throw BeltaroException when no row is affected.
 */
using System;
using System.Data;
using System.Collections.Generic;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Faturamento.Modulo
{
	public class FatClientePagtoModulo : MelveLin.Infra.Modulos.BaseModulo
	{
		/// <summary>
		/// Passes a null context on to the other constructor.
		/// </summary>
		public FatClientePagtoModulo(): this(null)
		{
		}
			
		public FatClientePagtoModulo(MelveLin.Infra.Interfaces.IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

		public List<FatClientePagtoDesCondicaoModel> ObterListaFatClientePagto(int cliente, IDbTransaction transaction = null)
		{
			// The join is written in the WHERE clause, so it is an inner join. A link whose
			// company and condition have no matching row in FAT_CONDICAO_PAGAMENTO is left out of
			// the list.
			string sql = @"SELECT 
						FCP.CLIENTE Cliente,
						FCP.EMPRESA Empresa,
						FCP.CONDICAO Condicao,
						FCP.PRE_LIBERADA PreLiberada, 
                        FCO.DES_CONDICAO DesCondicao
					FROM FAT_CLIENTE_PAGTO FCP,
                         FAT_CONDICAO_PAGAMENTO FCO
						 WHERE FCP.CLIENTE = :cliente
                         and FCP.EMPRESA = FCO.EMPRESA and FCP.CONDICAO = FCO.CONDICAO ";
			return base.DbContext.ObterLista<FatClientePagtoDesCondicaoModel>(sql, new { cliente = cliente }, transaction);
		}
		
		public FatClientePagtoModel ObterRegistroFatClientePagto(FatClientePagtoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string sql = @"SELECT 
						CLIENTE Cliente,
						EMPRESA Empresa,
						CONDICAO Condicao,
						PRE_LIBERADA PreLiberada
					FROM FAT_CLIENTE_PAGTO 
					WHERE 
						CLIENTE = :Cliente
					AND EMPRESA = :Empresa
					AND CONDICAO = :Condicao";
			// The identifier object supplies Cliente, Empresa and Condicao for the three
			// placeholders by property name.
			return base.DbContext.Obter<FatClientePagtoModel>(sql,identificadorRegistro, transaction);
		}
		
		public string CriaRegistroFatClientePagto(FatClientePagtoModel registro, IDbTransaction transaction = null)
		{
			string sql = @"INSERT INTO FAT_CLIENTE_PAGTO (
					CLIENTE,
					EMPRESA,
					CONDICAO,
					PRE_LIBERADA)
					VALUES (
					:Cliente,
					:Empresa,
					:Condicao,
					:PreLiberada)";
			// There is no try here, so a database error from Execute reaches the caller unwrapped.
			// Only the zero-rows case is turned into a BeltaroException.
			int rowsAffected = base.DbContext.Execute(sql, registro, transaction);
			if (rowsAffected > 0)
			{
				return "Registro gravado com sucesso";
			}
			else
			{
				throw new BeltaroException("Nenhum registro foi gravado");
			}
		}

		public string AlteraRegistroFatClientePagto(FatClientePagtoModel registro, FatClientePagtoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// The key columns are in the SET list too, so an update can move the row to a new
			// client, company or condition. The Original* placeholders locate the row as it was.
			string sql = @"UPDATE FAT_CLIENTE_PAGTO SET 
						CLIENTE = :Cliente,
						EMPRESA = :Empresa,
						CONDICAO = :Condicao,
						PRE_LIBERADA = :PreLiberada
					WHERE
						CLIENTE = :OriginalCliente
					AND EMPRESA = :OriginalEmpresa
					AND CONDICAO = :OriginalCondicao";
			try
			{
				// The update model carries the new values together with the Original* key values
				// from the identifier.
				int rowsAffected = base.DbContext.Execute(sql, new FatClientePagtoUpdateModel(registro, identificadorRegistro), transaction);
				if (rowsAffected > 0)
				{
					return "Registro atualizado com sucesso";
				}
				else
				{
					throw new BeltaroException("Nenhum registro foi atualizado");
				}
			}
			catch (Exception exception)
			{
				// This catch also wraps the "Nenhum registro foi atualizado" exception thrown just
				// above. A zero-row update therefore reaches the caller with this table-in-use
				// message, and the first exception becomes its inner exception.
				throw new BeltaroException(exception, "Erro ao atualizar registro na tabela 'FAT_CLIENTE_PAGTO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada."+exception.ToString(), exception.Message, new System.Diagnostics.StackTrace(true));
			}
		}
		
		public string ExcluiRegistroFatClientePagto(int cliente, int empresa, int condicao, IDbTransaction transaction = null) 
        {
			string sql = @"DELETE FROM FAT_CLIENTE_PAGTO WHERE CLIENTE = :Cliente
					AND EMPRESA = :Empresa
					AND CONDICAO = :Condicao";
			try
			{
				// The model only carries the three key values. PreLiberada is not used by the
				// DELETE.
				int rowsAffected = base.DbContext.Execute(sql, new FatClientePagtoModel(){Cliente = cliente, Empresa = empresa, Condicao = condicao}, transaction);
				if (rowsAffected > 0)
				{
					return rowsAffected + " registro(s) excluído(s) com sucesso";
				}
				else
				{
					throw new BeltaroException("Nenhum registro foi excluído.");
				}
			}
			catch (Exception exception)
			{
				// As in the update, the zero-rows exception is caught and wrapped here as well.
				throw new BeltaroException(exception, "Erro ao excluir registro na tabela 'FAT_CLIENTE_PAGTO'."+exception.ToString(), exception.Message, new System.Diagnostics.StackTrace(true));
			}
		}

        public SelRegistro SelRegistroClientePagto(SelRegistroClientePagtoRequest request)
        {
			// The query lists the conditions that have no link yet for the client. The request
			// object itself is the parameter source for :Cliente and, when appended, :Empresa.
			SelRegistro selRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Emp.;Cond.;Descrição",
                fCommandText = @"select EMPRESA,CONDICAO, DES_CONDICAO
                                            from FAT_CONDICAO_PAGAMENTO FPAG 
                                            where not exists ( select 1    
                                                               from FAT_CLIENTE_PAGTO FCLI 
                                                               where FPAG.EMPRESA  = FCLI.EMPRESA 
                                                                 and FPAG.CONDICAO = FCLI.CONDICAO 
                                                                 and FCLI.CLIENTE = :Cliente) ",
                fCampoDescricao = "Descrição",
                Colunas = new string[] { "Emp.", "Cond.", "Descrição" },
				fIndice = 0,
                fMultiplaEscolha = request.MultiplaEscolha,
                fSelecionados = request.Selecionados,
                Parameters = request,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
            };
			// The filter is appended after the NOT EXISTS subquery closes, so it restricts the
			// outer FAT_CONDICAO_PAGAMENTO rows to one company. It must be added before the ORDER
			// BY below.
			if (request.MostrarTodas == false)
			{
				selRegistro.fCommandText += $"  and EMPRESA = :Empresa ";
			}
			selRegistro.fCommandText += $" order by DES_CONDICAO ";

			// The query is run here, before the object is returned.
			selRegistro.execute();

            return selRegistro;
        }

        public string RegistraPagamentosCliente(RegistraPagamentosClienteRequest request)
        {
			// A null or empty selection stops before any insert.
			if (string.IsNullOrEmpty(request.PagamentosSelecionados))
			{
				throw new BeltaroException("Nenhum pagamento foi selecionado!");
            }

			// For example, "1.10,1.20" gives the items "1.10" and "1.20". The first becomes
			// Empresa 1 and Condicao 10. Any value after the second in an item is ignored.
			string[] campos = request.PagamentosSelecionados.Split(",");
			
			foreach (string campo in campos)
            {
				string[] valores = campo.Split(".");
				//Emp.;Cond.;Descrição

				FatClientePagtoModel model = new FatClientePagtoModel();
				
				model.Cliente = request.Cliente;
				model.Empresa = valores[0].ToInt();
				model.Condicao = valores[1].ToInt();
				model.PreLiberada = null;

				// No transaction is passed, so this method does not group the inserts together. If
				// a later item fails, the earlier ones have already been sent.
				CriaRegistroFatClientePagto(model);

			}

			return "Registros gravados com sucesso";
		}

    }
}
