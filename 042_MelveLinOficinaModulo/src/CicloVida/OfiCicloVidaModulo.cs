/*
 * Maintains vehicle life-cycle rules in OFI_CICLO_VIDA and turns them into follow-up contacts in
 * OFI_CICLO_VIDA_CONTATO. The create, update and delete methods share one transaction pattern: a
 * transaction passed in by the caller is left for the caller to finish, otherwise the method opens
 * its own on DbContext and commits or rolls it back itself. Processing flows from
 * ProcessarCiclosVida to CalcularCicloVida, which loads candidate vehicles through the query built
 * by MontaConsultaCicliVida. It then refreshes each vehicle's mileage average in
 * AtualizaDadosDoVeiculo and lets MantemContato derive the next due date and mileage, creating or
 * updating a pending contact. The contact and tracking-sheet helper modules are built on this
 * module's DbContext, and text-built queries wrap string values through EscapaAspas.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina.FichaSeguimento;
using MelveLin.DTO.Results.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using ColumnAttribute = System.ComponentModel.DataAnnotations.Schema.ColumnAttribute;

namespace MelveLin.Oficina.Modulo.CicloVida
{
    public class OfiCicloVidaModulo : BaseModulo
    {
        /// <summary>
        /// Helper modules created in the constructor from the same DbContext as this module, so
        /// their reads and writes go through the context this module uses.
        /// </summary>
        private readonly OfiCicloVidaContatoModulo ofiCicloVidaContatoModulo;
        private readonly FuncoesGerais funcoesGerais;
        private readonly OfiFichaSeguimentoModulo ofiFichaSeguimentoModulo;

        public OfiCicloVidaModulo() : this(null) { }
        /// <summary>
        /// Builds the three helpers after the base constructor has set DbContext, since each of
        /// them is handed DbContext rather than the raw parameter.
        /// </summary>
        public OfiCicloVidaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            ofiCicloVidaContatoModulo = new OfiCicloVidaContatoModulo(DbContext);
            funcoesGerais = new FuncoesGerais(DbContext);
            ofiFichaSeguimentoModulo = new OfiFichaSeguimentoModulo(DbContext);
        }

        /// <summary>
        /// Lists every rule of every company with no filter. Unlike the other reads here, it does
        /// not select DIAS_ANTECIPACAO, so DiasAntecipacao keeps the model's default.
        /// </summary>
        public List<OfiCicloVidaModel> ObterListaOfiCicloVida(IDbTransaction transaction = null)
        {
            var sql = @" SELECT ID Id,
								EMPRESA Empresa,
								DESCRICAO Descricao,
								CICLO_POR_MESES CicloPorMeses,
								CICLO_POR_KM CicloPorKm,
								REPETICAO_POR_MESES RepeticaoPorMeses,
								REPETICAO_POR_KM RepeticaoPorKm,
								SITUACOES Situacoes,
								MAOS_DE_OBRAS MaosDeObras,
								MARCAS Marcas,
								FAMILIAS Familias,
								MODELOS Modelos,
								VIGENCIA_INI VigenciaIni,
								VIGENCIA_FIM VigenciaFim,
								DTA_ULTIMO_PROCESS DtaUltimoProcess
                           FROM OFI_CICLO_VIDA ";

            return DbContext.ObterLista<OfiCicloVidaModel>(sql, new { }, transaction);
        }

        /// <summary>
        /// Returns the rule whose ID matches identificadorRegistro.Id, including DIAS_ANTECIPACAO.
        /// </summary>
        public OfiCicloVidaModel ObterRegistroOfiCicloVida(OfiCicloVidaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var sql = @" SELECT ID Id,
								EMPRESA Empresa,
								DESCRICAO Descricao,
								CICLO_POR_MESES CicloPorMeses,
								CICLO_POR_KM CicloPorKm,
								REPETICAO_POR_MESES RepeticaoPorMeses,
								REPETICAO_POR_KM RepeticaoPorKm,
								SITUACOES Situacoes,
								MAOS_DE_OBRAS MaosDeObras,
								MARCAS Marcas,
								FAMILIAS Familias,
								MODELOS Modelos,
								VIGENCIA_INI VigenciaIni,
								VIGENCIA_FIM VigenciaFim,
								DTA_ULTIMO_PROCESS DtaUltimoProcess,
								DIAS_ANTECIPACAO DiasAntecipacao
                           FROM OFI_CICLO_VIDA
                          WHERE ID = :Id ";

            // The model is bound directly as the parameter object, so its Id property fills :Id.
            return DbContext.Obter<OfiCicloVidaModel>(sql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Checks a rule before it is saved and collects every failing condition, so the caller
        /// gets all messages together rather than only the first. It also changes the record in
        /// place by cutting Descricao to 100 characters.
        /// </summary>
        public void ValidaDadosCicloVida(OfiCicloVidaModel registro)
        {
            var exceptionList = new ExceptionList();
            if (registro.Empresa <= 0)
            {
                exceptionList.AddMessage("Empresa não informada.");
            }

            if (string.IsNullOrEmpty(registro.Descricao))
            {
                exceptionList.AddMessage("Descrição não informada.");
            } else {
                // Truncation happens only when a description exists, so an empty one still
                // produces its own message.
                registro.Descricao = registro.Descricao.Truncate(100);
            }


            // Only the case where both flags are 'N' is rejected; a rule may be both monthly and
            // by mileage.
            if (registro.CicloPorMeses == 'N' && registro.CicloPorKm == 'N')
            {
                exceptionList.AddMessage("Informar se o ciclo de vida é por Mês ou KM.");
            }

            // A null repetition is treated as 0, so an enabled monthly cycle needs at least 1
            // month. MantemContato later reads RepeticaoPorMeses.Value on that basis.
            if (registro.CicloPorMeses == 'S' &&  (registro.RepeticaoPorMeses ?? 0) <= 0)
            {
                exceptionList.AddMessage("Informar a repetição por Mês.");
            }

            // The same rule applies to mileage: an enabled km cycle needs a positive
            // RepeticaoPorKm, which MantemContato reads with .Value and divides by the vehicle's
            // average.
            if (registro.CicloPorKm == 'S' && (registro.RepeticaoPorKm ?? 0) <= 0)
            {
                exceptionList.AddMessage("Informar a repetição por KM.");
            }

            if (string.IsNullOrEmpty(registro.Situacoes))
            {
                exceptionList.AddMessage("Informar a situação dos atendimentos para geração do ciclo.");
            }

            if (string.IsNullOrEmpty(registro.MaosDeObras))
            {
                exceptionList.AddMessage("Mão de Obra não informada.");
            }

            // Hands the collected messages over with HTTP 412 (PreconditionFailed), the status
            // this module also uses for update and delete failures.
            exceptionList.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }

        public int CriaRegistroOfiCicloVida(OfiCicloVidaModel registro, IDbTransaction transaction = null)
        {
            // When the caller supplies a transaction, this method never commits or rolls back; the
            // caller owns the outcome. Otherwise the context's own transaction is started here and
            // finished on every path below.
            bool transacaoAtiva = transaction != null;
            if (!transacaoAtiva)
            {
                transaction = DbContext.BeginTrasaction();
            }

            // The next ID is taken inside the same transaction before the insert and written into
            // registro.Id. The caller's object carries that ID even when the insert later reports
            // zero rows and 0 is returned.
            registro.Id = funcoesGerais.BuscaProximoNumeroTran(1, 1, "OFI_CICLO_VIDA", "ID", 1, "", 0, transaction);

            #region SQL Insert
            string sql = @"INSERT INTO OFI_CICLO_VIDA
                   (ID,
					EMPRESA,
					DESCRICAO,
					CICLO_POR_MESES,
					CICLO_POR_KM,
					REPETICAO_POR_MESES,
					REPETICAO_POR_KM,
                    DIAS_ANTECIPACAO,
					SITUACOES,
					MAOS_DE_OBRAS,
					MARCAS,
					FAMILIAS,
					MODELOS,
					VIGENCIA_INI,
					VIGENCIA_FIM,
					DTA_ULTIMO_PROCESS)
            VALUES (:Id,
					:Empresa,
					:Descricao,
					:CicloPorMeses,
					:CicloPorKm,
					:RepeticaoPorMeses,
					:RepeticaoPorKm,
                    :DiasAntecipacao,
					:Situacoes,
					:MaosDeObras,
					:Marcas,
					:Familias,
					:Modelos,
					:VigenciaIni,
					:VigenciaFim,
					:DtaUltimoProcess)";
            #endregion

            try
            {
                var retorno = DbContext.Execute(sql, registro, transaction) > 0;

                // Success means at least one affected row; zero rows rolls back an own transaction
                // and returns 0 rather than throwing.
                if (retorno)
                {
                    if (!transacaoAtiva)
                    {
                        DbContext.CommitTransaction();
                    }
                    return registro.Id;
                }
                else
                {
                    if (!transacaoAtiva)
                    {
                        DbContext.RollbackTransaction();
                    }
                    return 0;
                }
            }
            catch (Exception ex)
            {
                // Any database error rolls back an own transaction first, then is wrapped in
                // BeltaroException with the original exception and a stack trace.
                if (!transacaoAtiva)
                {
                    DbContext.RollbackTransaction();
                }
                throw new BeltaroException(ex, "Falha ao gravar registro na tabela OFI_CICLO_VIDA",
                    ex.Message,
                    new StackTrace(true));
            }
        }

        /// <summary>
        /// Updates the row found by the identifier's ID and may also change the ID itself, because
        /// SET ID = :Id and WHERE ID = :OriginalId are separate parameters.
        /// </summary>
        public string AlteraRegistroOfiCicloVida(OfiCicloVidaModel registro,
            OfiCicloVidaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            bool transacaoAtiva = transaction != null;
            if (!transacaoAtiva)
            {
                transaction = DbContext.BeginTrasaction();
            }

            #region SQL Update
            string sql = @" UPDATE OFI_CICLO_VIDA
                            SET ID = :Id,
								EMPRESA = :Empresa,
								DESCRICAO = :Descricao,
								CICLO_POR_MESES = :CicloPorMeses,
								CICLO_POR_KM = :CicloPorKm,
								REPETICAO_POR_MESES = :RepeticaoPorMeses,
								REPETICAO_POR_KM = :RepeticaoPorKm,
                                DIAS_ANTECIPACAO = :DiasAntecipacao,
								SITUACOES = :Situacoes,
								MAOS_DE_OBRAS = :MaosDeObras,
								MARCAS = :Marcas,
								FAMILIAS = :Familias,
								MODELOS = :Modelos,
								VIGENCIA_INI = :VigenciaIni,
								VIGENCIA_FIM = :VigenciaFim,
								DTA_ULTIMO_PROCESS = :DtaUltimoProcess 
                          WHERE ID = :OriginalId ";
            #endregion

            try
            {
                bool retorno = false;
                // OfiCicloVidaUpdateModel combines the new values with the identifier so one
                // parameter object can supply both :Id and :OriginalId.
                var parametrosUp = new OfiCicloVidaUpdateModel(registro, identificadorRegistro);

                retorno = DbContext.Execute(sql, parametrosUp, transaction) > 0;

                // Zero affected rows (no row with OriginalId) is reported through the returned
                // message, with an own transaction rolled back, not through an exception.
                if (retorno)
                {
                    if (!transacaoAtiva)
                    {
                        DbContext.CommitTransaction();
                    }
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    if (!transacaoAtiva)
                    {
                        DbContext.RollbackTransaction();
                    }
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (Exception ex)
            {
                // On failure the message carries the full ex.ToString() text together with a hint
                // about tables in use or foreign keys, and the status is 412.
                if (!transacaoAtiva)
                {
                    DbContext.RollbackTransaction();
                }
                throw new BeltaroException("Erro ao atualizar registro na tabela 'OFI_CICLO_VIDA'." +
                    "Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(),
                    "", null, (int)HttpStatusCode.PreconditionFailed);
            }
        }

        /// <summary>
        /// Deletes one rule, but only when no contact of any situation refers to it; that check
        /// runs inside the same transaction as the delete.
        /// </summary>
        public string ExcluiRegistroOfiCicloVida(int Id, IDbTransaction transaction = null)
        {
            bool transacaoAtiva = transaction != null;
            if (!transacaoAtiva)
            {
                transaction = DbContext.BeginTrasaction();
            }

            if (TotalContatoCiclo(Id, transaction) > 0) {
                // The own transaction is rolled back before throwing, because the throw leaves the
                // method before the try block below could finish it.
                if (!transacaoAtiva)
                {
                    DbContext.RollbackTransaction();
                }
                throw new BeltaroException("Não é possível excluir Ciclo de Vida com Contatos gerados.", null, (int)HttpStatusCode.PreconditionFailed);
            }

            #region SQL Delete
            var sql = "DELETE FROM OFI_CICLO_VIDA WHERE ID = :Id";
            #endregion

            try
            {
                // A model holding only Id is enough, since :Id is the only parameter of the
                // DELETE.
                var deleted = DbContext.Execute(sql, new OfiCicloVidaModel() { Id = Id }, transaction);

                if (deleted > 0)
                {
                    if (!transacaoAtiva)
                    {
                        DbContext.CommitTransaction();
                    }
                    return deleted.ToString() + "registro(s) excluído(s) com sucesso";
                }
                else
                {
                    if (!transacaoAtiva)
                    {
                        DbContext.RollbackTransaction();
                    }
                    return "Nenhum registro foi excluído.";
                }
            }
            catch (Exception ex)
            {
                if (!transacaoAtiva)
                {
                    DbContext.RollbackTransaction();
                }
                throw new BeltaroException("Erro ao excluir registro na tabela 'OFI_CICLO_VIDA'." + ex.ToString(),
                    null,
                    (int)HttpStatusCode.PreconditionFailed);
            }
        }

        /// <summary>
        /// Builds a filtered rule list from the filter object by reflection. Each non-null property
        /// adds an AND clause on the column named by its ColumnAttribute, with the form of the
        /// clause chosen by the property's type and CategoryAttribute.
        /// </summary>
        public List<OfiCicloVidaModel> ObterListaOfiCicloVida(FiltroOfiCicloVidaModel registro, IDbTransaction transaction = null)
        {
            var sqlSelect = new StringBuilder();

            // Empresa is written into the base WHERE, so every result belongs to one company; it
            // is listed below so the loop does not add it a second time.
            sqlSelect.Append($@" SELECT ID Id,
								EMPRESA Empresa,
								DESCRICAO Descricao,
								CICLO_POR_MESES CicloPorMeses,
								CICLO_POR_KM CicloPorKm,
								REPETICAO_POR_MESES RepeticaoPorMeses,
								REPETICAO_POR_KM RepeticaoPorKm,
                                DIAS_ANTECIPACAO DiasAntecipacao,
								SITUACOES Situacoes,
								MAOS_DE_OBRAS MaosDeObras,
								MARCAS Marcas,
								FAMILIAS Familias,
								MODELOS Modelos,
								VIGENCIA_INI VigenciaIni,
								VIGENCIA_FIM VigenciaFim,
								DTA_ULTIMO_PROCESS DtaUltimoProcess
						 FROM OFI_CICLO_VIDA
						 WHERE EMPRESA = {registro.Empresa} ");

            List<string> PropriedadesEspeciais = new List<string> { "Empresa" };

            foreach (PropertyInfo property in typeof(FiltroOfiCicloVidaModel).GetProperties())
            {
                if (!PropriedadesEspeciais.Contains(property.Name))
                {
                    // Null properties add no clause, so leaving a filter field null means no
                    // restriction on that column.
                    object value = property.GetValue(registro);

                    if (value != null)
                    {
                        IEnumerable<System.Attribute> attributes = property.GetCustomAttributes();
                        string campoBanco = (attributes.Where(a => a is ColumnAttribute).FirstOrDefault() as ColumnAttribute)?.Name;
                        Type propertyType = property.PropertyType;

                        // Nullable types such as int? or DateTime? are unwrapped, so they take the
                        // same branches as their underlying type.
                        if (propertyType.IsGenericType && propertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
                        {
                            propertyType = propertyType.GetGenericArguments()[0];
                        }

                        // An int of 0 or below counts as not set and adds nothing.
                        if (propertyType == typeof(int) && (int)value > 0)
                        {
                            CategoryAttribute Category = attributes.Where(a => a is CategoryAttribute).FirstOrDefault() as CategoryAttribute;
                            // Properties marked EnumType do not map to a column directly. Only
                            // TipoCiclo is handled: 2 adds CICLO_POR_MESES = 'S', 3 adds
                            // CICLO_POR_KM = 'S', and any other value adds no clause.
                            if (Category != null && Category.Category == "EnumType")
                            {
                                if (property.Name == "TipoCiclo" && value != null)
                                {
                                    if (Convert.ToInt32(value) == 2)
                                    {
                                        sqlSelect.Append($@"AND CICLO_POR_MESES = 'S' ");
                                    }
                                    else if (Convert.ToInt32(value) == 3)
                                    {
                                        sqlSelect.Append($@"AND CICLO_POR_KM = 'S' ");
                                    }
                                }
                            }
                            else
                            {
                                // Other positive ints become a plain equality, for example a
                                // property mapped to REPETICAO_POR_MESES with value 6 gives "AND
                                // REPETICAO_POR_MESES = 6".
                                sqlSelect.Append($@"AND {campoBanco} = {value} ");
                            }
                        }
                        else if (propertyType == typeof(string) && !string.IsNullOrEmpty(value.ToString()))
                        {
                            CategoryAttribute Category = attributes.Where(a => a is CategoryAttribute).FirstOrDefault() as CategoryAttribute;
                            // ArrayString values are comma lists matched as substrings and joined
                            // with OR. For example "A,B" gives "AND ( MARCAS LIKE '%A%'  OR MARCAS
                            // LIKE '%B%' )", so a row matches if its stored list contains either
                            // part.
                            if (Category != null && Category.Category == "ArrayString")
                            {
                                var strings = value.ToString().Split(',');

                                sqlSelect.Append($@"AND ( ");
                                for (var i = 0; i < strings.Length; i++)
                                {
                                    if (i == 0)
                                        sqlSelect.Append($@"{campoBanco} LIKE '%{EscapaAspas(strings[i])}%' ");
                                    else
                                        sqlSelect.Append($@" OR {campoBanco} LIKE '%{EscapaAspas(strings[i])}%' ");
                                }
                                sqlSelect.Append($@") ");
                            }
                            else
                            {
                                // A plain string is used as the LIKE pattern as given, with no %
                                // added, so it matches exactly unless the value itself contains
                                // wildcards.
                                sqlSelect.Append($@"AND {campoBanco} LIKE '{EscapaAspas(value.ToString())}' ");
                            }
                        }
                        else if (propertyType == typeof(char) && !string.IsNullOrEmpty(value.ToString()))
                        {
                            sqlSelect.Append($@"AND {campoBanco} = '{EscapaAspas(value.ToString())}' ");
                        }

                        else if (propertyType == typeof(DateTime) && (DateTime)value != DateTime.MinValue)
                        {
                            // Dates are turned into literal text for the database type reported by
                            // Conexao.BancoDados().
                            string dateBanco = CNPUtils.DataPSql(Convert.ToDateTime(value), Conexao.BancoDados());

                            // VIGENCIA_INI and DTA_ULTIMO_PROCESS act as lower bounds and
                            // VIGENCIA_FIM as an upper bound; a date property mapped to any other
                            // column adds no clause.
                            if (campoBanco == "VIGENCIA_INI" || campoBanco == "DTA_ULTIMO_PROCESS")
                            {
                                sqlSelect.Append($@"AND {campoBanco} >= {dateBanco} ");
                            }
                            else if (campoBanco == "VIGENCIA_FIM")
                            {
                                sqlSelect.Append($@"AND {campoBanco} <= {dateBanco} ");
                            }
                        }
                    }
                }
            }

            return DbContext.ObterLista<OfiCicloVidaModel>(sqlSelect.ToString(), new { }, transaction);
        }

        /// <summary>
        /// Sets up a SelRegistro picker listing ID and description of the company's rules, passes
        /// through the caller's multiple-choice flag and current selection, and runs it before
        /// returning it.
        /// </summary>
        public SelRegistro SelRegistroCicloVida(OfiCicloVidaBuscaSelregistro request)
        {
            var selRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Código",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = $@"SELECT ID, DESCRICAO FROM OFI_CICLO_VIDA WHERE EMPRESA = {request.Empresa}",
                Colunas = new string[] { "Código", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = request.MultiplaEscolha,
                fSelecionados = request.Selecionados
            };

            selRegistro.execute();

            return selRegistro;
        }

        /// <summary>
        /// Runs every rule of the filter's company, or only the listed ones, and sums the counts
        /// returned by CalcularCicloVida into the result message.
        /// </summary>
        public string ProcessarCiclosVida(ProcessamentoCicloVidaModel filtro, IDbTransaction transaction = null)
        {
            int qtd = 0;

            var sqlSelect = new StringBuilder();
            sqlSelect.Append($@" SELECT ID Id,
										EMPRESA Empresa,
										DESCRICAO Descricao,
										CICLO_POR_MESES CicloPorMeses,
										CICLO_POR_KM CicloPorKm,
										REPETICAO_POR_MESES RepeticaoPorMeses,
										REPETICAO_POR_KM RepeticaoPorKm,
										DIAS_ANTECIPACAO DiasAntecipacao,
										SITUACOES Situacoes,
										MAOS_DE_OBRAS MaosDeObras,
										MARCAS Marcas,
										FAMILIAS Familias,
										MODELOS Modelos,
										VIGENCIA_INI VigenciaIni,
										VIGENCIA_FIM VigenciaFim,
										DTA_ULTIMO_PROCESS DtaUltimoProcess
						 FROM OFI_CICLO_VIDA
						 WHERE EMPRESA = {filtro.Empresa} ");
            if (!string.IsNullOrEmpty(filtro.CiclosVida))
            {
                // Each comma-separated ID is trimmed and parsed with int.Parse, so only numbers
                // reach the IN list. Text that is not a number throws FormatException before any
                // query runs. For example " 3, 7" gives "AND ID IN(3,7)".
                sqlSelect.Append($@"AND ID IN({string.Join(',', filtro.CiclosVida.Split(',').Select(x => int.Parse(x.Trim())))}) ");
            }

            var ciclos = DbContext.ObterLista<OfiCicloVidaModel>(sqlSelect.ToString(), new { }, transaction);

            foreach (var ciclo in ciclos)
            {
                qtd += CalcularCicloVida(ciclo, filtro); 
            }

            return $"Processamento realizado com sucesso. {qtd} Contato(s) Gerados/Atualizados.";
        }

        /// <summary>
        /// The count returned covers every vehicle that passed AtualizaDadosDoVeiculo. That
        /// includes vehicles for which MantemContato writes nothing, either because the contact is
        /// unchanged or because no due date could be found.
        /// </summary>
        public int CalcularCicloVida(OfiCicloVidaModel ofiCicloVida, ProcessamentoCicloVidaModel filtro, IDbTransaction transaction = null)
        {
            var lisVeiculos = ObterVeiculosCicloVida(ofiCicloVida, filtro, transaction);

            int qtdContatos = 0;
            foreach (var veiculo in lisVeiculos)
            {
                // AtualizaDadosDoVeiculo both filters and prepares the vehicle. It fills KmAtual
                // and a positive KmMedia, which MantemContato relies on for its division.
                if (AtualizaDadosDoVeiculo(veiculo, null))
                {
                    MantemContato(ofiCicloVida, veiculo, filtro, transaction);
                    qtdContatos++;
                }
            }

            return qtdContatos;
        }

        /// <summary>
        /// Derives the repeat interval in days from the rule and the vehicle's monthly average
        /// mileage, pulls it forward by DiasAntecipacao, and finds the first due date after today.
        /// It then either updates the vehicle's pending contact for this rule or creates a new one.
        /// </summary>
        public void MantemContato(OfiCicloVidaModel ofiCicloVida, VeiculosCicloVidaModel veiculo, ProcessamentoCicloVidaModel filtro, IDbTransaction transaction = null) 
        {
            int qtdMeses = 0;
            int dias = 0;
            if (ofiCicloVida.CicloPorKm == 'S') {
                // Km cycle: months are RepeticaoPorKm / KmMedia with integer division, while days
                // round the months up and use 30 days per month. For example 10000 km at 1500
                // km/month gives qtdMeses 6 and dias ceil(6.67)*30 = 210. KmMedia must be positive
                // here, which CalcularCicloVida ensures.
                qtdMeses = ofiCicloVida.RepeticaoPorKm.Value / (veiculo.KmMedia ?? 0);
                dias = (int)Math.Ceiling((decimal)ofiCicloVida.RepeticaoPorKm.Value / (veiculo.KmMedia ?? 0)) * 30;
            }

            if (ofiCicloVida.CicloPorMeses == 'S') { 
                // When the rule is also monthly, the shorter interval wins. With RepeticaoPorMeses
                // 6, 180 days is below 210, so dias becomes 180 and qtdMeses 6. With no km cycle
                // (dias 0), the monthly interval is always used.
                if (dias == 0 || dias > ofiCicloVida.RepeticaoPorMeses * 30) {
                    dias = ofiCicloVida.RepeticaoPorMeses.Value * 30;
                    qtdMeses = ofiCicloVida.RepeticaoPorMeses.Value;
                } 
            }

            // The interval must be longer than the anticipation. For example 180 days with
            // DiasAntecipacao 15 gives a 165-day step, while an anticipation of 180 or more
            // creates or updates nothing.
            if (dias > 0 && dias > ofiCicloVida.DiasAntecipacao)
            {
                dias -= ofiCicloVida.DiasAntecipacao;

                DateTime dataPrevista = veiculo.DtaContato.AddDays(dias);
                int cont = 0;
                // Starting from the last contact date, the step is added repeatedly until the date
                // falls after today. For example a contact 400 days ago with a 165-day step lands
                // on 330 days after it, then on 495, which is 95 days ahead.
                while (dataPrevista.Date <= DateTime.Now.Date && cont < 200)
                {
                    dataPrevista = dataPrevista.AddDays(dias);
                    cont++;
                }
                // After 200 steps the search stops and the vehicle is left untouched. This bounds
                // the loop when the contact is very old relative to the step.
                if (cont >= 200) { return; }

                // The next due mileage is the current mileage plus the km repetition, capped at
                // 99,999,999. For example 42000 + 10000 = 52000; with no km repetition it equals
                // KmAtual.
                int kilometragem = Math.Min((veiculo.KmAtual ?? 0) + (ofiCicloVida.RepeticaoPorKm ?? 0), 99_999_999);

                // CicVidConId comes from the left join in MontaConsultaCicliVida and is set only
                // when a pending ('P') contact already exists for this vehicle and rule.
                if (veiculo.CicVidConId != null)
                {
                    var cicloVidaContato = ofiCicloVidaContatoModulo.ObterRegistroOfiCicloVidaContato(new OfiCicloVidaContatoBaseModel()
                    {
                        Id = veiculo.CicVidConId.Value,
                    }, transaction);

                    // When every derived value matches what is stored, the method returns early,
                    // so rerunning the processing does not rewrite unchanged contacts.
                    if (cicloVidaContato.ContatoAnterior == veiculo.Contato &&
                           cicloVidaContato.KilometragemAnterior == veiculo.KmAtual &&
                           cicloVidaContato.Kilometragem == kilometragem &&
                           cicloVidaContato.DtaPrevista == dataPrevista &&
                           cicloVidaContato.DtaContatoAnterior == veiculo.DtaContato &&
                           cicloVidaContato.QtdMeses == qtdMeses)
                    {
                        return;
                    }

                    // This reads ATIVO from the FAT_VENDEDOR row of the contact's own user in the
                    // contact's company and branch.
                    string CnpSql = @"SELECT ATIVO FROM FAT_VENDEDOR FV WHERE FV.EMPRESA = " + cicloVidaContato.Empresa + " AND FV.REVENDA = " + cicloVidaContato.Revenda + " AND FV.USUARIO = :Usuario";
                    string Ativo = DbContext.ObterScalar<string>(CnpSql.ToString(), new { cicloVidaContato.Usuario }, transaction);

                    if (Ativo == "S")
                    {
                        cicloVidaContato.Usuario = RetornarProximoVendedor(filtro.Usuarios, cicloVidaContato.Empresa ?? 0, cicloVidaContato.Revenda ?? 0, transaction);
                    }
                    // The stored contact is refreshed with the latest visit, mileage, due date and
                    // month count, keeping its ID, company and branch.
                    cicloVidaContato.ContatoAnterior = veiculo.Contato;
                    cicloVidaContato.KilometragemAnterior = veiculo.KmAtual;
                    cicloVidaContato.Kilometragem = kilometragem;
                    cicloVidaContato.DtaPrevista = dataPrevista;
                    cicloVidaContato.DtaContatoAnterior = veiculo.DtaContato;
                    cicloVidaContato.QtdMeses = qtdMeses;

                    ofiCicloVidaContatoModulo.AlteraRegistroOfiCicloVidaContato(cicloVidaContato, new OfiCicloVidaContatoBaseModel()
                    {
                        Id = cicloVidaContato.Id
                    }, transaction);
                }
                else
                {
                    // A new contact starts in situation 'P', the same situation the candidate
                    // query uses to find existing contacts on later runs. It is assigned to the
                    // seller RetornarProximoVendedor picks for the vehicle's company and branch.
                    var contato = new OfiCicloVidaContatoModel()
                    {
                        Empresa = veiculo.Empresa,
                        Revenda = veiculo.Revenda,
                        ContatoAnterior = veiculo.Contato,
                        Chassi = veiculo.Chassi,
                        CicloVidaId = ofiCicloVida.Id,
                        KilometragemAnterior = veiculo.KmAtual,
                        Kilometragem = kilometragem,
                        DtaAtualizacao = DateTime.Now,
                        DtaPrevista = dataPrevista,
                        DtaContatoAnterior = veiculo.DtaContato,
                        QtdMeses = qtdMeses,
                        Situacao = 'P',
                        Usuario = RetornarProximoVendedor(filtro.Usuarios, veiculo.Empresa ?? 0, veiculo.Revenda ?? 0, transaction)
                    };

                    ofiCicloVidaContatoModulo.CriaRegistroOfiCicloVidaContato(contato, transaction);
                }
            }
        }

        /// <summary>
        /// Prepares a vehicle for contact generation by changing it in place, and returns false
        /// when it cannot be used. On success its KmAtual, first-sale date and new KmMedia are also
        /// written to OFI_FICHA_SEGUIMENTO.
        /// </summary>
        public bool AtualizaDadosDoVeiculo(VeiculosCicloVidaModel veiculo, IDbTransaction transaction = null)
        {
            if (veiculo.DtaPrimeiraVenda == null)
            {
                // When no first-sale date is known, it falls back to 1 January of the manufacture
                // year, then of the model year. A missing or implausible year (1900 or earlier)
                // rejects the vehicle.
                int ano = veiculo.AnoFabricacao ?? veiculo.AnoModelo ?? 0;

                if (ano > 1900)
                {
                    veiculo.DtaPrimeiraVenda = new DateTime(ano, 1, 1);
                }
                else {
                    return false;
                }
            }

            // The mileage recorded on the last service order replaces the sheet's KmAtual when it
            // is higher, so the larger reading is kept. For example a sheet value of 40000 and an
            // order value of 42000 give 42000.
            if ((veiculo.KmAtual ?? 0) < (veiculo.Kilometragem ?? 0))
            {
                veiculo.KmAtual = veiculo.Kilometragem;
            }
            // Vehicles with no positive mileage, or whose first-sale date is in 1900 or earlier,
            // are rejected before the average is calculated.
            if ((veiculo.KmAtual ?? 0) <= 0 || veiculo.DtaPrimeiraVenda.GetValueOrDefault(new DateTime(1900, 1, 1)).Year <= 1900)
            {
                return false;
            }

            veiculo.KmMedia = CalcularMediaKM(veiculo);

            // A zero or negative average is rejected here, because MantemContato divides the km
            // repetition by it.
            if ((veiculo.KmMedia ?? 0) <= 0)
            {
                return false;
            }

            // The transaction passed to this method is forwarded, so the sheet update joins it
            // when one is given.
            AtualizarMediaKM(veiculo.Chassi, veiculo.KmAtual.Value, veiculo.DtaPrimeiraVenda.Value, veiculo.KmMedia.Value, DateTime.Now, transaction);

            return true;
        }

        public List<VeiculosCicloVidaModel> ObterVeiculosCicloVida(OfiCicloVidaModel ofiCicloVida, ProcessamentoCicloVidaModel filtro, IDbTransaction transaction = null)
        {
            var SQL = MontaConsultaCicliVida(ofiCicloVida, filtro);

            return DbContext.ObterLista<VeiculosCicloVidaModel>(SQL, new { }, transaction);
        }

        /// <summary>
        /// Writes the mileage data to every OFI_FICHA_SEGUIMENTO row with this chassis; the
        /// affected-row count is not checked.
        /// </summary>
        public void AtualizarMediaKM(string chassi, int kmAtual, DateTime dtaPrimeiraVenda, int kmMedia, DateTime dtaAtualizacaoKm, IDbTransaction transaction = null)
        {
            #region SQL UPDATE
            List<string> sqlUpdateCampos = new List<string>();

            sqlUpdateCampos.Add(@" KM_ATUAL = :kmAtual ");

            sqlUpdateCampos.Add(@" KM_MEDIA = :kmMedia ");

            sqlUpdateCampos.Add(@" DTA_ATUALIZACAO_KM = :dtaAtualizacaoKm ");

            sqlUpdateCampos.Add(@" DTA_PRIMEIRA_VENDA = :dtaPrimeiraVenda ");

            var sql = "update OFI_FICHA_SEGUIMENTO set " + string.Join(',', sqlUpdateCampos) + " where CHASSI = :chassi ";
            #endregion

            DbContext.Execute(sql, new { kmAtual, kmMedia, dtaAtualizacaoKm, dtaPrimeiraVenda, chassi }, transaction);
        }

        /// <summary>
        /// Builds the candidate-vehicle query for one rule. For each chassis it takes the highest
        /// contact number among visits with a service whose labour code is in the rule's
        /// MaosDeObras, joined with that visit's contact date, service-order mileage and any
        /// pending contact for this rule.
        /// </summary>
        public string MontaConsultaCicliVida(OfiCicloVidaModel ofiCicloVida, ProcessamentoCicloVidaModel filtro)
        {
            List<string> Filtros = new List<string>();


            // The situation filter text comes from OfiAtendimentoModulo.FiltroSituacoes using the
            // rule's Situacoes. It is the first entry joined after the fixed WHERE below, which
            // ends with no trailing connector.
            Filtros.Add(OfiAtendimentoModulo.FiltroSituacoes(ofiCicloVida.Situacoes, true));
            Filtros.Add($" OA.REVENDA = {filtro.Revenda} ");
            var select = $@"select DISTINCT OFS.CHASSI,
                                  OFS.PLACA,
	                              CC.EMPRESA,
	                              CC.REVENDA,
	                              CC.CONTATO,
	                              OFS.ANO_FABRICACAO AnoFabricacao,
	                              OFS.ANO_MODELO AnoModelo,
	                              OFS.KM_ATUAL KmAtual,
	                              OFS.KM_MEDIA KmMedia,
	                              coalesce(OFS.DTA_PRIMEIRA_VENDA, OFS.DTA_VENDA) DtaPrimeiraVenda,
	                              OOS.KILOMETRAGEM Kilometragem,
	                              CC.DTA_CONTATO DtaContato,
	                              OCVF.ID CicVidConId
	                         from OFI_FICHA_SEGUIMENTO OFS
	                        inner join (select max(OA.CONTATO) CONTATO,
		                                       OA.EMPRESA,
		                                       OA.REVENDA,
		                                       OA.CHASSI
	                                      from OFI_ATENDIMENTO OA
	                                     inner join OFI_SERVICO_SOLICITADO OSS on (OSS.EMPRESA = OA.EMPRESA and OSS.REVENDA = OA.REVENDA and OSS.CONTATO = OA.CONTATO)
	                                     inner join OFI_SERVICO OS on (OS.EMPRESA = OSS.EMPRESA and OS.SERVICO = OSS.SERVICO)
	                                     where OS.MAODEOBRA in ( {string.Join(',', ofiCicloVida.MaosDeObras.Split(',').Select(x => @"'" + EscapaAspas(x)  + @"'"))} )
	                                     group by OA.EMPRESA,
	                                              OA.REVENDA,
	                                              OA.CHASSI
	                                   ) OAU on (OAU.CHASSI = OFS.CHASSI)
	                        inner join OFI_ATENDIMENTO OA on (OA.EMPRESA = OAU.EMPRESA
	                                                      and OA.REVENDA = OAU.REVENDA
	                                                      and OA.CONTATO = OAU.CONTATO)
	                        inner join CAC_CONTATO CC on (CC.EMPRESA = OA.EMPRESA
	                                                  and CC.REVENDA = OA.REVENDA
	                                                  and CC.CONTATO = OA.CONTATO)
	                         left join OFI_ORDEM_SERVICO OOS on (OOS.EMPRESA = CC.EMPRESA
	                                                         and OOS.REVENDA = CC.REVENDA
	                                                         and OOS.CONTATO = CC.CONTATO)
	                         left join OFI_SERVICO_OS OSO on (OSO.EMPRESA = OA.EMPRESA
	                                                      and OSO.REVENDA = OA.REVENDA
	                                                      and OSO.CONTATO = OA.CONTATO)
	                         left join OFI_ORCAMENTO OO ON (OA.EMPRESA = OO.EMPRESA
	                                                    AND OA.REVENDA = OO.REVENDA
	                                                    AND OA.CONTATO = OO.CONTATO
	                                                    AND EXISTS (SELECT 1
	                                                                  FROM OFI_SOLICITACAO OS 
	    														         WHERE OS.NRO_ORCAMENTO = OO.NRO_ORCAMENTO
	    													               AND OS.EMPRESA = OA.EMPRESA
																		   AND OS.REVENDA = OA.REVENDA))
	                          inner join VEI_MODELO VM on (VM.EMPRESA = OFS.EMPRESA and VM.MODELO = OFS.MODELO {(!string.IsNullOrEmpty(ofiCicloVida.Modelos) 
                                                                                                                  ? "AND VM.MODELO in ( " + string.Join(',', ofiCicloVida.Modelos.Split(',').Select(x => @"'" + EscapaAspas(x) +@"'")) + " )" : "")})
	                          left join OFI_CICLO_VIDA_CONTATO OCVF on (OCVF.EMPRESA = OA.EMPRESA
														                      and OCVF.REVENDA = OA.REVENDA
														                      and OCVF.CHASSI = OA.CHASSI
														                      and OCVF.SITUACAO in ('P')
														                      and OCVF.CICLO_VIDA_ID = {ofiCicloVida.Id})
	                         where coalesce(OFS.LISTA_NEGRA,'N') = 'N' 
                               and OOS.KILOMETRAGEM < 99999999";

            // The rule's validity dates limit the contact date: both dates give a BETWEEN, and a
            // single date gives a one-sided bound. Dates are cut to day precision before being
            // turned into literals.
            if (ofiCicloVida.VigenciaIni.HasValue && ofiCicloVida.VigenciaFim.HasValue)
            {
                var dtaIni = CNPUtils.DataPSql(ofiCicloVida.VigenciaIni.Value.Date, Conexao.BancoDados());
                var dtaFim = CNPUtils.DataPSql(ofiCicloVida.VigenciaFim.Value.Date, Conexao.BancoDados());
                Filtros.Add($" CC.DTA_CONTATO between {dtaIni} and {dtaFim} ");
            }
            else if (ofiCicloVida.VigenciaIni.HasValue)
            {
                var dtaIni = CNPUtils.DataPSql(ofiCicloVida.VigenciaIni.Value.Date, Conexao.BancoDados());
                Filtros.Add($" CC.DTA_CONTATO >= " + dtaIni + " ");
            }
            else if (ofiCicloVida.VigenciaFim.HasValue)
            {
                var dtaFim = CNPUtils.DataPSql(ofiCicloVida.VigenciaFim.Value.Date, Conexao.BancoDados());
                Filtros.Add($" CC.DTA_CONTATO <= " + dtaFim + " ");
            }


            // The filters are joined with " and " and appended straight after the fixed WHERE
            // text.
            return select + string.Join(" and ", Filtros);
        }

        /// <summary>
        /// Chooses the monthly mileage average. With no service-order history, the sheet's stored
        /// average is used. With one order, it is derived from first-sale date, current mileage and
        /// today. With two or more, it comes from the two most recent orders unless the sheet's
        /// mileage was updated at or after the newest order.
        /// </summary>
        private int CalcularMediaKM(VeiculosCicloVidaModel veiculo)
        {
            int kmMedia = 0;
            ObterFichaSeguimentoRequest request = new ObterFichaSeguimentoRequest() { Chassi = veiculo.Chassi };
            // Both the sheet and the service-order history are looked up by chassis alone.
            var dadosFicha = ofiFichaSeguimentoModulo.ObterFichaSeguimento(request, transaction: null, false);
            List<FichaSeguimentoOrdemServicoResult> historicoOS = ofiFichaSeguimentoModulo.ObterOrdensDeServico(request);

            if (!historicoOS.Any())
            {
                kmMedia = dadosFicha.KmMedia ?? 0;
            }
            else
            {
                if (historicoOS.Count() == 1)
                {
                    kmMedia = CNPUtils.CalculaKmMediaCNPUtils(veiculo.DtaPrimeiraVenda.Value, veiculo.KmAtual.Value, DateTime.Now);
                }
                else
                {
                    historicoOS = historicoOS.OrderByDescending(p => p.DtaEmissao).ToList();

                    // A sheet updated at or after the newest order is taken as current, and its
                    // stored average is kept instead of recalculated.
                    if (dadosFicha.DtaAtualizacaoKm >= historicoOS[0].DtaEmissao)
                    {
                        kmMedia = dadosFicha.KmMedia ?? 0;
                    }
                    else
                    {
                        int totalMeses = CalcularTotalMeses(historicoOS[0].DtaEmissao, historicoOS[1].DtaEmissao);

                        if (totalMeses > 0)
                        {
                            // The average is the mileage difference over whole months between the
                            // two newest orders. For example 52000 and 40000 six months apart give
                            // 2000 per month; an older order with higher mileage gives a negative
                            // result, which AtualizaDadosDoVeiculo rejects.
                            kmMedia = (Convert.ToInt32(historicoOS[0].Kilometragem) - Convert.ToInt32(historicoOS[1].Kilometragem)) /
                                             totalMeses;
                        }
                        else
                        {
                            // Orders issued in the same calendar month give 0 months, so the
                            // stored average is used instead of dividing by zero.
                            kmMedia = dadosFicha.KmMedia ?? 0;
                        }
                    }
                }
            }

            return kmMedia;

        }

        /// <summary>
        /// Counts calendar-month boundaries and ignores days. The last day of one month and the
        /// first of the next count as 1, two dates in the same month count as 0, and the order of
        /// the arguments does not matter.
        /// </summary>
        private int CalcularTotalMeses(DateTime dataInicio, DateTime dataFim)
        {
            return Math.Abs((dataInicio.Year * 12 + dataInicio.Month) - (dataFim.Year * 12 + dataFim.Month));
        }

        /// <summary>
        /// Picks the seller for a contact. Candidates are active sellers of the company and branch
        /// whose department has identification 'O', optionally limited to the comma list of users,
        /// and they are ordered by how many life-cycle contacts they already hold in that company
        /// and branch. The scalar read takes USUARIO from the first row, the seller with the fewest
        /// contacts.
        /// </summary>
        private int RetornarProximoVendedor(string usuarios, int empresa, int revenda, IDbTransaction transaction)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("SELECT FV.USUARIO, ");
            // The count spans contacts of every rule and every situation, so the load is balanced
            // across all life-cycle contacts rather than per rule.
            sbSql.Append($@"(SELECT COUNT(*) FROM OFI_CICLO_VIDA_CONTATO CVC WHERE CVC.EMPRESA = {empresa} AND CVC.REVENDA = {revenda} AND CVC.USUARIO = FV.USUARIO) CONTATO ");
            sbSql.Append("FROM FAT_VENDEDOR FV ");
            sbSql.Append("INNER JOIN GER_USUARIO GE ON GE.USUARIO = FV.USUARIO ");
            sbSql.Append("INNER JOIN GER_DEPARTAMENTO GD ON FV.EMPRESA = GD.EMPRESA AND FV.REVENDA = GD.REVENDA AND FV.DEPARTAMENTO = GD.DEPARTAMENTO ");
            sbSql.Append($@"WHERE FV.EMPRESA = {empresa} AND FV.REVENDA = {revenda} AND FV.ATIVO = 'S' AND GD.IDENTIFICACAO = 'O' ");
            if (!string.IsNullOrEmpty(usuarios))
            {
                sbSql.Append($@"AND FV.USUARIO IN ({string.Join(',', usuarios.Split(',').Select(x => @"'" + EscapaAspas(x) + @"'"))}) ");
            }
            sbSql.Append("ORDER BY CONTATO ");

            return DbContext.ObterScalar<int>(sbSql.ToString(), new { }, transaction);
        }

        /// <summary>
        /// Counts contacts of any situation that refer to the rule; ExcluiRegistroOfiCicloVida
        /// blocks deletion when this is above 0.
        /// </summary>
        private int TotalContatoCiclo(int CicloVidaId, IDbTransaction transaction) {
            var sql = $@"SELECT COUNT(*) FROM OFI_CICLO_VIDA_CONTATO OCVC WHERE CICLO_VIDA_ID = {CicloVidaId}";
            return DbContext.ObterScalar<int>(sql, new { }, transaction);
        }

        /// <summary>
        /// Doubles each single quote so the value can be placed inside a quoted SQL literal, for
        /// example O'B becomes O''B. Null passes through as null.
        /// </summary>
        private static string EscapaAspas(string valor)
        {
            return valor?.Replace("'", "''");
        }
    }
}
