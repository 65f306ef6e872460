/*
 * Validates a vehicle sale proposal request before it is saved. It collects every failure in one
 * ExceptionList and raises them together with a PreconditionFailed status at the end. Per-dealer
 * parameters and dealer data sit in small caches (VeiParametros, RevendaAtual) that reload only
 * when the company/dealer pair changes. ValidarInformacoes drives the work: required identifiers,
 * existing proposals for the contact, payment totals through ValidarValores, then brand-specific
 * rules for owner, responsible party, colours and pedidos. Validation also writes instance state
 * (Marca, NovoUsado, AlterouFirmOrder, DadosPedidoSelrozo) that later steps read, and
 * AtualizaDadosAlienacaoProposta separately rewrites the lien text on the vehicle description.
 */
#region Imports

using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.VeiculoCompartilhado.Proposta;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.Utils.Geral;
using MelveLin.Veiculo.Modulo;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using System.Text.Json;
using MelveLin.Pecas.Modulo;

#endregion Imports

namespace MelveLin.VeiculoCompartilhado.Modulo
{
    public partial class ManutencaoPropostaModulo : BaseModulo
    {
        #region Propriedades

        /// <summary>
        /// Cached parameters of the last company/dealer pair; CarregarVeiParametros drops and
        /// reloads it when a different pair is requested.
        /// </summary>
        private VeiParametrosModel VeiParametros { get; set; }

        /// <summary>
        /// Cached dealer row used by UsaItau, kept in step with the requested company/dealer the
        /// same way as VeiParametros.
        /// </summary>
        private RevendaAtualModel RevendaAtual { get; set; }

        /// <summary>
        /// Vehicle data read by ValidarInformacoes for the new/used comparison, the chassis lookup
        /// and messages; every read there is guarded against null.
        /// </summary>
        private DadosVeiculoModel DadosVeiculo { get; set; }

        /// <summary>
        /// ValidarInformacoes declares a local of the same name for its vehicle lookup, so that
        /// block reads and writes the local, not this property.
        /// </summary>
        private DadosPropostaModel DadosProposta { get; set; }

        /// <summary>
        /// Set at the start of the company/dealer checks in ValidarInformacoes and then matched
        /// against "TOYO|LX" through CNPMarcas.VerificaMarca to switch on the brand rules.
        /// </summary>
        private string Marca { get; set; }

        /// <summary>
        /// Set only to 'U', from the contact's interest or from a manager sale of a used vehicle;
        /// otherwise it keeps whatever value it had before, which is '\0' on a new instance.
        /// </summary>
        private char NovoUsado { get; set; }

        /// <summary>
        /// Turned on when a firm-order proposal's model or colours differ from its pedido; nothing
        /// here turns it off again, so it stays true for later calls on the same instance.
        /// </summary>
        private bool AlterouFirmOrder { get; set; }

        /// <summary>
        /// Overwritten by each CarregaDadosPedidoSelrozo call and read right after it, so each read
        /// sees the pedido loaded last.
        /// </summary>
        private DadosPedidoSelrozoModel DadosPedidoSelrozo { get; set; }

        public List<VeiPagamentoModel> dtsPagamento { get; set; }

        public bool bPvNaoGravouProposta { get; set; }

        #endregion Propriedades

        #region Campos

        /// <summary>
        /// These helper modules are built with their parameterless constructors on every instance,
        /// including when a DbContext is passed to the constructor.
        /// </summary>
        private readonly VeiVeiculoModulo veiVeiculoModulo = new VeiVeiculoModulo();
        private readonly FirmOrderModulo firmOrderModulo = new FirmOrderModulo();
        private readonly VeiPagamentoModulo veiPagamentoModulo = new VeiPagamentoModulo();
        private readonly FatCondicoesPagamentoModulo fatCondicoesPagamentoModulo = new FatCondicoesPagamentoModulo();
        private readonly GerMensagemCorreioInterno gerMensagemCorreioInterno = new GerMensagemCorreioInterno();

        #endregion Campos

        #region Construtores

        public ManutencaoPropostaModulo() { }

        /// <summary>
        /// The context reaches BaseModulo and backs DbContext. ObterDadosPedidoVeiculoEstoque
        /// queries through it with bound parameters, while the other queries go through
        /// Conexao.GetInstance().
        /// </summary>
        public ManutencaoPropostaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        #endregion Construtores

        #region Métodos

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal: O'Neil
        /// becomes O''Neil. A null input returns null, which string interpolation writes as an
        /// empty string.
        /// </summary>
        private static string EscaparTextoSql(string valor)
        {
            return valor?.Replace("'", "''");
        }

        private RevendaAtualModel CarregaRevendaAtual(int Empresa, int Revenda)
        {
            // Company and dealer are ints, so they are interpolated straight into the query; the
            // aliases map the columns onto RevendaAtualModel properties.
            string sql = $@"select EMPRESA,
                                       REVENDA,
                                       USA_INTEGRACAO_FINAN_ITAU UsaIntegracaoFinanItau,
                                       CPFCNPJ_AUTORIZADO_CREDLINE CpfCnpjAutorizadoCredline,
                                       REVENDA_INTEGRACAO_CONTABIL RevendaIntegracaoContabil
                                  from GER_REVENDA 
                                 where EMPRESA = {Empresa}
                                   and REVENDA = {Revenda}";
            return Conexao.GetInstance().Obter<RevendaAtualModel>(sql);
        }

        /// <summary>
        /// Acts as a one-entry cache: called with (1, 2) after (1, 3), it discards the loaded
        /// parameters and queries again; called again with (1, 2), it reuses them.
        /// </summary>
        private void CarregarVeiParametros(int Empresa, int Revenda)
        {
            if (VeiParametros != null)
            {
                if (VeiParametros.Empresa != Empresa || VeiParametros.Revenda != Revenda)
                {
                    VeiParametros = null;
                }
            }

            if (VeiParametros == null)
            {
                // When no VEI_PARAMETRO row exists the result is null, so the cache stays empty
                // and every later call queries again.
                VeiParametros = ObterVeiParametros(Empresa, Revenda);
            }
        }

        private VeiParametrosModel ObterVeiParametros(int Empresa, int Revenda)
        {
            string sql = $@"select EMPRESA,
                                   REVENDA,
                                   TIPO_TRANSACAO_VENDA as TipoTransacaoVenda,
                                   TIPO_TRANSACAO_VENDA_USADO as TipoTransacaoVendaUsado,
                                   PROPOSTA_VEI_RESERVADO as PropostaVeiReservado,
                                   BLOQ_VEICULO_NEGOCIACAO as BloqVeiculoNegociacao,
                                   AREA_ATUACAO as AreaAtuacao,
                                   TIPO_CONTATO as TipoContato,
                                   SUB_TIPO_CONTATO as SubTipoContato,
                                   FORMA_CONTATO as FormaContato,
                                   ORIGEM_TRAFEGO as OrigemTrafego,
                                   TEMPO_MAXIMO_RESERVA as TempoMaximoReserva,
                                   DIF_AVALIACAO_SAIDA as DifAvaliacaoSaida,
                                   CONDICAO_FINANCIAMENTO as CondicaoFinanciamento,
                                   CONGELAR_VALORES_PROPOSTA as CongelarValoresProposta,
                                   UTILIZA_VAL_PED_CLIENTE_AVAL as UtilizaValPedClienteAval,
                                   ALTERAR_VAL_AVALIACAO_PROPOSTA as AlterarValAvaliacaoProposta,
                                   BLOQ_PROPOSTA_VEIC_MAIS_NOVO as BloqPropostaVeicMaisNovo,
                                   BLOQ_ENV_APROV_GER_PROSPEC as BloqEnvAprovGerProspec,
                                   BLOQ_ENV_APROV_GER_LISTA_NEGRA as BloqEnvAprovGerListaNegra,
                                   VINCULAR_MODELOACESS as VincularModeloacess,
                                   CONCEDER_DESC_BONUS as ConcederDescBonus,
                                   DEPTO_VENDEDOR_PROPOSTA as DeptoVendedorProposta,
                                   COD_FINANCEIRA_BANCOVW as CodFinanceiraBancovw,
                                   OBSERVACAO_PROPOSTA as ObservacaoProposta,
                                   OBSERVACAO_PROPOSTA1 as ObservacaoProposta1,
                                   OBSERVACAO_FORMACAO as ObservacaoFormacao
                              from VEI_PARAMETRO
                             where EMPRESA = {Empresa}
                               and REVENDA = {Revenda}";
            var result = Conexao.GetInstance().Obter<VeiParametrosModel>(sql);

            // Only the exact Environment.NewLine sequence is stripped from AreaAtuacao, so on
            // Windows a lone "\n" is left in place.
            if (result != null && !string.IsNullOrEmpty(result.AreaAtuacao))
            {
               result.AreaAtuacao = result.AreaAtuacao.Replace(Environment.NewLine, ""); 
            }

            return result;
        }

        /// <summary>
        /// Returns true only when the dealer has a positive CpfCnpjAutorizadoCredline and
        /// UsaIntegracaoFinanItau is 'S'. For example, a flag of 'S' with CpfCnpjAutorizadoCredline
        /// 0 still gives false.
        /// </summary>
        private bool UsaItau(int Empresa, int Revenda)
        {
            bool usaItau = false;

            if (RevendaAtual != null)
            {
                if (RevendaAtual.Empresa != Empresa || RevendaAtual.Revenda != Revenda)
                {
                    RevendaAtual = null;
                }
            }

            if (RevendaAtual == null)
            {
                RevendaAtual = CarregaRevendaAtual(Empresa, Revenda);
            }

            if (RevendaAtual.CpfCnpjAutorizadoCredline > 0)
            {
                usaItau = RevendaAtual.UsaIntegracaoFinanItau == 'S';
            }

            return usaItau;
        }

        /// <summary>
        /// Stops at the first payment condition that FatCondicoesPagamentoModulo.CondicaoConsorcio
        /// reports as a consortium. An empty list returns false, and the ref request is only read.
        /// </summary>
        public bool TemConsorcioProposta(ref ManterPropostaRequest ManterProposta)
        {
            bool Resp = false;
            foreach (var condPag in ManterProposta.CondicoesPagamento)
            {
                if (FatCondicoesPagamentoModulo.CondicaoConsorcio(ManterProposta.Empresa, condPag.Condicao))
                {
                    Resp = true;
                    break;
                }
            }
            return Resp;
        }

        public void AtualizaDadosAlienacaoProposta(ref ManterPropostaRequest ManterProposta, int Proposta)
        {
           try
           {
              // Clears desc_arrendatario before the consortium check runs, so a proposal with no
              // consortium condition also ends up with the field emptied.
              string sql = $@"update vei_proposta set desc_arrendatario = ''
                              where empresa = {ManterProposta.Empresa}
                                and revenda = {ManterProposta.Revenda}
                                and proposta = {Proposta}";
              Conexao.GetInstance().ManipulasiData(sql);

              ConsorcioModel? Consorcio = null;
              // Only the consortium data of the first matching condition is used; later consortium
              // conditions are ignored.
              foreach (var condPag in ManterProposta.CondicoesPagamento)
              {
                 if (FatCondicoesPagamentoModulo.CondicaoConsorcio(ManterProposta.Empresa, condPag.Condicao))
                 {
                    Consorcio = condPag.Consorcio;
                    break;
                 }
              }

              // Firm-order proposals never get the lien text, even when they carry a consortium
              // condition.
              if (Consorcio != null && !ManterProposta.PropostaFirmOrder)
              {
                 // The administrator's name is returned only when that client is also registered
                 // in FAT_FINANCEIRA, because of the inner join.
                 sql = $@"select FC.NOME
                                   from FAT_FINANCEIRA FF
                                   inner join FAT_CLIENTE FC ON FC.CLIENTE = FF.CLIENTE 
                                    and FC.CLIENTE = {Consorcio.AdministradoraConsorcioNegoc}";

                 string adm = Conexao.GetInstance().GetScalar<string>(sql)?.ToString();
                 // Without a name, the vehicle description is left as it is.
                 if (adm != null)
                 {
                    // Builds a three-line block: the marker with the administrator's name, then
                    // the group, then the quota of the consortium.
                    string sAlienar = "ALIENAÇÃO==> Alienação Fiduciária a Favor de: " + adm + Environment.NewLine +
                                      $"Grupo : {Consorcio.GrupoConsorcioNegoc}" + Environment.NewLine +
                                      $"Cota : {Consorcio.CotaConsorcioNegoc}";

                    sql = $@"select DES_VEICULO
                                       from VEI_VEICULO                                
                                      where EMPRESA = {ManterProposta.Empresa}
                                        and VEICULO = '{EscaparTextoSql(ManterProposta.Veiculo.ToString())}'";
                    string Veiculo = Conexao.GetInstance().GetScalar<string>(sql).ToString();
                    // The description is rewritten only when it already holds a lien block and no
                    // ARRENDATARIO text. Everything from the marker onward is replaced: "GOL 1.0
                    // ALIENAÇÃO==> old" becomes "GOL 1.0 " followed by the new block. Descriptions
                    // without the marker stay unchanged.
                    if (!Veiculo.Contains("ARRENDATARIO") && Veiculo.Contains("ALIENAÇÃO==>"))
                    {
                       int intconte = Veiculo.IndexOf("ALIENAÇÃO==>");
                       Veiculo = Veiculo.Substring(0, intconte);
                       Veiculo += sAlienar;

                       sql = $@"update VEI_VEICULO
                                                set DES_VEICULO = '{EscaparTextoSql(Veiculo)}'
                                                where EMPRESA = {ManterProposta.Empresa}
                                                and VEICULO = '{EscaparTextoSql(ManterProposta.Veiculo)}'";
                       Conexao.GetInstance().ManipulasiData(sql);
                    }
                 }
              }
           }
           catch (Exception ex)
           {
              // Every failure in the block, including those from the queries, is rethrown as a
              // BeltaroException whose message carries only the prefix and the original message.
              throw new MelveLin.ExceptionManager.BeltaroException("Falha ao atualizar os dados de alienação. " + ex.Message);
           }
        }

        /// <summary>
        /// Runs all checks and collects their messages instead of stopping at the first one. The
        /// request is passed by ref because ValidarValores may rewrite TotalEntrada. Nothing is
        /// thrown until the single raise at the end.
        /// </summary>
        public void ValidarInformacoes(ref ManterPropostaRequest ManterProposta)
        {
            ExceptionList exception = new ExceptionList();

            if (ManterProposta.Empresa <= 0)
            {
                exception.AddMessage("Empresa não informada.");
            }

            if (ManterProposta.Revenda <= 0)
            {
                exception.AddMessage("Revenda não informada.");
            }

            if (ManterProposta.Cliente <= 0)
            {
                exception.AddMessage("Cliente não informado.");
            }
            else
            {
                // The credit-block check runs only once a positive client number is known, and its
                // messages land in the same list.
                ValidarBloqueiCredito(ref exception, ManterProposta.Cliente);
            }

            // A missing contact is accepted only for manager sales; a null VendaGerente counts as
            // false.
            if (ManterProposta.Contato <= 0)
            {
                if (!(ManterProposta.VendaGerente ?? false))
                {
                    exception.AddMessage("Contato não informado.");
                }
            }

            // All checks that need the dealer's brand, parameters or database lookups run only
            // when both company and dealer are positive. Otherwise only the generic checks after
            // this block run.
            if (ManterProposta.Empresa > 0 && ManterProposta.Revenda > 0)
            {
                Marca = GerMarcaModulo.ObterMarca(ManterProposta.Empresa, ManterProposta.Revenda);

                if (ManterProposta.Usuario == null)
                {
                    exception.AddMessage("Usuário não informado.");
                }
                else
                {
                    ValidarVendedor(ref exception, ManterProposta.Empresa, ManterProposta.Revenda, ManterProposta.Usuario.Value);
                }

                // The dealer parameters are loaded here, before the vehicle and value checks
                // below.
                CarregarVeiParametros(ManterProposta.Empresa, ManterProposta.Revenda);

                if (!string.IsNullOrEmpty(ManterProposta.Veiculo))
                {
                    // A null Usuario reaches this call as 0 through GetValueOrDefault, after
                    // "Usuário não informado" has already been recorded.
                    ValidarDadosVeiculo(ref exception, ManterProposta.Empresa, ManterProposta.Revenda, ManterProposta.Veiculo, ManterProposta.EmpresaVeiculo, ManterProposta.Usuario.GetValueOrDefault(), ManterProposta.Contato, 'E');
                }

                // Stays 0 when there is no contact or no proposal for it. Later comparisons treat
                // 0 as a new proposal, so any other active proposal found for the vehicle counts
                // as a conflict.
                int NroProposta = 0;
                if (ManterProposta.Contato > 0)
                {
                    VeiPropostaModulo veiPropostaModulo = new VeiPropostaModulo();
                    NroProposta = veiPropostaModulo.ObterPropostaFicha(ManterProposta.Empresa, ManterProposta.Revenda, ManterProposta.Contato);

                    if (NroProposta > 0)
                    {
                        var SituacaoProposta = veiPropostaModulo.VeiPropostaSituacao(ManterProposta.Empresa, ManterProposta.Revenda, NroProposta);
                        // A proposal's firm-order state is fixed once saved: a firm-order proposal
                        // can't be turned into a regular one, nor the reverse.
                        if (veiPropostaModulo.VeiPropostaFrimOrder(ManterProposta.Empresa, ManterProposta.Revenda, NroProposta))
                        {
                            if (!ManterProposta.PropostaFirmOrder)
                            {
                                exception.AddMessage("Proposta não pode ser modificada para Negócio Fechado.");
                            }
                        }
                        else
                        {
                            if (ManterProposta.PropostaFirmOrder)
                            {
                                exception.AddMessage("Proposta não pode ser modificada para Firm Order.");
                            }
                        }

                        // Situation "0" or an empty value means the proposal is open. Any other
                        // code adds the proposal number, its description and a brand-dependent
                        // hint on how to proceed.
                        if (SituacaoProposta != "0" && !string.IsNullOrEmpty(SituacaoProposta))
                        {
                            exception.AddMessage($"Já existe a proposta [{NroProposta}] para este contato.");
                            exception.AddMessage($"Situação [{SituacaoProposta}-{veiPropostaModulo.ObterDescricaoPropostaSituacao(SituacaoProposta)}].");
                            if (CNPMarcas.VerificaMarca(Marca, "TOYO|LX"))
                            {
                                if (SituacaoProposta == "8")
                                {
                                    exception.AddMessage("Só é possivel abrir uma proposta por contato.");
                                    exception.AddMessage("Será necessário, abrir nova ficha para registrar nova proposta.");
                                }
                                else
                                {
                                    exception.AddMessage("Só é possível alterar proposta com situação [0-Aberta].");
                                }
                            }
                            else
                            {
                                exception.AddMessage("Só é possível abrir uma proposta por contato. Será necessário reabrir a proposta.");
                            }
                        }

                        // For the brand, the vehicle stored on the existing proposal must equal
                        // the requested one.
                        if (CNPMarcas.VerificaMarca(Marca, "TOYO|LX"))
                        {
                            string sqlScalar = $@"select VEICULO
                                                           from VEI_PROPOSTA
                                                          where EMPRESA = {ManterProposta.Empresa}
                                                            and REVENDA = {ManterProposta.Revenda}
                                                            and PROPOSTA = {NroProposta} ";
                            var varVeiculo = Conexao.GetInstance().GetScalar<string>(sqlScalar);
                            if (varVeiculo != ManterProposta.Veiculo)
                            {
                                exception.AddMessage("Não é permitido alterar o veículo da proposta.");
                            }

                            // A proposal with a CNP event can only proceed when its situation is
                            // "8".
                            if (veiPropostaModulo.PropostaComEventoCNP(ManterProposta.Empresa, ManterProposta.Revenda, NroProposta))
                            {
                                if (SituacaoProposta != "8")
                                {
                                    exception.AddMessage("Proposta com evento [CNP-Cancelamento de Pedido]. Será necessário, abrir nova ficha para registrar nova proposta.");
                                }
                            }
                        }
                    }
                }

                // Runs with NroProposta 0 for new proposals, before the brand rules, and may
                // rewrite TotalEntrada on the request.
                ValidarValores(ref exception, ref ManterProposta, NroProposta);

                if (CNPMarcas.VerificaMarca(Marca, "TOYO|LX"))
                {

                    if (ManterProposta.Contato > 0)
                    {
                        // The contact's NOVO_USADO interest must match the vehicle's. 'U' is
                        // remembered in NovoUsado, and 'C' is always rejected.
                        string sql = $@"select NOVO_USADO from CAC_CONTATO where EMPRESA = {ManterProposta.Empresa} and REVENDA = {ManterProposta.Revenda} and CONTATO = {ManterProposta.Contato}";
                        var varNovoUsado = Conexao.GetInstance().GetScalar<char>(sql);
                        if (DadosVeiculo != null && varNovoUsado != DadosVeiculo.NovoUsado)
                        {
                            exception.AddMessage($"Interesse da ficha [{InteresseDescricao(varNovoUsado)}], diferente do veículo [{DadosVeiculo.Veiculo}] - [{InteresseDescricao(DadosVeiculo.NovoUsado)}].");
                        }

                        if (varNovoUsado == 'U')
                        {
                            NovoUsado = varNovoUsado;
                        }

                        if (varNovoUsado == 'C')
                        {
                            exception.AddMessage("Não pode abrir proposta para ficha com interesse em Venda Direta.");
                        }
                    }

                    // A manager sale has no contact to read the interest from, so a used vehicle
                    // sets NovoUsado directly.
                    if (ManterProposta.VendaGerente.GetValueOrDefault(false))
                    {
                        if (DadosVeiculo != null && DadosVeiculo.NovoUsado == 'U')
                        {
                            NovoUsado = DadosVeiculo.NovoUsado;
                        }
                    }

                    if (ManterProposta.ClienteProprietario.GetValueOrDefault() <= 0)
                    {
                        exception.AddMessage("Informe o campo Proprietário.");
                    }
                    else
                    {
                        ValidarClienteCompleto(ref exception, ManterProposta.ClienteProprietario.Value);
                    }

                    if (ManterProposta.ClienteResponsavel.GetValueOrDefault() <= 0)
                    {
                        exception.AddMessage("Informe o campo Responsável.");
                    }
                    else
                    {
                        // The financing company must equal the responsible party. For example,
                        // SaldoFinanciar 5000 with Financeira 77 and ClienteResponsavel 77 passes.
                        // With SaldoFinanciar 0 or null, the responsible party is compared with
                        // itself and always passes. With a positive SaldoFinanciar but no
                        // Financiamento, null differs from the responsible party and the message
                        // is added.
                        int? FinanceiraResp = null;

                        if (ManterProposta.SaldoFinanciar > 0)
                        {
                            if (ManterProposta.Financiamento != null)
                            {
                                FinanceiraResp = ManterProposta.Financiamento.Financeira;
                            }
                        }
                        else
                        {
                            FinanceiraResp = ManterProposta.ClienteResponsavel;
                        }
                        

                        if (FinanceiraResp != ManterProposta.ClienteResponsavel)
                        {
                            exception.AddMessage($"Financeira [{FinanceiraResp}] diferente do responsável [{ManterProposta.ClienteResponsavel}] da proposta.");
                        }
                        else
                        {
                            // The full client check runs only when the financing company matched,
                            // so a mismatch reports just the difference.
                            ValidarClienteCompleto(ref exception, ManterProposta.ClienteResponsavel.Value);
                        }
                    }

                    if (ManterProposta.ValBase <= 0)
                    {
                        exception.AddMessage("Proposta não pôde ser aberta. Modelo selecionado sem valor cadastrado.");
                    }

                    // A firm-order proposal has no stock vehicle yet, so the chosen model and
                    // colours are checked instead.
                    if (ManterProposta.PropostaFirmOrder)
                    {
                        if (ManterProposta.CorExterna == null)
                        {
                            exception.AddMessage("Cor externa não informada.");
                        }
                        if (ManterProposta.CorInterna == null)
                        {
                            exception.AddMessage("Cor interna não informada.");
                        }
                        // The query runs even when a colour is missing; a null colour is written
                        // into it as an empty string.
                        string sqlVerificaCoresInternaExterna = $@"select count(0)
                                          from VEI_MODELO_COR_INTERNA VMCI
                                         where EMPRESA = {ManterProposta.Empresa}
                                           and MODELO = '{EscaparTextoSql(ManterProposta.Modelo)}'
                                           and COR = '{EscaparTextoSql(ManterProposta.CorInterna)}'
                                           and COR_EXTERNA = '{EscaparTextoSql(ManterProposta.CorExterna)}' ";
                        var qtdCores = Conexao.GetInstance().GetScalar<int>(sqlVerificaCoresInternaExterna);
                        if (qtdCores <= 0)
                        {
                            exception.AddMessage($"Cores externa [código: {ManterProposta.CorExterna}] e interna [código: {ManterProposta.CorInterna}] não pertencem ao modelo informado [código modelo: {ManterProposta.Modelo}].");
                        }

                        // An existing firm-order proposal is compared with the pedido it is linked
                        // to.
                        if (NroProposta > 0)
                        {
                            int iPedido = new VeiPropostaModulo().ObterPedidoDaProposta(ManterProposta.Empresa, ManterProposta.Revenda, NroProposta);
                            CarregaDadosPedidoSelrozo(ManterProposta.Empresa, iPedido);
                            // The comparison runs only when all six values are filled. A
                            // difference in model, external colour or internal colour triggers it.
                            if ((DadosPedidoSelrozo != null) &&
                                (!string.IsNullOrEmpty(DadosPedidoSelrozo.Modelo) && !string.IsNullOrEmpty(DadosPedidoSelrozo.Cor) && !string.IsNullOrEmpty(DadosPedidoSelrozo.CorInterna)) &&
                                (!string.IsNullOrEmpty(ManterProposta.Modelo) && !string.IsNullOrEmpty(ManterProposta.CorExterna) && !string.IsNullOrEmpty(ManterProposta.CorInterna)) &&
                                ((ManterProposta.Modelo != DadosPedidoSelrozo.Modelo) || (ManterProposta.CorExterna != DadosPedidoSelrozo.Cor) || (ManterProposta.CorInterna != DadosPedidoSelrozo.CorInterna))
                                )
                            {
                                string sDetalhesPedido = $"Dados do Pedido: pedido [{DadosPedidoSelrozo.Pedido}], chassi [{DadosPedidoSelrozo.Chassi}], código modelo [{DadosPedidoSelrozo.Modelo}], código cor externa [{DadosPedidoSelrozo.Cor}] código cor interna [{DadosPedidoSelrozo.CorInterna}]. {Environment.NewLine}Dados da Proposta:, veículo [{ManterProposta.Veiculo}], código modelo [{ManterProposta.Modelo}], código cor externa [{ManterProposta.CorExterna}] código cor interna [{ManterProposta.CorInterna}].";

                                // Once the pedido's chassis is confirmed ('S'), model and colours
                                // can no longer change.
                                if (!string.IsNullOrEmpty(DadosPedidoSelrozo.ChassiConfirmado) && (DadosPedidoSelrozo.ChassiConfirmado == "S"))
                                {
                                    exception.AddMessage($"Proposta Firm Order com chassi confirmado não pode alterar o modelo/cor externa/interna. {Environment.NewLine}{sDetalhesPedido}");
                                }

                                // The change is flagged even when the confirmed-chassis message
                                // above was added.
                                AlterouFirmOrder = true;

                                // Even an allowed change must stay within the same model family as
                                // the pedido.
                                int iModeloPedido = ObterFamiliaModelo(DadosPedidoSelrozo.Empresa, DadosPedidoSelrozo.Modelo);
                                int iModeloInformado = ObterFamiliaModelo(ManterProposta.Empresa, ManterProposta.Modelo);
                                if(iModeloPedido != iModeloInformado)
                                {
                                    exception.AddMessage(
                                    "Proposta Firm Order, modelo informado com família diferente da família de interesse.");
                                }
                            }
                        }
                    }
                    else
                    {
                        // For a regular proposal, the vehicle must not already belong to another
                        // active proposal.
                        if (!string.IsNullOrEmpty(ManterProposta.Veiculo))
                        {
                            // Searches every dealer of the company, which is why the message names
                            // the dealer. Situations 7, 8 and 9 are left out. A firm-order
                            // proposal counts only when its pedido's chassis is confirmed.
                            DadosPropostaVeiculoModel DadosProposta = Conexao.GetInstance().Obter<DadosPropostaVeiculoModel>($@"SELECT VP.REVENDA, VP.PROPOSTA
                                                           FROM VEI_PROPOSTA VP
                                                           LEFT JOIN VEI_PEDIDO VPO ON(VP.EMPRESA = VPO.EMPRESA and VP.PEDIDO = VPO.PEDIDO)
                                                          WHERE VP.EMPRESA = {ManterProposta.Empresa}
                                                            AND VP.VEICULO = '{EscaparTextoSql(ManterProposta.Veiculo)}'
                                                            AND VP.SITUACAO NOT IN('7', '8', '9')
                                                            AND (COALESCE(VP.FIRM_ORDER, 'N') = 'N' or (COALESCE(VP.FIRM_ORDER, 'N') = 'S' AND COALESCE(VPO.CHASSI_CONFIRMADO, 'N') = 'S')) ");

                            if (DadosProposta != null)
                            {
                                // Finding the proposal being edited is fine; any other proposal,
                                // or any proposal at all when NroProposta is 0, is a conflict.
                                if (NroProposta != DadosProposta.Proposta)
                                {
                                    exception.AddMessage($"Veículo [{ManterProposta.Veiculo}] vinculado na proposta [{DadosProposta.Proposta}] da filial [{DadosProposta.Revenda}].");
                                }
                            }

                            // Starts from an empty model so the check below sees no pedido when
                            // the vehicle isn't new or has no chassis; the ?. there also covers a
                            // null lookup result.
                            DadosVeiPedidoModel DadosVeiPedido = new DadosVeiPedidoModel();
                            if (DadosVeiculo != null && !string.IsNullOrEmpty(DadosVeiculo.Chassi) && DadosVeiculo.NovoUsado == 'N')
                            {
                                DadosVeiPedido = ObterDadosPedidoVeiculoEstoque(ManterProposta.Empresa, DadosVeiculo.Chassi);
                            }

                            if (DadosVeiPedido?.Pedido > 0)
                            {
                                DadosPropostaVeiculoModel DadosPropVeiPedido = Conexao.GetInstance().Obter<DadosPropostaVeiculoModel>($"select REVENDA, PROPOSTA from VEI_PROPOSTA vp where EMPRESA = {ManterProposta.Empresa} and PEDIDO = {DadosVeiPedido.Pedido} and SITUACAO NOT IN ('7','8','9')");
                                // A conflict is reported only when another active proposal holds
                                // the pedido and its chassis is confirmed. Otherwise the pedido
                                // itself is loaded and rejected when its situation is 5.
                                if (DadosPropVeiPedido != null && NroProposta != DadosPropVeiPedido.Proposta && DadosVeiPedido.ChassiConfirmado == "S")
                                {
                                    exception.AddMessage($"Veículo [{ManterProposta.Veiculo}] com pedido [{DadosVeiPedido.Pedido}] vinculado na proposta [{DadosPropVeiPedido.Proposta}] da filial [{DadosPropVeiPedido.Revenda}].");
                                }
                                else
                                {
                                    CarregaDadosPedidoSelrozo(ManterProposta.Empresa, DadosVeiPedido.Pedido);
                                    if (DadosPedidoSelrozo != null && DadosPedidoSelrozo.Situacao == 5)
                                    {
                                        exception.AddMessage($"Veículo [{ManterProposta.Veiculo}] com pedido [{DadosVeiPedido.Pedido}] com situação [5 - Plano Mensal].");
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The vehicle may be left out only for proposals without a vehicle or firm-order
            // proposals, which are described by model and years instead.
            if (string.IsNullOrEmpty(ManterProposta.Veiculo) && !ManterProposta.PropostaSemVeiculo && !ManterProposta.PropostaFirmOrder)
            {
                exception.AddMessage("Veículo não informado.");
            }

            if (string.IsNullOrEmpty(ManterProposta.Modelo))
            {
                exception.AddMessage("Modelo do veículo não informado.");
            }

            // Adds the required-field checks for firm-order proposals and proposals without a
            // vehicle.
            ValidarFirmOrderPropostaSemVeiculo(ref exception, ManterProposta);

            // A null FormaContato or OrigemTrafego counts as 0 and is rejected for manager sales.
            if (ManterProposta.VendaGerente.GetValueOrDefault(false))
            {
                if(ManterProposta.FormaContato.GetValueOrDefault() <= 0)
                {
                    exception.AddMessage("Venda Gerente - Selecione a Forma de Contato.");
                }
                if(ManterProposta.OrigemTrafego.GetValueOrDefault() <= 0)
                {
                    exception.AddMessage("Venda Gerente - Selecione a Origem de Tráfego.");
                }
            }

            // All messages collected above are raised here together with the PreconditionFailed
            // status.
            exception.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }

        /// <summary>
        /// Reads the model's FAMILIA so two models can be compared by family rather than by code.
        /// </summary>
        private int ObterFamiliaModelo(int Empresa, string Modelo)
        {
            string sql = $@"select FAMILIA from VEI_MODELO where EMPRESA = {Empresa} and MODELO = '{EscaparTextoSql(Modelo)}' ";
            return Conexao.GetInstance().GetScalar<int>(sql);
        }

        /// <summary>
        /// Only pedidos with SITUACAO 8 for that chassis are considered, highest pedido number
        /// first. A null CHASSI_CONFIRMADO reads as 'N'. The values go in as bound parameters
        /// rather than being written into the SQL text.
        /// </summary>
        private DadosVeiPedidoModel ObterDadosPedidoVeiculoEstoque(int Empresa, string Chassi)
        {
            string sql = @"select EMPRESA as Empresa, 
                                   PEDIDO as Pedido, 
                                   COALESCE(CHASSI_CONFIRMADO, 'N') as ChassiConfirmado 
                              from VEI_PEDIDO 
                             where EMPRESA = :Empresa
                               and CHASSI = :Chassi 
                               and SITUACAO = 8 
                             order by PEDIDO desc ";
            return DbContext.Obter<DadosVeiPedidoModel>(sql, new
            {
                Empresa = Empresa,
                Chassi = Chassi
            });
        }

        /// <summary>
        /// Firm-order proposals and proposals without a vehicle must describe the vehicle
        /// themselves: both need years and fuel, and only the latter also needs a category.
        /// </summary>
        private void ValidarFirmOrderPropostaSemVeiculo(ref ExceptionList Exception, ManterPropostaRequest ManterProposta)
        {
            if (ManterProposta.PropostaFirmOrder || ManterProposta.PropostaSemVeiculo)
            {
                if (!ManterProposta.AnoFabrica.HasValue)
                {
                    Exception.AddMessage("Ano Fábrica não informado.");
                }

                if (!ManterProposta.AnoModelo.HasValue)
                {
                    Exception.AddMessage("Ano Modelo não informado.");
                }

                if (string.IsNullOrEmpty(ManterProposta.Combustivel))
                {
                    Exception.AddMessage("Combustível não informado.");
                }
                else if (!new VeiCombustivelModulo().ExisteRegistro(ManterProposta.Combustivel))
                {
                    Exception.AddMessage("Combustível não cadastrado.");
                }

                if (ManterProposta.PropostaSemVeiculo)
                {
                    if (!ManterProposta.Categoria.HasValue)
                    {
                        Exception.AddMessage("Categoria não informada.");
                    }
                }
            }
        }

        /// <summary>
        /// ValTroca is the part of the down payment above the total. For example, ValTotal 50000
        /// and ValEntrada 52000 give ValTroca 2000, and the first check holds when 52000 equals
        /// 52000 plus SaldoFinanciar. With ValEntrada 20000 and SaldoFinanciar 30000, ValTroca is 0
        /// and 50000 equals 50000.
        /// </summary>
        private void ValidarValores(ref ExceptionList Exception, ref ManterPropostaRequest ManterProposta, int NroProposta)
        {
            decimal ValTroca = 0;
            decimal SomaFormaPagamento = 0;

            if(ManterProposta.ValEntrada > ManterProposta.ValTotal)
            {
                ValTroca = ManterProposta.ValEntrada - ManterProposta.ValTotal;
            }

            if(ManterProposta.CondicoesPagamento != null)
            {
                SomaFormaPagamento = ManterProposta.CondicoesPagamento.Sum(x => x.ValPagamento);
            }

            // The sum of the condition payments always replaces TotalEntrada; the change is
            // visible to the caller through ref. A null list gives 0.
            if(ManterProposta.TotalEntrada != SomaFormaPagamento)
            {
                ManterProposta.TotalEntrada = SomaFormaPagamento;
            }

            // The values are compared with a tolerance of 0.001, so tiny rounding differences are
            // not reported.
            if (CNPUtils.CompareValue((ManterProposta.ValTotal + ValTroca), (ManterProposta.ValEntrada + (ManterProposta.SaldoFinanciar ?? 0)), 0.001) != 0)
            {
                Exception.AddMessage("Somatório das formas de pagamento diferente do valor negociado.");
            }

            // Both branches apply the same comparison. With no conditions (TotalEntrada 0),
            // ValEntrada must equal ValTroca, which holds only when ValEntrada is 0 or ValTotal is
            // 0.
            if(ManterProposta.TotalEntrada > 0 && CNPUtils.CompareValue(ManterProposta.ValEntrada, (ManterProposta.TotalEntrada + ValTroca), 0.001) != 0)
            {
                Exception.AddMessage("Somatório das condições de pagamento diferentes do valor da entrada.");
            }
            else
            {
                if (CNPUtils.CompareValue(ManterProposta.ValEntrada, (ManterProposta.TotalEntrada + ValTroca), 0.001) != 0)
                {
                    Exception.AddMessage("Somatório das condições de pagamento diferentes do valor da entrada.");
                }
            }

            // The condition and financing checks add to the same list and receive the request
            // after TotalEntrada has been recalculated.
            ValidarCondicoesPagamento(ref Exception, ref ManterProposta, NroProposta);

            ValidarFinanciamento(ref Exception, ref ManterProposta);
        }

        #endregion Métodos
    }
}
