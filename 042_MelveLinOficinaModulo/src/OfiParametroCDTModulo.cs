/*
 * Loads and saves the single OFI_PARAMETRO_CDT settings row for each Empresa/Revenda pair, and
 * updates its last-CDT date and situation fields. GetSelectString supplies the shared column list,
 * aliased to OfiParametroCDTModel property names. GetParametroCDT filters that list by key, and
 * PutParametroCDT reuses it to snapshot the row before an update. PutParametroCDT chooses update
 * or insert by first checking whether the row exists, then records the change through
 * FuncoesGerais. The remaining methods touch only DATA_ULTIMO_CDT, SITUACAO_ULTIMO_CDT or
 * TIPO_SERVICO, and several pass an optional caller transaction on to DbContext.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Data;
using static MelveLin.Utils.CNPComponentes.CNPUtils;

namespace MelveLin.Oficina.Modulo
{
    public class OfiParametroCDTModulo : BaseModulo
    {
        /// <summary>
        /// Used only by PutParametroCDT, to record the values before and after each save.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new();

        public OfiParametroCDTModulo() : this(null) { }

        /// <summary>
        /// Every query in the class goes through the context handed to BaseModulo here, except
        /// ObtemTipoServicoImprodutivo.
        /// </summary>
        public OfiParametroCDTModulo(Infra.Interfaces.IMelveLinDbContext dbContext)
            : base(dbContext) { }

        /// <summary>
        /// Each column is aliased to the matching OfiParametroCDTModel property so the row maps by
        /// name. Callers append their own where clause, so the text stops after the table name.
        /// </summary>
        private string GetSelectString()
        {
            return @"select EMPRESA as Empresa,
                            REVENDA as Revenda,
                            ATUALIZAR_IMPRODUTIVO as AtualizarImprodutivo,
                            HORA_INI_FIM as HoraIniFim,
                            HORA_PADRAO as HoraPadrao,
                            ATUALIZAR_SERVICO_PELO_CDT as AtualizarServicoPeloCDT,
                            TIPO_SERVICO as TipoServico,
                            TOLERANCIA as Tolerancia,
                            SITUACAO_ULTIMO_CDT as SituacaoUltimoCDT,
                            DATA_ULTIMO_CDT as DataUltimoCDT,
                            HORA_CENTESIMAL as HoraCentesimal,
                            FECHAR_SERVICO_LANCHE as FecharServicoLanche,
                            MOSTRAR_TPR_POR_LCTO as MostrarTprPorLcto,
                            ALTERAR_DESCRICAO_MO as AlterarDescricaoMO,
                            TIPO_SERVICO_FERIAS as TipoServicoFerias,
                            CONSIDERAR_MINUTO_TP as ConsiderarMinutoTP,
                            SOMAR_TPR_POR_LCTO as SomarTprPorLcto,
                            TIPO_SERVICO_TREINAMENTO as TipoServicoTreinamento,
                            TIPO_SERVICO_CURSO as TipoServicoCurso,
                            TIPO_SERVICO_FALTA as TipoServicoFalta,
                            BLOQUEAR_SERVICO_GARANTIA as BloquearServicoGarantia,
                            DIMINUIR_TPR_GAR as DiminuirTPRGar,
                            VAL_TPR_GAR as ValTPRGar,
                            BLOQUEAR_LCTO_CDT as BloquearLctoCDT,
                            AJUSTAR_HOR_AGENDA_MEC as AjustarHorAgendaMec,
                            FECHAR_CDT_SABADO as FecharCDTSabado,
                            APONTAMENTO_CODBARRAS as ApontamentoCodbarras,
                            PERC_MIN_TRAB_OS_GAR as PercMinTrabOsGar,
                            TIPO_SERVICO_AFASTADO as TipoServicoAfastado,
                            TIPO_SERVICO_GERAL_MECANICA as TipoServicoGeralMecanica,
                            TIPO_SERVICO_OUTROS as TipoServicoOutros,
                            LANCAR_HORA_EXTRA as LancarHoraExtra,
                            INSERE_CHIP_AGENDAMENTO as InsereChipAgendamento,
                            TIPO_SERVICO_DESLOCAMENTO as TipoServicoDeslocamento,
                            TIPO_SERVICO_SCA_ASSISTANCE as TipoServicoScaAssistance,
                            TIPO_SERVICO_EXTERNOS as TipoServicoExternos,
                            TIPO_SERVICO_COMP_HORAS as TipoServicoCompHoras,
                            USA_RATEIO_MULT_SERV as UsaRateioMultServ,
                            BLOQUEAR_LCTO_CDT_SEM_QUADRO as BloquearLctoCDTSemQuadro
                       from OFI_PARAMETRO_CDT ";
        }

        /// <summary>
        /// Empresa and Revenda are integers interpolated into the filter, so 1 and 3 give "where
        /// EMPRESA = 1 and REVENDA = 3". The optional transaction lets a caller read a row it has
        /// changed but not yet committed.
        /// </summary>
        public OfiParametroCDTModel GetParametroCDT(int Empresa, int Revenda, IDbTransaction transaction = null)
        {
            return DbContext.Obter<OfiParametroCDTModel>($"{GetSelectString()} where EMPRESA = {Empresa} and REVENDA = {Revenda}", transaction: transaction);
        }

        public void PutParametroCDT(OfiParametroCDTModel model)
        {
            // In the insert, DataUltimoCDT goes into the SQL as a day/month/year text literal instead
            // of a bound parameter. For example, 5 March 2024 is written as '05/03/2024'. The database must
            // read that literal in the same day-first order.
            string dataUltimoCDT = null;
            // Only the insert branch uses this text; the update binds :DataUltimoCDT straight from
            // the model.
            if (model.DataUltimoCDT.HasValue)
            {
                dataUltimoCDT = model.DataUltimoCDT.Value.ToString("dd/MM/yyyy");
            }
            // The existence check runs with no transaction, and no later step here passes one
            // either.
            if (ExisteRegistro("OFI_PARAMETRO_CDT", $"EMPRESA = {model.Empresa} and REVENDA = {model.Revenda}", transaction: null))
            {
                // The row is read before the update so the log can hold its old values; reading it
                // after Execute would log the new values twice.
                var logModelBefore = GetParametroCDT(model.Empresa, model.Revenda);

                // The keys go into the where clause by interpolation, and every other column is
                // bound by name from the model's properties, so renaming a model property means
                // renaming its :parameter as well.
                var sqlUpdate = $@"Update OFI_PARAMETRO_CDT set 
                                    ATUALIZAR_IMPRODUTIVO = :AtualizarImprodutivo,
                                    HORA_INI_FIM = :HoraIniFim,
                                    HORA_PADRAO = :HoraPadrao,
                                    ATUALIZAR_SERVICO_PELO_CDT = :AtualizarServicoPeloCDT,
                                    TIPO_SERVICO = :TipoServico,
                                    TOLERANCIA = :Tolerancia,
                                    SITUACAO_ULTIMO_CDT = :SituacaoUltimoCDT,
                                    DATA_ULTIMO_CDT = :DataUltimoCDT,
                                    HORA_CENTESIMAL = :HoraCentesimal,
                                    FECHAR_SERVICO_LANCHE = :FecharServicoLanche,
                                    MOSTRAR_TPR_POR_LCTO = :MostrarTprPorLcto,
                                    ALTERAR_DESCRICAO_MO = :AlterarDescricaoMO,
                                    TIPO_SERVICO_FERIAS = :TipoServicoFerias,
                                    CONSIDERAR_MINUTO_TP = :ConsiderarMinutoTP,
                                    SOMAR_TPR_POR_LCTO = :SomarTprPorLcto,
                                    TIPO_SERVICO_TREINAMENTO = :TipoServicoTreinamento,
                                    TIPO_SERVICO_CURSO = :TipoServicoCurso,
                                    TIPO_SERVICO_FALTA = :TipoServicoFalta,
                                    BLOQUEAR_SERVICO_GARANTIA = :BloquearServicoGarantia,
                                    DIMINUIR_TPR_GAR = :DiminuirTPRGar,
                                    VAL_TPR_GAR = :ValTPRGar,
                                    BLOQUEAR_LCTO_CDT = :BloquearLctoCDT,
                                    AJUSTAR_HOR_AGENDA_MEC = :AjustarHorAgendaMec,
                                    FECHAR_CDT_SABADO = :FecharCDTSabado,
                                    APONTAMENTO_CODBARRAS = :ApontamentoCodbarras,
                                    PERC_MIN_TRAB_OS_GAR = :PercMinTrabOsGar,
                                    TIPO_SERVICO_AFASTADO = :TipoServicoAfastado,
                                    TIPO_SERVICO_GERAL_MECANICA = :TipoServicoGeralMecanica,
                                    TIPO_SERVICO_OUTROS = :TipoServicoOutros,
                                    LANCAR_HORA_EXTRA = :LancarHoraExtra,
                                    INSERE_CHIP_AGENDAMENTO = :InsereChipAgendamento,
                                    TIPO_SERVICO_DESLOCAMENTO =  :TipoServicoDeslocamento,
                                    TIPO_SERVICO_SCA_ASSISTANCE = :TipoServicoScaAssistance,
                                    TIPO_SERVICO_EXTERNOS = :TipoServicoExternos,
                                    TIPO_SERVICO_COMP_HORAS = :TipoServicoCompHoras,
                                    USA_RATEIO_MULT_SERV = :UsaRateioMultServ
                            where EMPRESA = {model.Empresa} and REVENDA = {model.Revenda}";
                DbContext.Execute(sqlUpdate, model);

                // The update log gets operation code "A", key text such as "1-3" for Empresa 1 and
                // Revenda 3, and the old snapshot followed by the saved model.
                _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "A", "OFI_PARAMETRO_CDT", $"{model.Empresa}-{model.Revenda}", logModelBefore, model, null);
            }
            else
            {
                // Unlike the update, the insert also binds EMPRESA and REVENDA from the model, and
                // it splices DATA_ULTIMO_CDT in as the text built above.
                var sqlInsert = @"Insert into OFI_PARAMETRO_CDT(
                                    EMPRESA,
                                    REVENDA,
                                    ATUALIZAR_IMPRODUTIVO,
                                    HORA_INI_FIM,
                                    HORA_PADRAO,
                                    ATUALIZAR_SERVICO_PELO_CDT,
                                    TIPO_SERVICO,
                                    TOLERANCIA,
                                    SITUACAO_ULTIMO_CDT,
                                    DATA_ULTIMO_CDT, 
                                    HORA_CENTESIMAL,
                                    FECHAR_SERVICO_LANCHE,
                                    MOSTRAR_TPR_POR_LCTO, 
                                    ALTERAR_DESCRICAO_MO, 
                                    TIPO_SERVICO_FERIAS, 
                                    CONSIDERAR_MINUTO_TP, 
                                    SOMAR_TPR_POR_LCTO, 
                                    TIPO_SERVICO_TREINAMENTO, 
                                    TIPO_SERVICO_CURSO, 
                                    TIPO_SERVICO_FALTA, 
                                    BLOQUEAR_SERVICO_GARANTIA,
                                    DIMINUIR_TPR_GAR, 
                                    VAL_TPR_GAR, 
                                    BLOQUEAR_LCTO_CDT, 
                                    AJUSTAR_HOR_AGENDA_MEC,
                                    FECHAR_CDT_SABADO, 
                                    APONTAMENTO_CODBARRAS, 
                                    PERC_MIN_TRAB_OS_GAR, 
                                    TIPO_SERVICO_AFASTADO ,
                                    TIPO_SERVICO_GERAL_MECANICA ,
                                    TIPO_SERVICO_OUTROS,
                                    LANCAR_HORA_EXTRA,
                                    INSERE_CHIP_AGENDAMENTO,
                                    TIPO_SERVICO_DESLOCAMENTO,
                                    TIPO_SERVICO_SCA_ASSISTANCE,
                                    TIPO_SERVICO_EXTERNOS,
                                    TIPO_SERVICO_COMP_HORAS,
                                    USA_RATEIO_MULT_SERV) 
                             values 
                                  ( :Empresa,
                                    :Revenda,
                                    :AtualizarImprodutivo,
                                    :HoraIniFim,
                                    :HoraPadrao,
                                    :AtualizarServicoPeloCDT,
                                    :TipoServico,
                                    :Tolerancia,
                                    :SituacaoUltimoCDT,
                                    '" + dataUltimoCDT + @"',
                                    :HoraCentesimal,
                                    :FecharServicoLanche,
                                    :MostrarTprPorLcto,
                                    :AlterarDescricaoMO,
                                    :TipoServicoFerias,
                                    :ConsiderarMinutoTP,
                                    :SomarTprPorLcto,
                                    :TipoServicoTreinamento,
                                    :TipoServicoCurso,
                                    :TipoServicoFalta,
                                    :BloquearServicoGarantia,
                                    :DiminuirTPRGar,
                                    :ValTPRGar,
                                    :BloquearLctoCDT,
                                    :AjustarHorAgendaMec,
                                    :FecharCDTSabado,
                                    :ApontamentoCodbarras,
                                    :PercMinTrabOsGar,
                                    :TipoServicoAfastado,
                                    :TipoServicoGeralMecanica,
                                    :TipoServicoOutros,
                                    :LancarHoraExtra,
                                    :InsereChipAgendamento,
                                    :TipoServicoDeslocamento,
                                    :TipoServicoScaAssistance,
                                    :TipoServicoExternos,
                                    :TipoServicoCompHoras,
                                    :UsaRateioMultServ)";
                DbContext.Execute(sqlInsert, model);

                // The insert log uses code "I" and passes the saved model as both the before and
                // the after values, since no earlier row existed.
                _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "I", "OFI_PARAMETRO_CDT", $"{model.Empresa}-{model.Revenda}", model, model, null);
            }
        }

        /// <summary>
        /// Reads the stored last-CDT date. When the query yields no value, the current local date
        /// and time is returned instead, so callers always get a DateTime and cannot tell a stored
        /// date from the fallback.
        /// </summary>
        public DateTime RetornaDataUltimoCDT(int empresa, int revenda)
        {
            var sqlParametros = @" select DATA_ULTIMO_CDT DataUltimoCDT from OFI_PARAMETRO_CDT where EMPRESA = :empresa and REVENDA = :revenda";

            var dtaUltimoCdt = DbContext.ExecuteScalar<DateTime?>(sqlParametros, parameters: new { empresa, revenda });
            if (dtaUltimoCdt.HasValue)
            {
                return dtaUltimoCdt.Value;
            }
            else
            {
                return DateTime.Now;
            }
        }

        /// <summary>
        /// Reads TIPO_SERVICO through the Utils.Conexao instance rather than DbContext, so it
        /// cannot join a caller's transaction. Both keys are interpolated into the text.
        /// </summary>
        public string ObtemTipoServicoImprodutivo(int pEmpresa, int pRevenda)
        {
            var sql = $"Select TIPO_SERVICO From OFI_PARAMETRO_CDT Where EMPRESA = {pEmpresa} and REVENDA = {pRevenda}";

            return Utils.Conexao.GetInstance().GetScalar<string>(sql);
        }

        /// <summary>
        /// Always sets DATA_ULTIMO_CDT and adds SITUACAO_ULTIMO_CDT only for a non-empty situation.
        /// For example, a null situation yields "SET DATA_ULTIMO_CDT = :dataAbertura WHERE ..." and
        /// leaves the stored situation unchanged.
        /// </summary>
        public void AtualizarDataUltimoCdt(int empresa, int revenda, DateTime dataAbertura, string situacaoUltimoCdt, IDbTransaction transaction = null)
        {
            var sql = @"UPDATE OFI_PARAMETRO_CDT 
                               SET DATA_ULTIMO_CDT = :dataAbertura ";
            if (!string.IsNullOrEmpty(situacaoUltimoCdt))
            {
                sql += ", SITUACAO_ULTIMO_CDT = :situacaoUltimoCdt ";
            }
            sql += @"  WHERE EMPRESA = :empresa 
                               AND REVENDA = :revenda";

            DbContext.Execute(sql, new { empresa, revenda, dataAbertura, situacaoUltimoCdt }, transaction: transaction);
        }

        /// <summary>
        /// Has no empty check, unlike AtualizarDataUltimoCdt, so a null situation is written too.
        /// </summary>
        public void AtualizarSituacaoUltimoCdt(int empresa, int revenda, string situacaoUltimoCdt, IDbTransaction transaction = null)
        {
            var sql = @"UPDATE OFI_PARAMETRO_CDT 
                               SET SITUACAO_ULTIMO_CDT = :situacaoUltimoCdt
                             WHERE EMPRESA = :empresa
                               AND REVENDA = :revenda";

            DbContext.Execute(sql, new { empresa, revenda, situacaoUltimoCdt }, transaction: transaction);
        }

        /// <summary>
        /// Sets the date and the situation together from a single char and passes no transaction to
        /// Execute.
        /// </summary>
        public void AlteraDataTipoCdt(int empresa, int revenda, DateTime dtaUltimoCdt, char situacaoUltimoCdt)
        {
            string strSql = @"UPDATE OFI_PARAMETRO_CDT SET 
                            DATA_ULTIMO_CDT = :dtaUltimoCdt,
                            SITUACAO_ULTIMO_CDT = :situacaoUltimoCdt
                        Where EMPRESA = :empresa and REVENDA = :revenda ";
            DbContext.Execute(strSql, new { empresa, revenda, dtaUltimoCdt, situacaoUltimoCdt });
        }

        /// <summary>
        /// Updates the same two columns as AtualizarDataUltimoCdt, but DataHoraPSql renders the
        /// date as SQL text for the detected dialect. The return value reports whether any row
        /// changed.
        /// </summary>
        public bool AtualizaUltimoCdt(OfiParametroCDTModel Filtro, IDbTransaction transaction = null)
        {
            // Any context that is not SQL Server is treated as Oracle when formatting the date.
            var DataBase = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";
            // The trailing comma in this fragment separates it from DATA_ULTIMO_CDT, which always
            // comes last. With a null or empty situation the fragment is empty and only the date
            // is set.
            var campoSituacao = !Filtro.SituacaoUltimoCDT.IsNullOrEmpty() ? " SITUACAO_ULTIMO_CDT = :SituacaoUltimoCDT, " : "";
            string sqlAtualizacao = $@" UPDATE OFI_PARAMETRO_CDT SET
                            {campoSituacao}
                            DATA_ULTIMO_CDT = {DataHoraPSql(Filtro.DataUltimoCDT, DataBase)}
                          WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda ";

            // Filtro supplies :SituacaoUltimoCDT, :Empresa and :Revenda by property name, and the
            // result is true only when Execute reports one or more affected rows.
            return DbContext.Execute(sqlAtualizacao, Filtro, transaction) > 0;
        }
    }
}
