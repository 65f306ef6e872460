/*
 * Reads and writes VEI_BONUS rows, each keyed by company (EMPRESA) and bonus number (BONUS). It
 * checks that a row exists, lists rows, runs a filtered search, inserts, updates, deletes and
 * duplicates them. It also rebuilds the child lists of a bonus: opcionais, opcionais sem, pacotes
 * and revendas. Each rebuild runs in one transaction that deletes every existing child row for the
 * company and bonus, inserts one row per entry of a comma-separated request string, then commits,
 * or rolls back and rethrows. Duplication chains ExisteRegistro, ObterRegistroVeiBonus and
 * CriaRegistroVeiBonus, and relies on the exact success message text that CriaRegistroVeiBonus
 * returns. The model fields are per-instance scratch values that each call overwrites.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using MelveLin.Utils;
using System.Data;
using MelveLin.Geral.Modulos;
using MelveLin.Geral;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiBonusModulo : BaseModulo
    {
        #region Models

        /// <summary>
        /// Scratch models reused across calls. Each method that sets one overwrites the value left
        /// by the previous call, so no state carries meaning between calls.
        /// </summary>
        private VeiBonusBaseModel veiBonusBaseModel;
        private VeiBonusModel retornoModel;
        /// <summary>
        /// Captured once, when the instance is created. DuplicaVeiBonus derives DtaCadastro from
        /// this value, not from the time of the call, so a long-lived instance stamps every
        /// duplicate with the day it was built.
        /// </summary>
        readonly DateTime dataAtual = DateTime.Now;
        private VeiBonusRevendaModel veiBonusRevendaModel;
        private VeiBonusPacoteModel veiBonusPacoteModel;
        private VeiBonusOpcionalSemModel veiBonusOpcionalSemModel;
        private VeiBonusOpcionalModel veiBonusOpcionalModel;

        #endregion


        #region Modulos

        /// <summary>
        /// These helpers are built with their parameterless constructors. They do not receive the
        /// dbContext given to this module's constructor.
        /// </summary>
        FuncoesGerais funcoesGerais = new FuncoesGerais();
        GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();
        VeiPacoteModulo veiPacoteModulo = new VeiPacoteModulo();
        VeiOpcionalModeloModulo veiOpcionalModulo = new VeiOpcionalModeloModulo();

        /// <summary>
        /// Child-table modules for the bonus lists. The constructor gives them this module's
        /// DbContext, and the Salvar methods pass their transaction to them.
        /// </summary>
        private VeiBonusRevendaModulo veiBonusRevenda;
        private VeiBonusPacoteModulo veiBonusPacote;
        private VeiBonusOpcionalSemModulo veiBonusOpcionalSem;
        private VeiBonusOpcionalModulo veiBonusOpcional;

        #endregion

        /// <summary>
        /// Delegates with a null context. Whatever BaseModulo does with null decides which
        /// DbContext is used.
        /// </summary>
        public VeiBonusModulo() : this(null)
        {

        }

        public VeiBonusModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // Built after base(dbContext) has run, so DbContext is already set when each child
            // module receives it.
            veiBonusPacote = new VeiBonusPacoteModulo(DbContext);
            veiBonusRevenda = new VeiBonusRevendaModulo(DbContext);
            veiBonusOpcional = new VeiBonusOpcionalModulo(DbContext);
            veiBonusOpcionalSem = new VeiBonusOpcionalSemModulo(DbContext);
        }

        /// <summary>
        /// Uses the base helper with table name, WHERE text and a parameter object. The anonymous
        /// property names Empresa and Bonus must match the :Empresa and :Bonus placeholders.
        /// </summary>
        public bool ExisteRegistro(int empresa, int bonus)
        {
            return ExisteRegistro("VEI_BONUS",
						@"EMPRESA = :Empresa 
                        and BONUS = :Bonus",
						new
						{
							Empresa = empresa,
							Bonus = bonus
						}
			);
		}

        /// <summary>
        /// Returns every bonus of one company with all columns. Each alias matches a VeiBonusModel
        /// property name, so renaming either side breaks the mapping.
        /// </summary>
        public List<VeiBonusModel> ObterListaVeiBonus(int empresa, IDbTransaction transaction = null)
        {
            var sql = @"SELECT 
						EMPRESA Empresa,
						BONUS Bonus,
						MODELO Modelo,
						DTA_COMPRA_INICIO DtaCompraInicio,
						DTA_COMPRA_FIM DtaCompraFim,
						DTA_VENDA_INICIO DtaVendaInicio,
						DTA_VENDA_FIM DtaVendaFim,
						ANO_FABRICACAO AnoFabricacao,
						ANO_MODELO AnoModelo,
						VAL_BONUS ValBonus,
						NRO_COMUNICADO NroComunicado,
						PORTAS Portas,
						VALIDA_TOD_OPC ValidaTodOpc,
						GRUPO_BONUS GrupoBonus,
						DTA_EMPLACADO_INICIO DtaEmplacadoInicio,
						DTA_EMPLACADO_FIM DtaEmplacadoFim,
						DTA_PRODUCAO_INICIO DtaProducaoInicio,
						DTA_PRODUCAO_FIM DtaProducaoFim,
						DTA_CADASTRO DtaCadastro,
						MNEMONICO Mnemonico,
						GRUPO_RESTRICOES GrupoRestricoes,
						COR Cor,
						COM_OPICIONAL ComOpicional,
						DATA_LICENCIAMENTO_INI DataLicenciamentoIni,
						DATA_LICENCIAMENTO_FIM DataLicenciamentoFim,
						DATA_FABRICACAO_INI DataFabricacaoIni,
						DATA_FABRICACAO_FIM DataFabricacaoFim
					FROM VEI_BONUS
						 WHERE EMPRESA = :empresa ";
			return DbContext.ObterLista<VeiBonusModel>(sql, new { empresa = empresa}, transaction, true);
        }

        /// <summary>
        /// The identifier model is passed straight in as the parameter object, so its Empresa and
        /// Bonus properties bind to :Empresa and :Bonus.
        /// </summary>
        public VeiBonusModel ObterRegistroVeiBonus(VeiBonusBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var sql = @"SELECT 
						EMPRESA Empresa,
						BONUS Bonus,
						MODELO Modelo,
						DTA_COMPRA_INICIO DtaCompraInicio,
						DTA_COMPRA_FIM DtaCompraFim,
						DTA_VENDA_INICIO DtaVendaInicio,
						DTA_VENDA_FIM DtaVendaFim,
						ANO_FABRICACAO AnoFabricacao,
						ANO_MODELO AnoModelo,
						VAL_BONUS ValBonus,
						NRO_COMUNICADO NroComunicado,
						PORTAS Portas,
						VALIDA_TOD_OPC ValidaTodOpc,
						GRUPO_BONUS GrupoBonus,
						DTA_EMPLACADO_INICIO DtaEmplacadoInicio,
						DTA_EMPLACADO_FIM DtaEmplacadoFim,
						DTA_PRODUCAO_INICIO DtaProducaoInicio,
						DTA_PRODUCAO_FIM DtaProducaoFim,
						DTA_CADASTRO DtaCadastro,
						MNEMONICO Mnemonico,
						GRUPO_RESTRICOES GrupoRestricoes,
						COR Cor,
						COM_OPICIONAL ComOpicional,
						DATA_LICENCIAMENTO_INI DataLicenciamentoIni,
						DATA_LICENCIAMENTO_FIM DataLicenciamentoFim,
						DATA_FABRICACAO_INI DataFabricacaoIni,
						DATA_FABRICACAO_FIM DataFabricacaoFim
					FROM VEI_BONUS 
					WHERE 
						EMPRESA = :Empresa
					AND BONUS = :Bonus";
			return DbContext.Obter<VeiBonusModel>(sql, identificadorRegistro, transaction);
		}

        /// <summary>
        /// Copies an existing bonus under a new number. The new number must be free, and Modelo
        /// must be non-empty; either failure throws BeltaroException with 412 before anything is
        /// read. Example: BonusAtual 10, BonusNovo 25, Modelo "X" gives a row 25 that keeps row
        /// 10's dates, years and value, with Modelo "X" and DtaCadastro taken from dataAtual.
        /// </summary>
        public string DuplicaVeiBonus(VeiBonusRequestDuplicaModel identificador)
        {
            if (ExisteRegistro(identificador.Empresa, identificador.BonusNovo))
                throw new BeltaroException("[Erro e2653] Código de Bônus já existe, favor informar um código válido.", null, 412);

            if (String.IsNullOrEmpty(identificador.Modelo))
                throw new BeltaroException("[Erro e2654] Modelo não foi informado.", null, 412);


            veiBonusBaseModel = new VeiBonusBaseModel
            {
                Empresa = identificador.Empresa,
                Bonus = identificador.BonusAtual
            };

            // The source row is read outside any transaction, and the insert below is also not
            // given one.
            retornoModel = ObterRegistroVeiBonus(veiBonusBaseModel);

            retornoModel.Bonus = identificador.BonusNovo;
            retornoModel.Modelo = identificador.Modelo;
            // The cast to DateTime? lets the nullable ZeraHora extension apply to the captured
            // instance date.
            retornoModel.DtaCadastro = ((DateTime?)dataAtual).ZeraHora();

            var result = CriaRegistroVeiBonus(retornoModel);

            // Matches the exact literal returned by CriaRegistroVeiBonus. If that message changes,
            // the duplicate result falls back to the insert message.
            if (result == "Registro gravado com sucesso")
                result = "Bônus duplicado com sucesso";

            return result;
        }

        /// <summary>
        /// Highest bonus number stored for the company.
        /// </summary>
        public int RetornaUltimoBonus(int empresa, IDbTransaction transaction = null)
        {
            var sql = @"SELECT 
                    max(VEI.BONUS)
					FROM VEI_BONUS VEI
					WHERE VEI.EMPRESA = :empresa";
			return DbContext.ObterScalar<int>(sql, new { empresa = empresa }, transaction);
        }

        /// <summary>
        /// The database computes max + 1. Example: bonuses 1, 2 and 7 give 8. Gaps are not reused.
        /// </summary>
        public int RetornaProximoBonus(int empresa, IDbTransaction transaction = null)
        {
            var sql = @"SELECT 
                    (max(VEI.BONUS) + 1)
					FROM VEI_BONUS VEI
					WHERE VEI.EMPRESA = :empresa";
			return DbContext.ObterScalar<int>(sql, new
			{
				empresa = empresa
			}, transaction);
		}

        /// <summary>
        /// Builds the search SQL step by step from whichever filter fields are set. Single values
        /// become named parameters bound from filtro. Date ranges are written into the SQL text
        /// through CNPUtils.DataPSql.
        /// </summary>
        public List<VeiBonusResultModel> ObterListaBonusFiltro(VeiBonusRequestModel filtro)
        {

            // The dialect name is passed to CNPUtils.DataPSql, whose output is spliced directly
            // into the SQL text of the BETWEEN clauses.
            string Database = DbContext.IsSqlServer() ? ("SQLSERVER"):("ORACLE");


			string sql = @" SELECT 
						VEB.EMPRESA Empresa,
						VEB.BONUS Bonus,
						VEB.MODELO Modelo,
						VEB.DTA_COMPRA_INICIO DtaCompraInicio,
						VEB.DTA_COMPRA_FIM DtaCompraFim,
						VEB.DTA_VENDA_INICIO DtaVendaInicio,
						VEB.DTA_VENDA_FIM DtaVendaFim,
						VEB.ANO_FABRICACAO AnoFabricacao,
						VEB.ANO_MODELO AnoModelo,
						VEB.VAL_BONUS ValBonus,
						VEB.NRO_COMUNICADO NroComunicado,
						VEB.PORTAS Portas,
						VEB.VALIDA_TOD_OPC ValidaTodOpc,
						VEB.GRUPO_BONUS GrupoBonus,
						VEB.DTA_EMPLACADO_INICIO DtaEmplacadoInicio,
						VEB.DTA_EMPLACADO_FIM DtaEmplacadoFim,
						VEB.DTA_PRODUCAO_INICIO DtaProducaoInicio,
						VEB.DTA_PRODUCAO_FIM DtaProducaoFim,
						VEB.DTA_CADASTRO DtaCadastro
					FROM VEI_BONUS VEB
						 WHERE VEB.EMPRESA = :Empresa";

			if (filtro.TodosOsBonus == false)
            {
                // Null or non-positive numbers are treated as "not filtered". The year filters
                // below follow the same rule.
                if (filtro.Bonus != null && filtro.Bonus > 0)
                {
                    sql += @"  and VEB.BONUS = :Bonus";
                }

                if (!String.IsNullOrEmpty(filtro.Modelo))
                {
                    sql += @"  and VEB.MODELO = :Modelo ";
                }

                if (filtro.AnoFabricacao != null && filtro.AnoFabricacao > 0)
                {
                    sql += @"  and VEB.ANO_FABRICACAO = :AnoFabricacao ";
                }

                if (filtro.AnoModelo != null && filtro.AnoModelo > 0)
                {
                    sql += @"  and VEB.ANO_MODELO = :AnoModelo ";
                }

                // With only the start date, it is an equality test on the start column. With both
                // dates, the start column must lie in the range.
                if (filtro.DtaCompraInicio != null)
                {
                    if (filtro.DtaCompraFim == null)
                    {
                        sql += @" and VEB.DTA_COMPRA_INICIO = :DtaCompraInicio ";
                    }
                    else
                    {
                        sql += $@" AND VEB.DTA_COMPRA_INICIO BETWEEN 
				 						      {CNPUtils.DataPSql(filtro.DtaCompraInicio, Database)} 
						      AND {CNPUtils.DataPSql(filtro.DtaCompraFim, Database)} ";
                    }
                }

                // When both compra dates are given, this block and the one above both fire.
                // Example: start 1 Mar and end 31 Mar require both DTA_COMPRA_INICIO and
                // DTA_COMPRA_FIM to fall between 1 and 31 Mar. Venda and producao follow the same
                // pattern.
                if (filtro.DtaCompraFim != null)
                {
                    if (filtro.DtaCompraInicio == null)
                    {
                        sql += @" and VEB.DTA_COMPRA_FIM = :DtaCompraFim ";
                    }
                    else
                    {
                        sql += $@" AND VEB.DTA_COMPRA_FIM BETWEEN 
												{CNPUtils.DataPSql(filtro.DtaCompraInicio, Database)} 
											AND {CNPUtils.DataPSql(filtro.DtaCompraFim, Database)} ";
                    }
                }

                if (filtro.DtaVendaInicio != null)
                {
                    if (filtro.DtaVendaFim == null)
                    {
                        sql += @" and VEB.DTA_VENDA_INICIO = :DtaVendaInicio ";
                    }
                    else
                    {
                        sql += $@" AND VEB.DTA_VENDA_INICIO BETWEEN 
												{CNPUtils.DataPSql(filtro.DtaVendaInicio, Database)} 
											AND {CNPUtils.DataPSql(filtro.DtaVendaFim, Database)} ";
                    }
                }

                if (filtro.DtaVendaFim != null)
                {
                    if (filtro.DtaVendaInicio == null)
                    {
                        sql += @" and VEB.DTA_VENDA_FIM = :DtaVendaFim ";
                    }
                    else
                    {
                        sql += $@" AND VEB.DTA_VENDA_FIM BETWEEN 
												{CNPUtils.DataPSql(filtro.DtaVendaInicio, Database)} 
											AND {CNPUtils.DataPSql(filtro.DtaVendaFim, Database)} ";
                    }
                }

                if (filtro.DtaProducaoInicio != null)
                {
                    if (filtro.DtaProducaoFim == null)
                    {
                        sql += @" and VEB.DTA_PRODUCAO_INICIO = :DtaProducaoInicio ";
                    }
                    else
                    {
                        sql += $@" AND VEB.DTA_PRODUCAO_INICIO BETWEEN 
												{CNPUtils.DataPSql(filtro.DtaProducaoInicio, Database)} 
											AND {CNPUtils.DataPSql(filtro.DtaProducaoFim, Database)} ";
                    }
                }

                if (filtro.DtaProducaoFim != null)
                {
                    if (filtro.DtaProducaoInicio == null)
                    {
                        sql += @" and VEB.DTA_PRODUCAO_FIM = :DtaProducaoFim ";
                    }
                    else
                    {
                        sql += $@" AND VEB.DTA_PRODUCAO_FIM BETWEEN 
												{CNPUtils.DataPSql(filtro.DtaProducaoInicio, Database)} 
											AND {CNPUtils.DataPSql(filtro.DtaProducaoFim, Database)} ";                        
                    }
                }

                // Cadastro has no end-only branch. A DtaCadastroFim given without
                // DtaCadastroInicio adds no condition.
                if (filtro.DtaCadastroInicio != null)
                {
                    if (filtro.DtaCadastroFim == null)
                    {
                        sql += @" and VEB.DTA_CADASTRO = :DtaCadastroInicio ";
                    }
                    else
                    {
                        sql += $@" AND VEB.DTA_CADASTRO BETWEEN 
												{CNPUtils.DataPSql(filtro.DtaCadastroInicio, Database)} 
											AND {CNPUtils.DataPSql(filtro.DtaCadastroFim, Database)} ";
                    }
                }

                if (!String.IsNullOrEmpty(filtro.NroComunicado))
                {
                    sql += @"  and VEB.NRO_COMUNICADO = :NroComunicado ";
                }
            }

            // Appended after all filters so the ORDER BY always ends the statement.
            sql += @" order by VEB.BONUS";

            // filtro itself is the parameter object, so placeholder names such as :Modelo and
            // :NroComunicado must match its property names.
            var ret = DbContext.ObterLista<VeiBonusResultModel>(sql, filtro, null, true);

            // An empty result throws BeltaroException with 412 instead of returning an empty list.
            if (ret.Count == 0)
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.", null, 412);

            return ret;
        }

        /// <summary>
        /// Inserts all 27 columns from the model's same-named properties. It reports the outcome as
        /// a message string, not a count.
        /// </summary>
        public string CriaRegistroVeiBonus(VeiBonusModel registro, IDbTransaction transaction = null)
        {
            var sql = @"INSERT INTO VEI_BONUS (
					EMPRESA,
					BONUS,
					MODELO,
					DTA_COMPRA_INICIO,
					DTA_COMPRA_FIM,
					DTA_VENDA_INICIO,
					DTA_VENDA_FIM,
					ANO_FABRICACAO,
					ANO_MODELO,
					VAL_BONUS,
					NRO_COMUNICADO,
					PORTAS,
					VALIDA_TOD_OPC,
					GRUPO_BONUS,
					DTA_EMPLACADO_INICIO,
					DTA_EMPLACADO_FIM,
					DTA_PRODUCAO_INICIO,
					DTA_PRODUCAO_FIM,
					DTA_CADASTRO,
					MNEMONICO,
					GRUPO_RESTRICOES,
					COR,
					COM_OPICIONAL,
					DATA_LICENCIAMENTO_INI,
					DATA_LICENCIAMENTO_FIM,
					DATA_FABRICACAO_INI,
					DATA_FABRICACAO_FIM)
					VALUES (
					:Empresa,
					:Bonus,
					:Modelo,
					:DtaCompraInicio,
					:DtaCompraFim,
					:DtaVendaInicio,
					:DtaVendaFim,
					:AnoFabricacao,
					:AnoModelo,
					:ValBonus,
					:NroComunicado,
					:Portas,
					:ValidaTodOpc,
					:GrupoBonus,
					:DtaEmplacadoInicio,
					:DtaEmplacadoFim,
					:DtaProducaoInicio,
					:DtaProducaoFim,
					:DtaCadastro,
					:Mnemonico,
					:GrupoRestricoes,
					:Cor,
					:ComOpicional,
					:DataLicenciamentoIni,
					:DataLicenciamentoFim,
					:DataFabricacaoIni,
					:DataFabricacaoFim)";
		var result = DbContext.Execute(sql, registro, transaction);
			// Any affected row gives the success text that DuplicaVeiBonus compares against; zero
			// rows gives the other message.
			if (result > 0)
				return "Registro gravado com sucesso";
			return "Nenhum registro foi gravado";
		}

		/// <summary>
		/// The SET list includes EMPRESA and BONUS, so an update can move a row to a new key. The
		/// WHERE uses :OriginalEmpresa and :OriginalBonus, which is why the new values and the
		/// identifier are wrapped together in VeiBonusUpdateModel.
		/// </summary>
		public string AlteraRegistroVeiBonus(VeiBonusModel registro, VeiBonusBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql = @"UPDATE VEI_BONUS SET 
						EMPRESA = :Empresa,
						BONUS = :Bonus,
						MODELO = :Modelo,
						DTA_COMPRA_INICIO = :DtaCompraInicio,
						DTA_COMPRA_FIM = :DtaCompraFim,
						DTA_VENDA_INICIO = :DtaVendaInicio,
						DTA_VENDA_FIM = :DtaVendaFim,
						ANO_FABRICACAO = :AnoFabricacao,
						ANO_MODELO = :AnoModelo,
						VAL_BONUS = :ValBonus,
						NRO_COMUNICADO = :NroComunicado,
						PORTAS = :Portas,
						VALIDA_TOD_OPC = :ValidaTodOpc,
						GRUPO_BONUS = :GrupoBonus,
						DTA_EMPLACADO_INICIO = :DtaEmplacadoInicio,
						DTA_EMPLACADO_FIM = :DtaEmplacadoFim,
						DTA_PRODUCAO_INICIO = :DtaProducaoInicio,
						DTA_PRODUCAO_FIM = :DtaProducaoFim,
						DTA_CADASTRO = :DtaCadastro,
						MNEMONICO = :Mnemonico,
						GRUPO_RESTRICOES = :GrupoRestricoes,
						COR = :Cor,
						COM_OPICIONAL = :ComOpicional,
						DATA_LICENCIAMENTO_INI = :DataLicenciamentoIni,
						DATA_LICENCIAMENTO_FIM = :DataLicenciamentoFim,
						DATA_FABRICACAO_INI = :DataFabricacaoIni,
						DATA_FABRICACAO_FIM = :DataFabricacaoFim
					WHERE
						EMPRESA = :OriginalEmpresa
					AND BONUS = :OriginalBonus";

            try
            {
                var result = DbContext.Execute(sql, new VeiBonusUpdateModel(registro, identificadorRegistro), transaction);
                if (result > 0)
                    return "Registro atualizado com sucesso";
                return "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                // Every failure is rethrown as BeltaroException with 412, and ex.ToString() is
                // appended to the message.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'VEI_BONUS'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412);
            }
        }

        /// <summary>
        /// Deletes by company and bonus. The message includes the row count, for example "1
        /// registro(s) excluído(s) com sucesso".
        /// </summary>
        public string ExcluiRegistroVeiBonus(int Empresa, int Bonus, IDbTransaction transaction = null)
        {
            var sql = @"DELETE FROM VEI_BONUS WHERE EMPRESA = :Empresa
					AND BONUS = :Bonus";
			try
			{
				// A VeiBonusModel is used only to carry Empresa and Bonus as parameters.
				var result = DbContext.Execute(sql, new VeiBonusModel { Empresa = Empresa, Bonus = Bonus }, transaction);
				if (result > 0)
					return result.ToString() + " registro(s) excluído(s) com sucesso";
				return "Nenhum registro foi excluído.";
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'VEI_BONUS'." + ex.ToString(), null, 412);
			}
		}
		
		#region Modulo Veiculo Bonus Opcional, Veiculo Bonus Opcional Sem, Veiculo Bonus Pacote

		/// <summary>
		/// Gets a join fragment for the bonus's opcionais, keyed by empresa, bonus and modelo, and
		/// lets veiOpcionalModulo build and run the selection with it.
		/// </summary>
		public SelRegistro SelecionarOpcionais(VeiRequestOpcionais pFiltro)
        {
            var leftJoin = veiBonusOpcional.ReturnSelOpcionais(pFiltro.Empresa, pFiltro.Bonus, pFiltro.Modelo);

            return veiOpcionalModulo.SelecionarOpcionais(pFiltro, leftJoin);
        }

        /// <summary>
        /// Same flow, but the fragment comes from veiBonusOpcional.ReturnSelSemOpcionais.
        /// </summary>
        public SelRegistro SelecionarSemOpcionais(VeiRequestOpcionais pFiltro)
        {
            var leftJoin = veiBonusOpcional.ReturnSelSemOpcionais(pFiltro.Empresa, pFiltro.Bonus, pFiltro.Modelo);

            return veiOpcionalModulo.SelecionarOpcionais(pFiltro, leftJoin);
        }

        /// <summary>
        /// The pacote fragment is keyed by empresa and bonus only, without modelo. true is passed
        /// through to SelecionarVeiPacotes.
        /// </summary>
        public SelRegistro SelecionarVeiPacotes(VeiRequestOpcionais pFiltro)
        {
            var leftJoin = veiBonusPacote.ReturnSelPacotes(pFiltro.Empresa, pFiltro.Bonus);

            return veiPacoteModulo.SelecionarVeiPacotes(pFiltro, leftJoin, true);
        }

        /// <summary>
        /// The revenda fragment, keyed by empresa and bonus, goes to gerRevendaModulo for the
        /// selection.
        /// </summary>
        public SelRegistro SelecionarBonusRevenda(VeiRequestRevenda pFiltro)
        {
            var lefJoin = veiBonusRevenda.ReturnSelBonusRevenda(pFiltro.Empresa, pFiltro.Bonus);

            return gerRevendaModulo.SelecionarBonusRevenda(pFiltro, lefJoin);
        }

        /// <summary>
        /// Replaces the whole opcional list of a bonus, not a merge. Example: "12;A,15;B" deletes
        /// the existing rows, then inserts opcionais 12 and 15; text after each ';' is ignored. A
        /// blank or whitespace list still deletes and commits, and returns "Nenhum Opcional
        /// Inserido".
        /// </summary>
        public string SalvarBonusOpcionais(VeiRequestInsereOpcionais request)
        {
            var msg = "Nenhum Opcional Inserido";
            // The method name is spelled BeginTrasaction, as the context defines it. The same
            // transaction must reach the delete and every insert so they commit or roll back
            // together.
            var transaction = DbContext.BeginTrasaction();

            try
            {
                // The delete runs first, so entries already stored are not inserted twice.
                veiBonusOpcional.ExcluiRegistroEmpresaBonusOpcional(request.Empresa, request.Bonus, transaction);
                if (!string.IsNullOrWhiteSpace(request.ListaOpcionais))
                {
                    foreach (var item in request.ListaOpcionais.Split(','))
                    {
                        // Only the first ';' field of each entry is used, converted with the ToInt
                        // extension.
                        var value = item.Split(';');
                        this.veiBonusOpcionalModel = new VeiBonusOpcionalModel()
                        {
                            Empresa = request.Empresa,
                            Bonus = request.Bonus,
                            Modelo = request.Modelo,
                            Opcional = value[0].ToInt()
                        };

                        veiBonusOpcional.CriaRegistroVeiBonusOpcional(veiBonusOpcionalModel, transaction);
                    }

                    msg = "Opcionais Inseridos OK";
                }

                DbContext.CommitTransaction(transaction);
                return msg;
            }
            catch (Exception)
            {
                // Undoes the delete and any inserts already made. The bare throw keeps the
                // original exception and its stack.
                DbContext.RollbackTransaction(transaction);
                throw;
            }
        }

        /// <summary>
        /// Same replace-in-one-transaction flow as SalvarBonusOpcionais, applied to the
        /// opcional-sem child table.
        /// </summary>
        public string SalvarBonusSemOpcionais(VeiRequestInsereOpcionais request)
        {
            var msg = "Nenhum Opcional Inserido";
            var transaction = DbContext.BeginTrasaction();

            try
            {
                veiBonusOpcionalSem.ExcluiRegistroEmpresaBonusOpcionalSem(request.Empresa, request.Bonus, transaction);
                if (!string.IsNullOrWhiteSpace(request.ListaOpcionais))
                {
                    foreach (var item in request.ListaOpcionais.Split(','))
                    {
                        var value = item.Split(';');
                        this.veiBonusOpcionalSemModel = new VeiBonusOpcionalSemModel()
                        {
                            Empresa = request.Empresa,
                            Bonus = request.Bonus,
                            Modelo = request.Modelo,
                            Opcional = value[0].ToInt()
                        };

                        veiBonusOpcionalSem.CriaRegistroVeiBonusOpcionalSem(veiBonusOpcionalSemModel, transaction);
                    }

                    msg = "Opcionais Inseridos OK";
                }

                DbContext.CommitTransaction(transaction);
                return msg;
            }
            catch (Exception)
            {
                DbContext.RollbackTransaction(transaction);
                throw;
            }
        }

        /// <summary>
        /// Same replace flow for pacotes. The first field of each entry is stored as text, without
        /// conversion.
        /// </summary>
        public string SalvarBonusPacotes(VeiRequestInserePacotes request)
        {
            var msg = "Nenhum Pacote Inserido";
            var transaction = DbContext.BeginTrasaction();

            try
            {
                veiBonusPacote.ExcluiRegistroEmpresaBonusPacote(request.Empresa, request.Bonus, transaction);

                if (!string.IsNullOrWhiteSpace(request.ListaPacotes))
                {
                    foreach (var item in request.ListaPacotes.Split(','))
                    {
                        var value = item.Split(';');
                        this.veiBonusPacoteModel = new VeiBonusPacoteModel()
                        {
                            Empresa = request.Empresa,
                            Bonus = request.Bonus,
                            Pacote = value[0]
                        };

                        veiBonusPacote.CriaRegistroVeiBonusPacote(veiBonusPacoteModel, transaction);
                    }

                    msg = "Pacotes Inseridos OK";
                }

                DbContext.CommitTransaction(transaction);
                return msg;
            }
            catch (Exception)
            {
                DbContext.RollbackTransaction(transaction);
                throw;
            }
        }

        /// <summary>
        /// Same replace flow for revendas. Each revenda is converted with ToInt, and the default
        /// message is "Nenhum Pacote Inserido".
        /// </summary>
        public string SalvarBonusRevendas(VeiRequestInsereRevendas request)
        {
            var msg = "Nenhum Pacote Inserido";
            var transaction = DbContext.BeginTrasaction();

            try
            {
                veiBonusRevenda.ExcluiRegistroEmpresaBonus(request.Empresa, request.Bonus, transaction);
                if (!string.IsNullOrWhiteSpace(request.ListaRevendas))
                {
                    foreach (var item in request.ListaRevendas.Split(','))
                    {
                        var value = item.Split(';');
                        this.veiBonusRevendaModel = new VeiBonusRevendaModel()
                        {
                            Empresa = request.Empresa,
                            Bonus = request.Bonus,
                            Revenda = value[0].ToInt()
                        };

                        veiBonusRevenda.CriaRegistroVeiBonusRevenda(veiBonusRevendaModel, transaction);
                    }

                    msg = "Revendas Inseridas OK";
                }

                DbContext.CommitTransaction(transaction);
                return msg;
            }
            catch (Exception)
            {
                DbContext.RollbackTransaction(transaction);
                throw;
            }
        }

        #endregion Modulo Veiculo Bonus Opcional, Veiculo Bonus Opcional Sem, Veiculo Bonus Pacote
        /// <summary>
        /// Delegates to funcoesGerais.PermissaoFuncao with the user and the fixed function number
        /// 562.
        /// </summary>
        public bool PermissaoAcessoUsuarioBonus(int usuario)
        {
            return funcoesGerais.PermissaoFuncao(usuario, 562);
        }

        /// <summary>
        /// Short form of the bonuses that match a company, modelo, ano modelo and ano fabricação
        /// exactly. The anonymous object's property names match the placeholders, so the order of
        /// its members does not matter.
        /// </summary>
        public List<VeiBonusResumoModel> ListarBonusResumido(int empresa, string modelo, int anoModelo, int anoFabricacao)
        {
            string sql = @"SELECT EMPRESA Empresa, 
                                       BONUS Bonus,
                                       MODELO Modelo,
                                       VAL_BONUS ValBonus, 
                                       NRO_COMUNICADO NroComunicado
                                  FROM VEI_BONUS 
                                 WHERE EMPRESA = :empresa 
                                   AND MODELO = :modelo 
                                   AND ANO_MODELO = :anoModelo
                                   AND ANO_FABRICACAO = :anoFabricacao";

            return DbContext.ObterLista<VeiBonusResumoModel>(sql, new { empresa, modelo, anoFabricacao, anoModelo }, null, true);
        }
    }
}
