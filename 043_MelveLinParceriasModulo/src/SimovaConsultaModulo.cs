/*
 * Looks up a record's Simova synchronization state and, for service orders, decides whether the
 * synchronize and integrate actions are enabled. ConsultaDadosSimova normalizes the key, pairs it
 * with the configured Revenda and asks SimovaComunicacaoModulo for the stored record with the
 * Consulta action. When a service order is queried, it then runs the two button checks, which are
 * independent single-value queries against the service order tables. Every query reads Empresa and
 * Revenda from the base class's ParametrizacaoSimova, cast to ParametroIntegracaoSimovaModel, so
 * that cast must hold.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Parcerias;
using MelveLin.Geral.Compartilhado;
using MelveLin.Pecas;
using MelveLin.Pecas.Compartilhado;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using static MelveLin.Utils.Extensions.ArrayExtensions;

namespace MelveLin.Parcerias.Modulo
{
    public class SimovaConsultaModulo : SimovaBaseModulo
    {
        public SimovaConsultaModulo(int empresa, int revenda) : base(empresa, revenda) { }
        public SimovaConsultaModulo(ParametroIntegracaoConsultaSimovaModel parametros) : base(parametros) { }
        /// <summary>
        /// Starts from a successful result with no sync data and replaces it only when a stored
        /// record is found. The button flags are filled only for OrdemServico.
        /// </summary>
        public RetornoRegistroSimovaBeltaroModel ConsultaDadosSimova(SimovaEntidadeEnum entidade, object chaveEntidade)
        {
            RetornoRegistroSimovaBeltaroModel retorno = new RetornoRegistroSimovaBeltaroModel(true);

            // Modelo keys are compared as text and every other entity as an int. A non-numeric key
            // for any other entity makes Convert.ToInt32 throw.
            object chaveResponseEntidadeSimova = chaveEntidade;
            if (entidade == SimovaEntidadeEnum.Modelo)
            {
                chaveResponseEntidadeSimova = Convert.ToString(chaveEntidade);
            }
            else
            {
                chaveResponseEntidadeSimova = Convert.ToInt32(chaveEntidade);
            }

            // The key handed to GeraChave carries both the Revenda and the normalized key, so
            // equal keys from different Revenda values stay apart.
            var dadosChave = new
            {
                Revenda = ((ParametroIntegracaoSimovaModel)ParametrizacaoSimova).Revenda,
                Chave = chaveResponseEntidadeSimova
            };
            string retornoMelveLin = new SimovaComunicacaoModulo(ParametrizacaoSimova).AtualizaConsultaRegistroBancoDados(entidade, GeraChave(dadosChave), false, false, SimovaAcaoEnum.Consulta);

            if (retornoMelveLin != null)
            {
                // A non-null reply must hold at least one comma, since its second element is read.
                // For a reply "a,b", "a" and "b" become the third and fourth constructor
                // arguments.
                string[] sincronizacao = retornoMelveLin.Split(',');
                retorno = new RetornoRegistroSimovaBeltaroModel(true, null, sincronizacao[0], sincronizacao[1]);
            }

            if (entidade == SimovaEntidadeEnum.OrdemServico)
            {
                // The key is already an int here, because OrdemServico takes the else branch
                // above.
                retorno.HabilitaBotaoSincronizar = this.HabilitaBotaoSincronizar(Convert.ToInt32(chaveResponseEntidadeSimova));
                retorno.HabilitaBotaoIntegrar = this.HabilitaBotaoIntegrar(Convert.ToInt32(chaveResponseEntidadeSimova));
            }

            return retorno;
        }

        /// <summary>
        /// Enabled only when a row matches: the order exists for the configured company and
        /// Revenda, its SITUACAO_OS is neither 7 nor 9, and SIM_ORDEM_SERVICO is either absent or
        /// not marked 'I'. The parts condition passes in three cases: a requested part whose
        /// remittance header has STATUS 'F' when TIPO_ATENDIMENTO is 'E'; a requested part when the
        /// type is not 'E' or is null; or no part on the order at all. The left joins can yield
        /// several rows per order, but only the constant 1 is selected.
        /// </summary>
        public bool HabilitaBotaoSincronizar(int ordemServico)
        {
            string sql = CNPUtils.MontaSQLTop($" 1 \n" +
                                              " From OFI_ORDEM_SERVICO OOS \n" +
                                              " Inner Join OFI_ATENDIMENTO OA on\n" +
                                              " (OOS.EMPRESA = OA.EMPRESA and OOS.REVENDA = OA.REVENDA and OOS.CONTATO = OA.CONTATO)\n" +
                                              " Left Join SIM_ORDEM_SERVICO SOS On\n" +
                                              "   (OOS.EMPRESA = SOS.EMPRESA and OOS.REVENDA = SOS.REVENDA and OOS.NRO_OS = SOS.NRO_OS)\n" +
                                              " Left Join OFI_PECA_OS OPO on\n" +
                                              "   (OOS.EMPRESA = OPO.EMPRESA and OOS.REVENDA = OPO.REVENDA and OOS.NRO_OS = OPO.NRO_OS)\n" +
                                              " Left Join FAT_MOVIMENTO_CAPA FMC on\n" +
                                              "   (OPO.EMPRESA = FMC.EMPRESA and OPO.REVENDA = FMC.REVENDA and OPO.CONTATO_NF_REMESSA = FMC.CONTATO)\n" +
                                              " Left Join OFI_PECA_SOLICITADA OPS on\n" +
                                              "   (OPO.EMPRESA = OPS.EMPRESA and OPO.REVENDA = OPS.REVENDA and OPO.CONTATO = OPS.CONTATO and OPO.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO and OPO.NRO_LANCAMENTO_SOL = OPS.NRO_LANCAMENTO)\n" +
                                              $" Where OOS.EMPRESA = {((ParametroIntegracaoSimovaModel)ParametrizacaoSimova).Empresa}\n" +
                                              $" and OOS.REVENDA = {((ParametroIntegracaoSimovaModel)ParametrizacaoSimova).Revenda}\n" +
                                              $" and OOS.NRO_OS = {ordemServico}\n" +
                                              " and OOS.SITUACAO_OS not in (7,9)\n" +
                                              " and (SOS.INTEGROU_SIMOVA <> 'I' or SOS.INTEGROU_SIMOVA is null)\n" +
                                              " and ((OPS.CONTATO is not null and FMC.STATUS = 'F' and OA.TIPO_ATENDIMENTO = 'E')\n" +
                                              "     or (OPS.CONTATO is not null and (OA.TIPO_ATENDIMENTO <> 'E' or OA.TIPO_ATENDIMENTO is null))\n" +
                                              "     or (OPS.CONTATO is null and OPO.NRO_OS is null))",
                                              Conexao.BancoDados(), false);
            // Only a scalar equal to 1 counts as enabled. Any other outcome, including no value,
            // gives false.
            int? resultado = Conexao.GetInstance().GetScalar<int>(sql);
            return resultado == 1;
        }

        /// <summary>
        /// Unlike the sync check, this needs an existing SIM_ORDEM_SERVICO row (inner join) whose
        /// INTEGROU_SIMOVA is set and is not 'N'. The order must also not be in SITUACAO_OS 7 or 9.
        /// </summary>
        public bool HabilitaBotaoIntegrar(int ordemServico)
        {
            string sql = CNPUtils.MontaSQLTop($" 1 \n" +
                                              " From OFI_ORDEM_SERVICO OOS\n" +
                                              " Inner Join SIM_ORDEM_SERVICO SOS On\n" +
                                              "   (OOS.EMPRESA = SOS.EMPRESA and OOS.REVENDA = SOS.REVENDA and OOS.NRO_OS = SOS.NRO_OS)\n" +
                                              $" Where OOS.EMPRESA = {((ParametroIntegracaoSimovaModel)ParametrizacaoSimova).Empresa}\n" +
                                              $" and OOS.REVENDA = {((ParametroIntegracaoSimovaModel)ParametrizacaoSimova).Revenda}\n" +
                                              $" and OOS.NRO_OS = {ordemServico}\n" +
                                              " and OOS.SITUACAO_OS not in (7,9)\n" +
                                              " and SOS.INTEGROU_SIMOVA is not null\n" +
                                              " and SOS.INTEGROU_SIMOVA <> 'N'",
                                              Conexao.BancoDados(), false);
            int? resultado = Conexao.GetInstance().GetScalar<int>(sql);
            return resultado == 1;
        }
    }
}
