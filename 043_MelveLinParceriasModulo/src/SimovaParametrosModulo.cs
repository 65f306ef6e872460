/*
 * Saves and reads the SIM_PARAMETRO row that configures the Simova integration for one company and
 * dealer. SalvaParametro updates an existing row and reports failure as a result object instead of
 * throwing. UsaIntegracaoSimova and RetornaSimParametro read through DbContext and can run inside
 * a caller's transaction.
 */
using MelveLin.DTO.Models.Parcerias;
using MelveLin.Geral.Compartilhado;
using MelveLin.Infra.Utils;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Data;

namespace MelveLin.Parcerias.Modulo
{
    public class SimovaParametrosModulo : SimovaBaseModulo
    {
        public SimovaParametrosModulo() { }

        /// <summary>
        /// Only updates. The six flags are inlined as the text from CNPUtils.GetSimNao, and URL,
        /// credentials, EMPRESA_SIMOVA, EMPRESA and REVENDA are bound by name from parametro. No
        /// insert is attempted, so a company and dealer pair with no existing row is left without
        /// one.
        /// </summary>
        public RetornoSimovaBeltaroModel SalvaParametro(ParametroIntegracaoSalvaSimovaModel parametro)
        {
            string sql =
                $@" Update  SIM_PARAMETRO Set
                                            USA_INTEGRACAO = '{CNPUtils.GetSimNao(parametro.UsaIntegracao)}',
                                            USA_GRUPO_SERVICO = '{CNPUtils.GetSimNao(parametro.UsaGrupoServico)}',
                                            INTEGRA_CDT = '{CNPUtils.GetSimNao(parametro.IntegraCDT)}',
                                            INTEGRA_DEVOLUCAO_PECA = '{CNPUtils.GetSimNao(parametro.IntegraDevolucaoPeca)}',
                                            INTEGRA_DIAGNOSTICO = '{CNPUtils.GetSimNao(parametro.IntegraDiagnostico)}',
                                            INTEGRA_QUILOMETRAGEM = '{CNPUtils.GetSimNao(parametro.IntegraQuilometragem)}',
                                            URL = :Url,
                                            USUARIO = :Usuario,
                                            SENHA = :Senha,
                                            EMPRESA_SIMOVA = :EmpresaSimova
                                    Where EMPRESA = :Empresa
                                        and REVENDA = :Revenda";

            try
            {
                Conexao.GetInstance().Execute<ParametroIntegracaoSimovaModel>(sql, parametro);

                return new RetornoSimovaBeltaroModel(true, null);
            }
            catch(Exception ex)
            {
                // Any database error becomes a false result carrying its message.
                return new RetornoSimovaBeltaroModel(false, ex.Message);
            }
        }

        public bool UsaIntegracaoSimova(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string sql = @"SELECT USA_INTEGRACAO
                            FROM SIM_PARAMETRO
                           WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda";

            // True only when USA_INTEGRACAO is exactly 'S'. Any other character gives false.
            return this.DbContext.ObterScalar<char>(sql, new { empresa = empresa, revenda = revenda}, transaction) == 'S';
        }

        public ParametroIntegracaoConsultaSimovaModel RetornaSimParametro(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string sql = @"SELECT EMPRESA,
                                REVENDA,
                                USA_INTEGRACAO,
                                USA_GRUPO_SERVICO,
                                INTEGRA_CDT,
                                INTEGRA_DEVOLUCAO_PECA,
                                INTEGRA_DIAGNOSTICO,
                                INTEGRA_QUILOMETRAGEM,
                                USUARIO,
                                SENHA,
                                URL,
                                EMPRESA_SIMOVA
                            FROM SIM_PARAMETRO
                           WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda";

            // Passing transaction lets a caller read the row within its own open transaction. When
            // none is given, null is passed on.
            return this.DbContext.Obter<ParametroIntegracaoConsultaSimovaModel>(sql, new { empresa = empresa, revenda = revenda }, transaction);
        }
    }
}
