/*
 * Maintains FAT_IMP_FISCAL_REDUCAOZ, one row per EMPRESA, REVENDA, IMPRESSORA and DTA_REDUCAO
 * holding the totals and send status of a printer reduction. Every insert, update and delete is
 * recorded through FuncoesGerais.GravaLogAlteracao with the codes "I", "A" and "E" and a key text
 * of the form Empresa-Revenda-Impressora-dd/MM/yyyy. SQL runs on the DbContext inherited from
 * BaseModulo, and date conditions are built by CNPUtils.DataPSql for SQL Server or Oracle. An
 * insert requires rate rows for the printer and then creates zero base rows through
 * FatImpFiscalBaseModulo, which keeps the three tables in step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra;
using MelveLin.Utils;

namespace MelveLin.Faturamento.Modulo
{
    public class FatImpFiscalReducaoZModulo : BaseModulo
    {
        /// <summary>
        /// Returns all reductions of every printer for the EMPRESA and REVENDA pair, in no set
        /// order.
        /// </summary>
        public List<FatImpFiscalReducaoZModel> GetFatImpFiscalReducaoZ(int Empresa, int Revenda)
        {
            string sql = GetSelectString() + $@" where EMPRESA = {Empresa} and REVENDA = {Revenda}";

            var result = Conexao.GetInstance().ObterLista<FatImpFiscalReducaoZModel>(sql);

            return result;
        }



        /// <summary>
        /// Each alias names the model property that the column fills. The trailing space lets
        /// callers append " where ..." directly.
        /// </summary>
        private static string GetSelectString()
        {
            return @"select 
                        EMPRESA as empresa,
                        REVENDA as revenda,
                        IMPRESSORA as Impressora,
                        DTA_REDUCAO as DtaReducao,
                        NUM_COO as NumCoo,
                        CREDUCOES_Z as CreducoesZ,
                        NUM_CRO as NumCro,
                        VENDA_BRUTA as VendaBruta,
                        CANCELAMENTOS as Cancelamentos,
                        DESCONTOS as Descontos,
                        VENDA_LIQUIDA as VendaLiquida,
                        SUBST_TRIBUTARIA as SubstTributaria,
                        ISENCAO as Isencao,
                        NAO_INCIDENCIA as NaoIncidencia,
                        ICMS_DEBITADO as IcmsDebitado,
                        GRANDE_TOTAL_GER as GrandeTotalGer,
                        NUMERO_MAPA_RESUMO as NumeroMapaResumo,
                        USUARIO_GEROU_REDUCAOZ as UsuarioGerouReducaoZ,
                        HORA_GEROU_REDUCAOZ as HoraGerouReducaoZ,
                        DTA_GEROU_REDUCAOZ as DtaGerouReducaoZ,
                        RECIBO_ENVIO_ARQ_REDZ as ReciboEnvioArqRedz,
                        STATUS_ENVIO_ARQ_REDZ as StatusEnvioArqRedz,
                        CONTADOR_ENVIO_ARQRZ as ContadorEnvioArqrz
                      from FAT_IMP_FISCAL_REDUCAOZ ";
        }
        
        /// <summary>
        /// Steps run in this order: rate check, date normalisation, insert, log, then base rows.
        /// The check comes first so a printer without positions in FAT_IMP_FISCAL_ALIQUOTA raises
        /// BeltaroException 2150, with code 412, before anything is written.
        /// </summary>
        public void PostFatImpFiscalReducaoZ(FatImpFiscalReducaoZModel model)
        {
            if (_funcoesGerais.BuscaParametros(new[]{ "POSICAO_IMPRESSORA" }, "FAT_IMP_FISCAL_ALIQUOTA",
                    new[]
                    {
                        $" EMPRESA = {model.Empresa} and REVENDA = {model.Revenda} and IMPRESSORA = {model.Impressora}"
                    }).Tables[0].Rows.Count == 0)
            {
                throw new BeltaroException("[Erro 2150] A impressora fiscal selecionada não possui alíquotas cadastradas no sistema, impossível continuar",
                    new StackTrace(true), 412);
            }

            // Keeps only the time of day, placed on 30/12/1899. Formatting through "30/12/1899
            // HH:mm:ss" and parsing back turns 14:05:09 on any day into 30/12/1899 14:05:09.
            // Convert.ToDateTime parses with the current culture, so that culture must read day
            // before month.
            model.HoraGerouReducaoZ = model.HoraGerouReducaoZ != null ? Convert.ToDateTime(model.HoraGerouReducaoZ.Value.ToString("30/12/1899 HH:mm:ss")) : null;
            // DtaGerouReducaoZ and DtaReducao lose their time part, and a null DtaGerouReducaoZ
            // stays null. This keeps the stored key date on midnight.
            model.DtaGerouReducaoZ = model.DtaGerouReducaoZ != null ? model.DtaGerouReducaoZ.Value.Date : null;
            model.DtaReducao = model.DtaReducao.Date;

            string sql = @"insert into FAT_IMP_FISCAL_REDUCAOZ 
                                    ( EMPRESA , 
                                      REVENDA , 
                                      IMPRESSORA , 
                                      DTA_REDUCAO , 
                                      NUM_COO , 
                                      CREDUCOES_Z , 
                                      NUM_CRO , 
                                      VENDA_BRUTA , 
                                      CANCELAMENTOS , 
                                      DESCONTOS , 
                                      VENDA_LIQUIDA , 
                                      SUBST_TRIBUTARIA , 
                                      ISENCAO , 
                                      NAO_INCIDENCIA , 
                                      ICMS_DEBITADO , 
                                      GRANDE_TOTAL_GER , 
                                      NUMERO_MAPA_RESUMO,
                                      USUARIO_GEROU_REDUCAOZ , 
                                      HORA_GEROU_REDUCAOZ ,
                                      DTA_GEROU_REDUCAOZ ,
                                      RECIBO_ENVIO_ARQ_REDZ ,
                                      STATUS_ENVIO_ARQ_REDZ ,
                                      CONTADOR_ENVIO_ARQRZ)                                   
                                values
                                    (:Empresa, 
                                     :Revenda, 
                                     :Impressora, 
                                     :DtaReducao, 
                                     :NumCoo, 
                                     :CreducoesZ, 
                                     :NumCro, 
                                     :VendaBruta, 
                                     :Cancelamentos, 
                                     :Descontos, 
                                     :VendaLiquida, 
                                     :SubstTributaria, 
                                     :Isencao, 
                                     :NaoIncidencia, 
                                     :IcmsDebitado, 
                                     :GrandeTotalGer, 
                                     :NumeroMapaResumo,
                                     :UsuarioGerouReducaoZ, 
                                     :HoraGerouReducaoZ,
                                     :DtaGerouReducaoZ,
                                     :ReciboEnvioArqRedz,
                                     :StatusEnvioArqRedz,
                                     :ContadorEnvioArqrz)";


            DbContext.Execute(sql, model);
            
            // There is no earlier row, so the model is passed as both the old and the new value.
            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "I", "FAT_IMP_FISCAL_REDUCAOZ", $"{model.Empresa}-{model.Revenda}-{model.Impressora}-{model.DtaReducao:dd/MM/yyyy}",
                model, model);
            
            // Adds a zero base row for every configured position on the reduction date, skipping
            // positions that already have one.
            moduloBase.PostFatImpFiscalBaseAliquotasFixas(model.Empresa, model.Revenda, model.Impressora, model.DtaReducao);
        }

        /// <summary>
        /// Impressora and DtaReducao locate the stored row, and the model supplies the new values,
        /// so the printer and date can move. NUMERO_MAPA_RESUMO is not in the SET list and keeps
        /// its stored value. The same normalisation as the insert is applied first.
        /// </summary>
        public void PutFatImpFiscalReducaoZ(FatImpFiscalReducaoZModel model, int Impressora, System.DateTime DtaReducao)
        {
            model.HoraGerouReducaoZ = model.HoraGerouReducaoZ != null ? Convert.ToDateTime(model.HoraGerouReducaoZ.Value.ToString("30/12/1899 HH:mm:ss")) : null;
            model.DtaGerouReducaoZ = model.DtaGerouReducaoZ != null ? model.DtaGerouReducaoZ.Value.Date : null;
            model.DtaReducao = model.DtaReducao.Date;
            
            // Reads the row as it is before the update, using the same key as the WHERE clause, so
            // the log can record old against new. DataPSql is told "SQLSERVER" or "ORACLE"
            // according to DbContext.
            FatImpFiscalReducaoZModel modelobj = DbContext.Obter<FatImpFiscalReducaoZModel>($@"{GetSelectString()} where EMPRESA = {model.Empresa} and REVENDA = {model.Revenda} and IMPRESSORA = {Impressora} and DTA_REDUCAO = {CNPUtils.DataPSql(DtaReducao, DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE")}");
            
            
                string sql = $@"update FAT_IMP_FISCAL_REDUCAOZ set
                                    IMPRESSORA = :Impressora,
                                    DTA_REDUCAO = :DtaReducao,
                                    NUM_COO = :NumCoo,
                                    CREDUCOES_Z = :CreducoesZ,
                                    NUM_CRO = :NumCro,
                                    VENDA_BRUTA = :VendaBruta,
                                    CANCELAMENTOS = :Cancelamentos,
                                    DESCONTOS = :Descontos,
                                    VENDA_LIQUIDA = :VendaLiquida,
                                    SUBST_TRIBUTARIA = :SubstTributaria,
                                    ISENCAO = :Isencao,
                                    NAO_INCIDENCIA = :NaoIncidencia,
                                    ICMS_DEBITADO = :IcmsDebitado,
                                    GRANDE_TOTAL_GER = :GrandeTotalGer,
                                    USUARIO_GEROU_REDUCAOZ = :UsuarioGerouReducaoZ,
                                    HORA_GEROU_REDUCAOZ = :HoraGerouReducaoZ,
                                    DTA_GEROU_REDUCAOZ = :DtaGerouReducaoZ,
                                    RECIBO_ENVIO_ARQ_REDZ = :ReciboEnvioArqRedz,
                                    STATUS_ENVIO_ARQ_REDZ = :StatusEnvioArqRedz,
                                    CONTADOR_ENVIO_ARQRZ = :ContadorEnvioArqrz
                                where
                                    EMPRESA = {model.Empresa} and
                                    REVENDA = {model.Revenda} and
                                    IMPRESSORA = {Impressora} and
                                    DTA_REDUCAO = {CNPUtils.DataPSql(DtaReducao, DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE")}";
                
                DbContext.Execute(sql, model);
                
                // The log key is built from model.Impressora and model.DtaReducao, meaning the
                // values after the update.
                _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "A", "FAT_IMP_FISCAL_REDUCAOZ", $"{model.Empresa}-{model.Revenda}-{model.Impressora}-{model.DtaReducao:dd/MM/yyyy}",
                    modelobj, model);
                 
        }

        public void DeleteFatImpFiscalReducaoZ(int Empresa, int Revenda, int Impressora, System.DateTime DtaReducao)
        {
            // The row is read before deletion so the log can record what was removed. It is passed
            // as both old and new value.
            FatImpFiscalReducaoZModel modelobj = DbContext.Obter<FatImpFiscalReducaoZModel>($@"{GetSelectString()} where 
            EMPRESA = {Empresa} and REVENDA = {Revenda} and IMPRESSORA = {Impressora} and DTA_REDUCAO = {CNPUtils.DataPSql(DtaReducao, DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE")}");
            
            string sql = $@"delete from FAT_IMP_FISCAL_REDUCAOZ 
                                where
                                    EMPRESA = {Empresa} and
                                    REVENDA = {Revenda} and
                                    IMPRESSORA = {Impressora} and
                                    DTA_REDUCAO = {CNPUtils.DataPSql(DtaReducao, DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE")}";

            // All key values are inline, so Execute gets no parameter object.
            DbContext.Execute(sql);
            
            _funcoesGerais.GravaLogAlteracao(Empresa, Revenda, "E", "FAT_IMP_FISCAL_REDUCAOZ", $"{Empresa}-{Revenda}-{Impressora}-{DtaReducao:dd/MM/yyyy}",
                modelobj, modelobj);
        }

        /// <summary>
        /// Delegates to BaseModulo.ExisteRegistro. EMPRESA, REVENDA and IMPRESSORA are bound as
        /// parameters, while the date is inline from DataPSql, which here receives
        /// DbContext.IsOracle() rather than a name. The optional transaction is passed through so
        /// the check can run inside a caller's transaction.
        /// </summary>
        public bool ExisteRegistro(int Empresa, int Revenda, int Impressora, System.DateTime DtaReducao, IDbTransaction transaction = null)
        {
            return base.ExisteRegistro("FAT_IMP_FISCAL_REDUCAOZ", $@"EMPRESA = :Empresa 
                    and REVENDA = :Revenda
                    and IMPRESSORA = :Impressora
                    and DTA_REDUCAO = {CNPUtils.DataPSql(DtaReducao, DbContext.IsOracle())}", new {Empresa, Revenda, Impressora}, transaction);
        }

        /// <summary>
        /// Lists date, send status and printer for reductions whose STATUS_ENVIO_ARQ_REDZ is null
        /// or greater than 1. It applies a lower date bound and an optional printer filter, with
        /// all values bound as parameters.
        /// </summary>
        public List<ConsultaPafModel> ConsultaListaPaf(int empresa, int revenda, System.DateTime dtaReducao, int? impressora)
        {
            string sql = $@" select 
			                 DTA_REDUCAO DtaReducao,
			                 STATUS_ENVIO_ARQ_REDZ StatusEnvioArqRedz, 
			                 IMPRESSORA Impressora
                  from   FAT_IMP_FISCAL_REDUCAOZ
                        where  EMPRESA = :empresa
                          and  REVENDA = :revenda
                          and  (STATUS_ENVIO_ARQ_REDZ > 1 or STATUS_ENVIO_ARQ_REDZ is null) ";

            // A null impressora leaves every printer in the result. The anonymous object still
            // carries the impressora member.
            if (impressora != null)
            {
                sql += " and  IMPRESSORA = :impressora ";
            }

                // The date bound is inclusive. Rows sort by status, then date, then printer, and
                // "desc" applies only to IMPRESSORA.
                sql+=  $@" and DTA_REDUCAO >= :dtaReducao
                  order by STATUS_ENVIO_ARQ_REDZ,  DTA_REDUCAO,IMPRESSORA   desc";
            return DbContext.ObterLista<ConsultaPafModel>(sql, new {empresa, revenda, dtaReducao, impressora});
        }

        /// <summary>
        /// Used to check printer rates and to write the change log.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
        /// <summary>
        /// Creates the zero base rows after a reduction is inserted.
        /// </summary>
        private readonly FatImpFiscalBaseModulo moduloBase = new FatImpFiscalBaseModulo();
    }
}
