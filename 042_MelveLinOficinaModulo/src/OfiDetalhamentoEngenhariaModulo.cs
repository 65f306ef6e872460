/*
 * Serves the OFI_DETALHAMENTO_ENGENHARIA table of engineering detail codes per company: a
 * SelRegistro lookup list, single and list reads, and insert, update and delete. The lookup
 * decides which company's codes to show from the filter and the company's marca. The write methods
 * accept an optional transaction and report zero affected rows as a BeltaroException. Update and
 * delete also wrap every failure in a second BeltaroException that names the table.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;

namespace MelveLin.Oficina.Modulo
{
    public class OfiDetalhamentoEngenhariaModulo: BaseModulo
	{
		public OfiDetalhamentoEngenhariaModulo() : this(null) { }

		public OfiDetalhamentoEngenhariaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		/// <summary>
		/// Builds and runs a two-column lookup of code and full description, optionally allowing
		/// several selections.
		/// </summary>
		public SelRegistro SelRegistroDetalhamentoEngenharia(SelRegistroDetalhamentoEngenhariaModel pFiltro, bool multiplaEscolha = false)
		{
			string pMarca;
			pMarca = GerMarcaModulo.ObterMarca(pFiltro.Empresa, pFiltro.Revenda);
			string pEmpresa;
			// EmpresaSelecionada wins when set; otherwise pFiltro.Empresa is used.
			pEmpresa = pFiltro.EmpresaSelecionada.GetValueOrDefault(pFiltro.Empresa).ToString();
			
			// For a marca accepted by this check, the list always uses pFiltro.Empresa. Example:
			// with Empresa 1 and EmpresaSelecionada 3, other marcas list company 3's codes, but
			// this branch lists company 1's codes.
			if (FENLEMEXMarcas.VerificaMarca(pMarca, "GM"))
			{
				if (pFiltro.EmpresaSelecionada.HasValue)
				{
					if(pFiltro.EmpresaSelecionada.Value != pFiltro.Empresa)
					{
						pEmpresa = pFiltro.Empresa.ToString();
					}
				}
			}
			
			string vQuery;

			vQuery = $@" select DETALHAMENTO_ENGENHARIA, 
                                DES_DETALHAMENTO_COMPLETA
                           from OFI_DETALHAMENTO_ENGENHARIA
                          where EMPRESA = {pEmpresa}
                       order by DETALHAMENTO_ENGENHARIA";

			SelRegistro vSelReg = new SelRegistro();
			vSelReg.fChaveTipoString = false;
			vSelReg.fSeparadorCampo = ".";
			vSelReg.fSeparadorRegistro = ",";
			vSelReg.fMultiplaEscolha = multiplaEscolha;
			vSelReg.fCampoChave = "Cód.";
			vSelReg.fCampoDescricao = "Descrição";
			vSelReg.Colunas = new string[] { "Cód.", "Descrição" };
			vSelReg.fCommandText = vQuery;
			vSelReg.fSelecionados = pFiltro.Selecionados;
			vSelReg.execute();
			
			return vSelReg;
		}
		
		/// <summary>
		/// Returns the short description for one code of the company through the scalar read.
		/// </summary>
		public string ObterDescricaoResumida(int empresa, string codigo)
		{
			string query = @"SELECT DES_DETALHAMENTO_RESUMIDA
                            FROM OFI_DETALHAMENTO_ENGENHARIA
                           WHERE EMPRESA = :empresa
                             AND DETALHAMENTO_ENGENHARIA = :codigo";
			
			return DbContext.ObterScalar<string>(query, new { empresa, codigo });
		}

		/// <summary>
		/// The filter's Empresa and DetalhamentoEngenharia bind by name to the two key parameters,
		/// so the read targets one key.
		/// </summary>
		public OfiDetalhamentoEngenhariaModel RetornaDetalhamentoEngenharia(OfiDetalhamentoEngenhariaBaseModel Filtro)
		{
			string sql = @" SELECT EMPRESA Empresa,
                                 DETALHAMENTO_ENGENHARIA DetalhamentoEngenharia,
                                 DES_DETALHAMENTO_RESUMIDA DesDetalhamentoresumida,
                                 DES_DETALHAMENTO_COMPLETA DesDetalhamentoCompleta
                           FROM OFI_DETALHAMENTO_ENGENHARIA
                           WHERE EMPRESA = :Empresa
                             AND DETALHAMENTO_ENGENHARIA = :DetalhamentoEngenharia
                           ORDER BY DETALHAMENTO_ENGENHARIA ";
			
			return DbContext.Obter<OfiDetalhamentoEngenhariaModel>(sql, Filtro);
		}

		public List<OfiDetalhamentoEngenhariaModel> ListaDetalhamentoEngenharia(int Empresa)
		{
			string sql = @" SELECT EMPRESA Empresa,
                                 DETALHAMENTO_ENGENHARIA DetalhamentoEngenharia,
                                 DES_DETALHAMENTO_RESUMIDA DesDetalhamentoresumida,
                                 DES_DETALHAMENTO_COMPLETA DesDetalhamentoCompleta
                           FROM OFI_DETALHAMENTO_ENGENHARIA
                           WHERE EMPRESA = :Empresa
                           ORDER BY DETALHAMENTO_ENGENHARIA ";
			
			// Every code of the company, ordered by code.
			return DbContext.ObterLista<OfiDetalhamentoEngenhariaModel>(sql, new { Empresa });
		}
		
		public string CriaRegistroOfiDetalhamentoEngenharia(OfiDetalhamentoEngenhariaModel registro, IDbTransaction transaction = null)
		{
			string sql = @"INSERT INTO OFI_DETALHAMENTO_ENGENHARIA (
					EMPRESA,
					DETALHAMENTO_ENGENHARIA,
					DES_DETALHAMENTO_RESUMIDA,
					DES_DETALHAMENTO_COMPLETA)
					VALUES (
					:Empresa,
					:DetalhamentoEngenharia,
					:DesDetalhamentoResumida,
					:DesDetalhamentoCompleta)";
			
			if(DbContext.Execute(sql, registro, transaction, true, false) > 0)
			{
				return "Registro gravado com sucesso";
			}
			
			throw new BeltaroException("Nenhum registro foi gravado");
			
		}

		/// <summary>
		/// New values come from registro and the row is located by the Original parameters, so both
		/// key columns can themselves be changed. The two objects are combined into one parameter
		/// object for the statement.
		/// </summary>
		public string AlteraRegistroOfiDetalhamentoEngenharia(OfiDetalhamentoEngenhariaModel registro, OfiDetalhamentoEngenhariaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string sql = @"UPDATE OFI_DETALHAMENTO_ENGENHARIA SET 
						EMPRESA = :Empresa,
						DETALHAMENTO_ENGENHARIA = :DetalhamentoEngenharia,
						DES_DETALHAMENTO_RESUMIDA = :DesDetalhamentoResumida,
						DES_DETALHAMENTO_COMPLETA = :DesDetalhamentoCompleta
					WHERE
						EMPRESA = :OriginalEmpresa
					AND DETALHAMENTO_ENGENHARIA = :OriginalDetalhamentoEngenharia";
			
			try
			{
				
				if(DbContext.Execute(sql, new OfiDetalhamentoEngenhariaUpdateModel(registro, identificadorRegistro), transaction, true, false) > 0)
				{
					return "Registro atualizado com sucesso";
				}
				
				// This throw sits inside the try, so zero updated rows also reaches the catch and
				// is rewrapped with the table message.
				throw new BeltaroException("Nenhum registro foi atualizado");
				
			}
			catch (Exception ex)
			{
				// The wrapper's message joins the fixed text with the full exception text, and the
				// inner message goes in the second text argument.
				throw new BeltaroException(ex, @"Erro ao atualizar registro na tabela 'OFI_DETALHAMENTO_ENGENHARIA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), ex.Message, new StackTrace(true));
			}
		}
 
		public string ExcluiRegistroOfiDetalhamentoEngenharia(int empresa, string detalhamentoEngenharia, IDbTransaction transaction = null)
		{
			string sql = "DELETE FROM OFI_DETALHAMENTO_ENGENHARIA WHERE EMPRESA = :Empresa\n\t\t\t\t\tAND DETALHAMENTO_ENGENHARIA = :DetalhamentoEngenharia";
			
			try
			{
				// Only the two key fields of the model are set, which is all the statement binds.
				int exclusoes = DbContext.Execute(sql, new OfiDetalhamentoEngenhariaModel
                {
					Empresa = empresa,
					DetalhamentoEngenharia = detalhamentoEngenharia
				}, transaction, true, false);
				
				if(exclusoes > 0)
				{
					// Example: one matched row gives "1 registro(s) excluído(s) com sucesso".
					return exclusoes.ToString() + " registro(s) excluído(s) com sucesso";
				}
				
				// As in the update, this throw is caught below and rewrapped.
				throw new BeltaroException("Nenhum registro foi excluído.");
				
			}
			catch (Exception ex)
			{
				throw new BeltaroException(ex, @"Erro ao excluir registro na tabela 'OFI_DETALHAMENTO_ENGENHARIA'." + ex.ToString(), ex.Message, new StackTrace(true));
			}
		}
	}
}
