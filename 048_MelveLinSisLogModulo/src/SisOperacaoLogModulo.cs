/*
 * Maintains and reads the SIS_OPERACAO_LOG table, which holds one description per pair of process
 * and operation code. Each process in EnumListaProcessos maps to its own operation enum type
 * through IdentificaEnumOperacaoParaProcesso, and the descriptions written to the table come from
 * that enum's ObterDescricao. GravarOperacoes seeds every member of a process's operation enum
 * inside the caller's transaction. VerificaOperacaoCadastrada checks a single code against the
 * enum first and inserts it only when the table has no name for it. All reads and writes go
 * through the DbContext held by BaseModulo.
 */
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.SisLog;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Data.Common;
using System;
using MelveLin.Utils.Enums;
using MelveLin.DTO.Results.SisLog;
using MelveLin.ExceptionManager;

namespace MelveLin.SisLog.Modulo
{
    public class SisOperacaoLogModulo : BaseModulo
    {
        /// <summary>
        /// Passes null to the context constructor, so DbContext is whatever BaseModulo makes of a
        /// null argument.
        /// </summary>
        public SisOperacaoLogModulo() : this(null)
        { }

        public SisOperacaoLogModulo(IMelveLinDbContext dbContext) : base(dbContext)
        { }

        /// <summary>
        /// Builds and runs a multi-select picker over the operations of one process. The code is
        /// checked with Enum.IsDefined before it is formatted into the SQL text, so only a defined
        /// integer reaches the query; an undefined value such as 999 throws before any query runs.
        /// </summary>
        public SelRegistro SelRegistroSisLogOperacao(int processo)
        {
            if (!Enum.IsDefined(typeof(EnumListaProcessos), processo))
            {
                throw new BeltaroParametrosRequestInvalidos("O filtro de operações somente pode ser aplicado na análise de um processo específico");
            }
            // The column order here matches the order of the captions in Colunas: OPERACAO comes
            // first, then DESCRICAO.
            string Sql = $"SELECT OPERACAO, DESCRICAO FROM SIS_OPERACAO_LOG WHERE PROCESSO = {processo}";

            SelRegistro sr = new SelRegistro();
            // The key is not a string because OPERACAO holds integers, and the key field is named
            // after the first caption column.
            sr.fChaveTipoString = false;
            sr.fCampoChave = "Código";
            sr.fSeparadorCampo = ".";
            sr.fSeparadorRegistro = ", ";
            sr.fCommandText = Sql;
            sr.fCaption = "Selecione as Operações de origem dos eventos logados";
            sr.Colunas = new string[] { "Código", "Descrição" };
            sr.fIndice = 0;           
            sr.fMultiplaEscolha = true;
            sr.fSelecionados = "";
            sr.execute();

            return sr;
        }

        /// <summary>
        /// Gives the same lookup as the picker but returns a plain list; the aliases Valor and
        /// Descricao match the SisLogListaBase properties that ObterLista fills, and the process is
        /// bound as a parameter.
        /// </summary>
        public List<SisLogListaBase> ObterListaOperacoes(EnumListaProcessos processo)
        {
            var sql = "SELECT OPERACAO Valor, DESCRICAO Descricao FROM SIS_OPERACAO_LOG WHERE PROCESSO = :processo";
            return DbContext.ObterLista<SisLogListaBase>(sql, new { processo });
        }

        /// <summary>
        /// Inserts one row for a single operation code. Enum.ToObject accepts any integer, even one
        /// with no named member, so the description is whatever ObterDescricao returns for that
        /// value. An unmapped process throws in IdentificaEnumOperacaoParaProcesso before anything
        /// is inserted.
        /// </summary>
        internal void GravarOperacao(EnumListaProcessos processo, int operacao, DbTransaction transacao)
        {
            var enumOperacao = Enum.ToObject(IdentificaEnumOperacaoParaProcesso(processo), operacao);
            var registro = new SisOperacaoLogModel() { Processo = (int)processo, Descricao = ((Enum)enumOperacao).ObterDescricao(), Operacao = operacao };
            GravarOperacao(registro, transacao);
        }
        /// <summary>
        /// Issues one INSERT for each value that Enum.GetValues returns for the process's operation
        /// enum. All of them run on the caller's transaction, so they commit or roll back together
        /// with whatever else that transaction holds, such as the process row from
        /// CriaRegistroProcesso.
        /// </summary>
        internal void GravarOperacoes(EnumListaProcessos processo, DbTransaction transacao)
        {
            foreach (var enumOperacao in Enum.GetValues(IdentificaEnumOperacaoParaProcesso(processo)))
            {
                var registro = new SisOperacaoLogModel() { Processo = (int)processo, Descricao = ((Enum)enumOperacao).ObterDescricao(), Operacao = (int)enumOperacao };
                GravarOperacao(registro, transacao);
            }
        }

        /// <summary>
        /// Parameters bind by name to the model's Processo, Operacao and Descricao properties;
        /// CONFIG_ADICIONAL is always written as null.
        /// </summary>
        private void GravarOperacao(SisOperacaoLogModel registro, DbTransaction transacao)
        {
            var sql = @"INSERT INTO SIS_OPERACAO_LOG (PROCESSO, OPERACAO, DESCRICAO, CONFIG_ADICIONAL) 
                        VALUES (:Processo, :Operacao, :Descricao, null)";

            DbContext.Execute(sql, registro, transacao);
        }

        /// <summary>
        /// Maps a process to the enum type that lists its operations. A process with no case falls
        /// out of the switch and reaches the final throw, so a value added to EnumListaProcessos
        /// without a case here makes recording or validating its operations fail.
        /// </summary>
        private Type IdentificaEnumOperacaoParaProcesso(EnumListaProcessos processo)
        {
            try
            {
                switch (processo)
                {
                    case EnumListaProcessos.AtendimentoBalcao: return typeof(EnumListaOperacoesAtendimentoBalcao);
                    case EnumListaProcessos.AutoShop: return typeof(EnumListaOperacoesAutoShop);
                    case EnumListaProcessos.Comlink: return typeof(EnumListaOperacoesComlink);
                    case EnumListaProcessos.IHM: return typeof(EnumListaOperacoesIHM);
                    case EnumListaProcessos.InfraBasico: return typeof(EnumListaOperacoesInfraBasico);
                    case EnumListaProcessos.Login: return typeof(EnumListaOperacoesLogin);
                    case EnumListaProcessos.Topmotive: return typeof(EnumListaOperacoesTopmotive);
                    case EnumListaProcessos.SisLog: return typeof(EnumListaOperacoesSisLog);
                    case EnumListaProcessos.Trigger: return typeof(EnumListaOperacoesTrigger);
                    case EnumListaProcessos.Uber: return typeof(EnumListaOperacoesUber);
                    case EnumListaProcessos.MelveLin: return typeof(EnumListaOperacoesMelveLinApi);
                    case EnumListaProcessos.ScaniaDD: return typeof(EnumListaOperacoesScaniaDD);
                    case EnumListaProcessos.ScaniaCores: return typeof(EnumListaOperacoesScaniaCores);
                    case EnumListaProcessos.ScaniaWHI: return typeof(EnumListaOperacoesScaniaWHI);
                    case EnumListaProcessos.ContaDigitalIntegrada: return typeof(EnumListaOperacoesOpenBanking);
                    case EnumListaProcessos.DrabetixSB: return typeof(EnumListaOperacoesSBDrabetix);
                    case EnumListaProcessos.CredereIntegracao: return typeof(EnumCredereIntegracao);
                    case EnumListaProcessos.IntegracaoDatamartObvavex: return typeof(EnumListaOperacoesIntegracaoDatamartObvavex);
                    case EnumListaProcessos.IntegracaoDrabetix: return typeof(EnumListaOperacoesIntegracaoDrabetix);
                    case EnumListaProcessos.BeltaroPromo: return typeof(EnumListaOperacoesBeltaroPromo);
                    case EnumListaProcessos.IntegracaoSalesForceHyundai: return typeof(EnumListaOperacoesIntegracaoSalesForceHyundai);
                    case EnumListaProcessos.ECommerce: return typeof(EnumListaOperacoesBeltaroECommerce);
                    case EnumListaProcessos.PagarMe: return typeof(EnumListaOperacoesPagarMe);
                    case EnumListaProcessos.IntegracaoOsRENNOTIA: return typeof(EnumListaOperacoesIntegracaoRENNOTIA);
                    case EnumListaProcessos.Movisis: return typeof(EnumListaOperacoesMovisis);
                    case EnumListaProcessos.IntegracaoAutoserviceVW: return typeof(EnumListaOperacoesIntegracaoAutoserviceVw);
                    case EnumListaProcessos.Lorneren: return typeof(EnumListaOperacoesLorneren);
                    case EnumListaProcessos.IntegracaoRenaultRDCS: return typeof(EnumListaOperacoesIntegracaoRenaultRdcs);
                    case EnumListaProcessos.ExecuteProcess: return typeof(EnumListaExecuteProcess);
                    case EnumListaProcessos.IntegracaoRenaultRenew: return typeof(EnumListaOperacoesIntegracaoRenew);
                    case EnumListaProcessos.EnvioMbcvRennotia: return typeof(EnumListaOperacoesEnvioMbcvRennotia);
                    case EnumListaProcessos.CampanhasSelrozo: return typeof(EnumListaOperacoesCampanhasSelrozo);
                    case EnumListaProcessos.IntegracaoLeadsRennotia: return typeof(EnumListaOperacoesLeadsRennotia);
                    case EnumListaProcessos.IntegracaoDeps: return typeof(EnumListaOperacoesDeps);
                    case EnumListaProcessos.EnvioFulfillment: return typeof(EnumListaOperacoesFulfillment);
                    case EnumListaProcessos.RenaultPlrApi: return typeof(EnumListaOperacoesRenaultPlrApi);
                    case EnumListaProcessos.RenaultLgpdDmsdi: return typeof(EnumListaOperacoesRenaultLgpdDmsdi);
                    case EnumListaProcessos.IntegracaoOSMBCVRennotia: return typeof(EnumListaOperacoesEnviaOSMbcvRennotia);
                    case EnumListaProcessos.GmTransmissaoArquivosApi: return typeof(EnumListaGmTransmissaoArquivosApiOperacao);
                    case EnumListaProcessos.GarantiaClaraRennotia: return typeof(EnumListaOperacoesGarantiaClaraRennotia);
                    
                }
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
            }
            throw new BeltaroParametrosRequestInvalidos("Não existe nenhuma operacao definida para o processo " + processo.ObterDescricao());
        }

        /// <summary>
        /// Returns the enum description for the code, without touching the database. Any failure,
        /// including an unmapped process, is rethrown as BeltaroParametrosRequestInvalidos.
        /// </summary>
        internal string IdentificaOperacao(EnumListaProcessos processo, int operacao)
        {
            try
            {
                // Enum.ToObject does not reject undefined numbers, so an unknown code such as 57
                // still yields an enum value. Only a failure in the type lookup or in
                // ObterDescricao reaches the catch.
                var enumOperacao = Enum.ToObject(IdentificaEnumOperacaoParaProcesso(processo), operacao);
                return ((Enum)enumOperacao).ObterDescricao();
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
                throw new BeltaroParametrosRequestInvalidos($"Não existe operacao definido para o código {operacao} no processo {processo.ObterDescricao()}");
            }
        }

        /// <summary>
        /// Formats the label from the description stored in the table, not from the enum. For
        /// example, operation 3 stored as "Envio" gives "[3][Envio]".
        /// </summary>
        internal string IdentificaOperaçãoConfigurada(EnumListaProcessos processo, int operacao)
        {
            var descOperacao = ObterNomeOperacao(processo, operacao);
            return $"[{operacao}][{descOperacao}]";
        }

        /// <summary>
        /// The optional transaction lets VerificaOperacaoCadastrada see rows inserted earlier in
        /// the same transaction before it decides whether to insert.
        /// </summary>
        internal string ObterNomeOperacao(EnumListaProcessos processo, int operacao, DbTransaction transacao = null)
        {
            var sql = "SELECT DESCRICAO FROM SIS_OPERACAO_LOG WHERE PROCESSO = :Processo AND OPERACAO = :operacao";
            return DbContext.ObterScalar<string>(sql, new { Processo = (int)processo, operacao }, transacao);
        }

        /// <summary>
        /// Validates a code and then registers it on demand. The enum check runs first, so an
        /// unmapped process or code throws before anything is written. A null or empty stored name
        /// then triggers an insert on the given transaction. Every path either returns true or
        /// throws; the method never returns false.
        /// </summary>
        internal bool VerificaOperacaoCadastrada(EnumListaProcessos processo, int operacao, DbTransaction transacao = null)
        {
            // aqui pra lançar as exceções
            IdentificaOperacao(processo, operacao);

            if (string.IsNullOrEmpty(ObterNomeOperacao(processo, operacao, transacao)))
            {
                // cadastra a operação "dinâmica" / temporária
                GravarOperacao(processo, operacao, transacao);
            }
            return true;
        }
    }
}
