/*
 * Base class for modules that integrate with the Simova service, holding the integration
 * parameters of one company and dealer read from SIM_PARAMETRO. The empresa/revenda constructor
 * first checks that the product is licensed and the integration is fully configured, throwing
 * otherwise, and then loads the parameters. Another constructor accepts parameters already loaded.
 * Methods that read ParametrizacaoSimova need one of these two, as the parameterless constructor
 * leaves it unset. The helpers find the service entry of an OS for a Simova service, spread a
 * service group's time by percentage, and build Simova keys stamped with the company.
 */
using MelveLin.Infra.Utils;
using MelveLin.DTO.Models.Parcerias;
using MelveLin.Utils;
using System;
using MelveLin.Infra.Modulos;
using MelveLin.Seguranca.Modulo;

namespace MelveLin.Geral.Compartilhado
{
    public abstract class SimovaBaseModulo : BaseModulo
    {
        public const string CONVERSOR_TEMPO = "60";
        /// <summary>
        /// Tolerances used by CalculaTempoPorcentagem. A percentage sum within 0.05 of 100, or a
        /// time sum within 0.1 of the total, is corrected instead of rejected.
        /// </summary>
        public const double DIFERENCA_VALIDA_PERCENTUAL = 0.05;
        public const double DIFERENCA_VALIDA_TEMPO = 0.1;
        private ParametroIntegracaoConsultaSimovaModel _ParametrizacaoSimova;

        public ParametroIntegracaoConsultaSimovaModel ParametrizacaoSimova => _ParametrizacaoSimova;

        public SimovaBaseModulo()
            : base()
        {
        }

        public SimovaBaseModulo(int empresa, int revenda)
            : base()
        {
            // Validation runs before the lookup, so an unlicensed or unconfigured pair throws
            // before ConsultaParametro can insert a row for it.
            this.ValidaUtilizacaoSimova(empresa, revenda);

            this._ParametrizacaoSimova = this.ConsultaParametro(empresa, revenda);
        }

        public SimovaBaseModulo(ParametroIntegracaoConsultaSimovaModel parametros)
            : base()
        {
            // A null here means the validating lookup was skipped, so construction fails at once
            // instead of leaving ParametrizacaoSimova empty.
            if (parametros == null)
            {
                throw new Exception("Não foi efetuada a validação e consulta dos parâmetros do módulo de integração com a Simova.");
            }
            else
            {
                this._ParametrizacaoSimova = parametros;
            }
        }

        public void ValidaUtilizacaoSimova(int empresa, int revenda)
        {
            // Only a row with URL, USUARIO, SENHA and EMPRESA_SIMOVA all filled can match. With no
            // such row, usaSimova cannot be "S".
            string usaSimova = Conexao.GetInstance().GetScalar<string>($@"
                                                Select     USA_INTEGRACAO
                                                From SIM_PARAMETRO
                                                Where EMPRESA = {empresa} 
                                                    and REVENDA = {revenda}
                                                    and URL is not null
                                                    and USUARIO is not null
                                                    and SENHA is not null
                                                    and EMPRESA_SIMOVA is not null");

            // The licence check comes first, so an unlicensed company gets the licence message
            // even when its parameters are also missing.
            if (!ChaveMelveLinModulo.ProdutoLiberado(empresa, "SIM", false))
            {
                throw new Exception(string.Format("Módulo [{0}] não liberado.", "INTEGRAÇÃO SIMOVA"));
            }

            if (usaSimova != "S")
            {
                throw new Exception("Para utilizar a integração da Simova é necessário parametrizar a integração.");
            }
        }

        /// <summary>
        /// Runs the same two checks as ValidaUtilizacaoSimova but returns false instead of
        /// throwing. It is for callers that only need to know whether the integration applies.
        /// </summary>
        public bool ValidaSimova(int empresa, int revenda)
        {
            bool retorno = false;

            string usaSimova = Conexao.GetInstance().GetScalar<string>($@"
                                                Select     USA_INTEGRACAO
                                                From SIM_PARAMETRO
                                                Where EMPRESA = {empresa} 
                                                    and REVENDA = {revenda}
                                                    and URL is not null
                                                    and USUARIO is not null
                                                    and SENHA is not null
                                                    and EMPRESA_SIMOVA is not null");

            if (!ChaveMelveLinModulo.ProdutoLiberado(empresa, "SIM", false))
            {
                retorno = false;
            }

            else if (usaSimova != "S")
            {
                retorno = false;
            }
            else
            {
                retorno = true;
            }

            return retorno;
        }

        public ParametroIntegracaoConsultaSimovaModel ConsultaParametro(int empresa, int revenda)
        {
            // Column aliases match the model's property names so Obter can fill
            // ParametroIntegracaoConsultaSimovaModel.
            string consulta = $@" Select  EMPRESA Empresa,
                                            REVENDA Revenda,
                                            USA_INTEGRACAO,
                                            USA_GRUPO_SERVICO,
                                            INTEGRA_CDT,
                                            INTEGRA_DEVOLUCAO_PECA,
                                            INTEGRA_DIAGNOSTICO,
                                            INTEGRA_QUILOMETRAGEM,
                                            URL Url,
                                            USUARIO Usuario,
                                            SENHA Senha,
                                            EMPRESA_SIMOVA EmpresaSimova
                                    From SIM_PARAMETRO
                                    Where EMPRESA = {empresa}
                                        and REVENDA = {revenda}";

            var parametro = Conexao.GetInstance().Obter<ParametroIntegracaoConsultaSimovaModel>(consulta, true);

            // With no row for the pair, one holding only EMPRESA and REVENDA is inserted, and the
            // method calls itself to read it back. The caller then gets a model with the table's
            // defaults.
            if (parametro == null)
            {
                consulta = $@"    Insert into SIM_PARAMETRO (EMPRESA, REVENDA) Values ({empresa}, {revenda})";

                Conexao.GetInstance().Execute<ParametroIntegracaoConsultaSimovaModel>(consulta, new ParametroIntegracaoConsultaSimovaModel());
                parametro = this.ConsultaParametro(empresa, revenda);
            }

            return parametro;
        }

        public LancamentoMecanicoServicoOrdemServicoSimovaModel GetLancamento(int nroOrdemServico, string seqServico, string grupoServico)
        {
            // By default the service is matched through SIM_SERVICO by its Simova ID, and only if
            // it was already sent to Simova. Single quotes are doubled so the value stays inside
            // the SQL literal.
            var joinSeqServico = " Inner Join SIM_SERVICO SS On (OSO.EMPRESA = SS.EMPRESA and OSO.SERVICO = SS.SERVICO) ";
            var whereSeqServico = " and SS.ID = '" + (seqServico ?? string.Empty).Replace("'", "''") + "' and SS.INTEGROU_SIMOVA = 'S' ";

            // With service grouping on, the group code is compared directly with OSO.SERVICO and
            // the SIM_SERVICO join is dropped.
            if (this.ParametrizacaoSimova.UsaGrupoServico)
            {
                joinSeqServico = string.Empty;
                whereSeqServico = " and OSO.SERVICO = '" + (grupoServico ?? string.Empty).Replace("'", "''") + "' ";
            }

            // Rows are ordered by solicitation and entry number, so the earliest matching entry
            // comes first.
            LancamentoMecanicoServicoOrdemServicoSimovaModel retorno = Conexao.GetInstance().Obter<LancamentoMecanicoServicoOrdemServicoSimovaModel>($@"
                                                                Select     OSO.NRO_LANCAMENTO NroLancamento, OSO.MECANICO Mecanico
                                                                From OFI_SERVICO_OS OSO
                                                                {joinSeqServico}
                                                                Where OSO.EMPRESA = {this.ParametrizacaoSimova.Empresa} 
                                                                and OSO.REVENDA = {this.ParametrizacaoSimova.Revenda} 
                                                                and OSO.NRO_OS = {nroOrdemServico} 
                                                                {whereSeqServico}
                                                                order by OSO.NRO_SOLICITACAO, OSO.NRO_LANCAMENTO", false);

            if (retorno == null)
            {
                throw new Exception($" Não existe serviço sincronizado com o código da SIMOVA {seqServico} na ordem de serviço {nroOrdemServico} da empresa {this.ParametrizacaoSimova.Empresa} e revenda {this.ParametrizacaoSimova.Revenda}");
            }

            return retorno;
        }

        /// <summary>
        /// Fills each item's missing time from its percentage, or a missing percentage from its
        /// time. It then makes the percentages sum to 100 and the times sum to the total, putting
        /// the whole gap on the item with the largest percentage. Items are changed in place and
        /// the same array is returned.
        /// </summary>
        public ServicoSimovaModel[] CalculaTempoPorcentagem(ServicoSimovaModel[] itens, int grupoServico, double? tempoTotal = null)
        {
            // opcao records whether the caller supplied the total, before tempoTotal is filled
            // from the database. When set, times are rounded to whole numbers and any gap is
            // absorbed instead of checked against the tolerances.
            bool opcao = tempoTotal.HasValue;

            // An empty array is returned unchanged, with no database read.
            if (itens.Length > 0)
            {
                if (tempoTotal == null)
                {
                    // Without a supplied total, the group's UNIDADE_TEMPO in OFI_SERVICO is used.
                    tempoTotal = Conexao.GetInstance().GetScalar<double>($"Select UNIDADE_TEMPO From OFI_SERVICO Where EMPRESA = {this.ParametrizacaoSimova.Empresa} and SERVICO = {grupoServico}");
                }

                double porcentagemTotal = 0;
                double tempoTotalCalculado = 0;
                int first = 0;
                int last = 0;

                first = 0;
                for (int i = first; i < itens.Length; i++)
                {
                    // A percentage takes precedence over a time. With a supplied total of 7 and
                    // 25%, the time is 1.75, and Convert.ToInt32 then makes it 2.
                    if (itens[i].Porcentagem > 0)
                    {
                        itens[i].Tempo = Math.Round((tempoTotal.Value * itens[i].Porcentagem / 100), 2, MidpointRounding.AwayFromZero);
                        if (opcao)
                        {
                            itens[i].Tempo = Convert.ToInt32(itens[i].Tempo);
                        }
                    }
                    else if (itens[i].Tempo > 0)
                    {
                        // An item with only a time gets a percentage, so a time of 0.5 out of 2
                        // gives 25. Items with neither stay at zero and add nothing to the sums.
                        itens[i].Porcentagem = Math.Round((itens[i].Tempo * 100 / tempoTotal.Value), 2, MidpointRounding.AwayFromZero);
                    }
                    porcentagemTotal += itens[i].Porcentagem;
                    tempoTotalCalculado += itens[i].Tempo;

                    // last ends on the item with the largest percentage, starting from index 0.
                    // Because the comparison is strict, the earliest item wins a tie.
                    if (itens[last].Porcentagem < itens[i].Porcentagem)
                    {
                        last = i;
                    }
                }

                // Sums are rounded to two decimals before comparing, so floating-point residue
                // such as 99.999999 counts as 100.
                porcentagemTotal = Math.Round(porcentagemTotal, 2, MidpointRounding.AwayFromZero);
                tempoTotalCalculado = Math.Round(tempoTotalCalculado, 2, MidpointRounding.AwayFromZero);
                tempoTotal = Math.Round(tempoTotal.Value, 2, MidpointRounding.AwayFromZero);

                // Example: 33.33 three times sums to 99.99. The gap of 0.01 is within 0.05, so the
                // first item becomes 33.34 and its time takes up the time gap.
                if (porcentagemTotal > 100)
                {
                    // A gap larger than the tolerance throws unless the caller supplied the total.
                    if ((porcentagemTotal - 100 <= DIFERENCA_VALIDA_PERCENTUAL) | opcao)
                    {
                        itens[last].Porcentagem -= porcentagemTotal - 100;
                        itens[last].Tempo -= tempoTotalCalculado - tempoTotal.Value;
                        tempoTotalCalculado = tempoTotal.Value;
                    }
                    else { throw new Exception("O percentual dos serviços não totaliza 100%."); }
                }
                else if (porcentagemTotal < 100)
                {
                    if ((100 - porcentagemTotal <= DIFERENCA_VALIDA_PERCENTUAL) | opcao)
                    {
                        itens[last].Porcentagem += 100 - porcentagemTotal;
                        itens[last].Tempo += tempoTotal.Value - tempoTotalCalculado;
                        tempoTotalCalculado = tempoTotal.Value;
                    }
                    else { throw new Exception("O percentual dos serviços não totaliza 100%."); }
                }

                // Time is checked again after the percentage step, which already brings the time
                // sum to the total when it corrects anything.
                if (tempoTotalCalculado > tempoTotal)
                {
                    if ((tempoTotalCalculado - tempoTotal.Value <= DIFERENCA_VALIDA_TEMPO) | opcao)
                    {
                        itens[last].Porcentagem -= porcentagemTotal - 100;
                        itens[last].Tempo -= tempoTotalCalculado - tempoTotal.Value;
                    }
                    else { throw new Exception("O valor total dos serviços não totaliza " + tempoTotal.Value.ToString()); }
                }
                else if (tempoTotalCalculado < tempoTotal)
                {
                    if ((tempoTotal.Value - tempoTotalCalculado <= DIFERENCA_VALIDA_TEMPO) | opcao)
                    {
                        itens[last].Porcentagem += 100 - porcentagemTotal;
                        itens[last].Tempo += tempoTotal.Value - tempoTotalCalculado;
                    }
                    else { throw new Exception("O valor total dos serviços não totaliza " + tempoTotal.Value.ToString()); }
                }
            }
            return itens;
        }

        /// <summary>
        /// Copies each property value that CNPUtilsInfra.getPropertyValues reads from chave onto
        /// the same-named property of a new ChaveSimovaModel, using reflection.
        /// </summary>
        public ChaveSimovaModel GeraChave(object chave, string id = null)
        {
            ChaveSimovaModel chave2 = new ChaveSimovaModel();

            var valores = CNPUtilsInfra.getPropertyValues(chave, null);
            foreach (string x in valores.Keys)
            {
                // A key with no matching property on ChaveSimovaModel makes GetProperty return
                // null, so SetValue throws.
                chave2.GetType().GetProperty(x).SetValue(chave2, valores[x]);
            }

            // Empresa is set after the copy, so the configured company always replaces any Empresa
            // taken from chave. Id is replaced only when one is passed.
            chave2.Empresa = this.ParametrizacaoSimova.Empresa;

            if (id != null)
            {
                chave2.Id = id;
            }

            return chave2;
        }
    }
}
