/*
 * Adds proposal operations to ManutencaoPropostaModulo: an ICMS exemption check, saving a full
 * sales proposal, building the transaction pick list and reading a per-revenda flag.
 * ManterProposta drives the save. It validates the request, may register a CAC contact first, then
 * opens one Conexao transaction for a fixed sequence of Grava* steps, commits, and afterwards
 * sends a best-effort lead notification. Instance state such as NovoUsado, AlterouFirmOrder,
 * DadosProposta and DadosVeiculo carries values between these steps. TransacaoClick resolves the
 * delivery UF, category and tax code, then fills the selection list from up to two SqlFaturamento
 * queries.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Filtros;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Fabrica.Selrozo.Campanhas;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.VeiculoCompartilhado;
using MelveLin.DTO.Requests.VeiculoCompartilhado.Proposta;
using MelveLin.DTO.Results.VeiculoCompartilhado;
using MelveLin.DTO.Results.VeiculoCompartilhado.Proposta;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Selrozo;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Fabrica.Selrozo.Modulos.Campanhas;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;

namespace MelveLin.VeiculoCompartilhado.Modulo
{
    public partial class ManutencaoPropostaModulo : Infra.Modulos.BaseModulo
    {
        #region "Variáveis"

        /// <summary>
        /// Método responsável por indicar se a transação de venda, referente o cliente, tem regra de 
        /// desoneração de ICMS
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="novoUsado"></param>
        /// <param name="cliente"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public bool CalcularICMSDesonerado(int empresa, int revenda, char novoUsado, int cliente, IDbTransaction transaction = null)
        {
            // Only the value 'S' in the client's ICMS_COMO_DESCONTO marks the sale as exempt; null
            // or any other character leaves transDesonerada false.
            var icmsComoDescontoCliente = DbContext.ObterScalar<char?>(@"SELECT ICMS_COMO_DESCONTO 
                                                                            FROM FAT_CLIENTE WHERE CLIENTE = :cliente",
                                                                            new { cliente }, transaction);

            var transDesonerada = icmsComoDescontoCliente == 'S';
            var temIcmsDesonerado = false;
            // Only used vehicles ('U') consult the revenda parameter, and the same variable is
            // reused to hold TEM_ICMS_DESONERADO_VU. For 'N' the revenda setting is never read.
            if (novoUsado == 'U')
            {
                icmsComoDescontoCliente = DbContext.ObterScalar<char?>(@"SELECT TEM_ICMS_DESONERADO_VU FROM VEI_PARAMETRO 
                                                                                WHERE EMPRESA = :empresa and REVENDA = :revenda"
                                                                                , new { empresa, revenda }, transaction);
                temIcmsDesonerado = icmsComoDescontoCliente == 'S';
            }
            // Either source is enough. A client with 'N' selling a used vehicle where
            // TEM_ICMS_DESONERADO_VU is 'S' gives true; the same client with a new vehicle gives
            // false.
            return transDesonerada || temIcmsDesonerado;
        }

        #endregion


        /// <summary>
        /// Método responsável por gravar a proposta com negociação, acessórios, pagamento e pedido
        /// </summary>
        /// <returns></returns>
        public int ManterProposta(ManterPropostaRequest ManterProposta)
        {
            // NovoUsado and AlterouFirmOrder are instance fields read by later steps, so they are
            // reset before ValidarInformacoes. That call takes the request by ref and may replace
            // or adjust it.
            NovoUsado = 'N';
            AlterouFirmOrder = false;
            ValidarInformacoes(ref ManterProposta);

            // A null VendaGerente counts as false. This contact registration runs before the
            // transaction opens, so it is not rolled back if the save fails, and its exceptions
            // are not wrapped by the catch below.
            if(ManterProposta.VendaGerente ?? false)
            {
                // interessePor is 1 only when NovoUsado is no longer 'N' after validation.
                // NegocioFechado is the inverse of PropostaFirmOrder. The vehicle family comes
                // from the model and is stored as a string.
                var request     = new FiltroCacContatoModel() 
                {
                    empresa     = ManterProposta.Empresa,
                    revenda     = ManterProposta.Revenda,

                    cliente = ManterProposta.ClienteProprietario ?? 0,
                    codigoUsuario = ManterProposta.Usuario ?? 0,
                    corExterna = ManterProposta.CorExterna,
                    corInterna = ManterProposta.CorInterna,
                    modeloVeiculoInteresse = ManterProposta.Modelo,
                    formaContato = ManterProposta.FormaContato ?? 0,
                    interessePor = !(NovoUsado == 'N') ? (int) 1 : (int)0,
                    origemTrafego = ManterProposta.OrigemTrafego ?? 0,
                    vendedorEncaminhado = ManterProposta.Usuario ?? 0,
                    ProspecaoPerdida = "N",
                    familiaVeiculoInteresse = new MelveLin.Veiculo.Modulo.VeiModeloModulo().GetModeloFamilia(ManterProposta.Empresa, ManterProposta.Modelo).ToString(),
                    VendaGerente = true,
                    NegocioFechado = !ManterProposta.PropostaFirmOrder 
                };
                var cac                 = new CacContatoModulo();

                var veiFamiliaModulo = new VeiFamiliaModulo();
                // The CBU flag is derived from the family code converted back to int and passed to
                // ValidaParametros. Validation therefore runs before any attendance is registered.
                bool VeiFlagCbuRedeCbu  = veiFamiliaModulo.VerificaFamiliaCBU(request.empresa, request.familiaVeiculoInteresse.ToInt());
                cac.ValidaParametros(request, VeiFlagCbuRedeCbu, false);

                int departamento        = new FatVendedorModulo().ObterDepartamento(request.empresa, request.revenda, request.vendedorEncaminhado, null) ;
                CacContatoFichaModel ficha= cac.RegistrarAtendimento(request, departamento, true, 1, request.ProspecaoPerdida.ToUpper(),false);
                // The contact number from the new ficha overwrites the request's Contato, so
                // AtualizarFormacao and the lead notification later use this contact.
                ManterProposta.Contato  = (int)ficha.Contato;
            }
            Conexao conexao = new Conexao();

            conexao.IniciaTransacao();
            // The connection is also published through the static Conexao.obj, where other code
            // that reads it sees the same open transaction.
            Conexao.obj = conexao;

            try
            {
                int Proposta;
                // Looks up another proposal holding this vehicle unconfirmed, matched by vehicle
                // code and chassis. When DadosVeiculo is null, a null chassis is passed.
                var PropostaSelrozo = ObterPropostaComVeiculoNaoConfirmado(ManterProposta.Empresa, ManterProposta.Veiculo, DadosVeiculo?.Chassi);
                // The vehicle is removed from the older proposal only when that proposal is a
                // different one from the proposal being maintained.
                if (PropostaSelrozo != null && PropostaSelrozo.Proposta != DadosProposta.Proposta)
                {
                    RemoveVeiculoProposta(PropostaSelrozo.Empresa, PropostaSelrozo.Revenda, PropostaSelrozo.Proposta);
                }
                // The order matters. GravaManterProposta returns the proposal number used by every
                // later step, and GravaNegociacao returns the Financeira code that GravaAcessorio
                // needs.
                PreparaProposta(ManterProposta);
                // grava manter proposta
                Proposta = GravaManterProposta(ManterProposta);
                GravaEvento(ManterProposta);
                GravaPropostaSemVeiculo(ManterProposta, Proposta);
                // grava negociacao
                int Financeira = GravaNegociacao(ManterProposta, Proposta);
                // grava acessorios
                GravaAcessorio(ManterProposta, Proposta, Financeira, conexao);
                // grava pagamento
                GravaPagamento(ManterProposta, Proposta);
                AtualizarFormacao(ManterProposta.Empresa, ManterProposta.Revenda, ManterProposta.Sequencia, ManterProposta.Contato, Proposta);
                // TemConsorcioProposta receives the request by ref; the alienation data is updated
                // only when it reports a consortium.
                if (TemConsorcioProposta(ref ManterProposta))
                {
                    AtualizaDadosAlienacaoProposta(ref ManterProposta, Proposta);
                }
                // Same condition as above. The older proposal's order (Pedido) is attached to the
                // new proposal. The older proposal then has its order re-recorded from its own
                // stored data, with the third GravaPedido argument true instead of false.
                if (PropostaSelrozo != null && PropostaSelrozo.Proposta != DadosProposta.Proposta)
                {
                    new VeiPedidoModulo().GravaPedidoProposta(ManterProposta.Empresa, ManterProposta.Revenda, Proposta, PropostaSelrozo.Pedido); // Atualiza a proposta antiga (reserva de veículos) para utilizar o pedido 
                    var dadosProposta = ObterDadosManutencaoProposta(PropostaSelrozo.Empresa, PropostaSelrozo.Revenda, PropostaSelrozo.Contato); // Obtem os dados da proposta
                    // The firm-order flag is true only when the stored FirmOrder is 'S'; a null
                    // value is treated as 'N'.
                    var requestPedido = new ManterPropostaRequest()
                    {
                        PropostaFirmOrder = ((dadosProposta.DadosProposta.FirmOrder ?? 'N') == 'S'),
                        Empresa = dadosProposta.DadosProposta.Empresa,
                        Revenda = dadosProposta.DadosProposta.Revenda,
                        Modelo = dadosProposta.DadosProposta.Modelo,
                        AnoFabrica = dadosProposta.DadosProposta.AnoFabrica,
                        AnoModelo = dadosProposta.DadosProposta.AnoModelo,
                        CorExterna = dadosProposta.DadosProposta.CorExterna,
                        CorInterna = dadosProposta.DadosProposta.CorInterna,
                        Combustivel = dadosProposta.DadosProposta.Combustivel
                    };
                    GravaPedido(requestPedido, PropostaSelrozo.Proposta, true);
                }
                else
                {
                    GravaPedido(ManterProposta, Proposta, false);
                }

                // Commit happens before the factory notification; a failure in the
                // lead-campaign step below does not undo or fail the saved proposal.
                conexao.FazCommit();
                // conexao and Conexao.obj refer to the same object here, so FechaConexao is called
                // twice on it.
                conexao.FechaConexao();

                Conexao.obj.FechaConexao();

                try
                {
                MelveLin.Fabrica.Selrozo.Modulos.ToyLeadsEntradaModulo toyLeadEntrada = new Fabrica.Selrozo.Modulos.ToyLeadsEntradaModulo();

                // The notification is sent only when the contact's lead form equals the form
                // configured for TDOS leads in this revenda, and only when the revenda uses TDOS
                // leads.
                int idContato = ObterContatoLead(ManterProposta.Empresa, ManterProposta.Revenda, ManterProposta.Contato);
                int formaContato = toyLeadEntrada.FormaContatoLeadTdos(ManterProposta.Empresa, ManterProposta.Revenda);
                if (idContato == formaContato)
                {
                    // Campanhas para contatos feitos por tdos
                    long fichaSelrozo = ObterFichaSelrozo(ManterProposta.Empresa, ManterProposta.Revenda, ManterProposta.Contato);

                    var campModuloLeadsTDos = new ToyLeadsTDosCampanhasModulo();
                    if (campModuloLeadsTDos.UtilizaLeadsTdos(ManterProposta.Empresa, ManterProposta.Revenda))
                    {
                        // The lead is reported as "Closed - Converted" with reason code -1. The
                        // proposal's memo is appended to the fixed observation text.
                        campModuloLeadsTDos.NotificarSelrozoSeCampanha(new ToyNotificarCampanhaModel()
                        {
                            Empresa = ManterProposta.Empresa,
                            Revenda = ManterProposta.Revenda,
                            Contato = ManterProposta.Contato,
                            NumeroFicha = fichaSelrozo,
                            StatusLead = "Closed - Converted",
                            CodigoMotivo = -1,
                            CodigoUsuario = ManterProposta.Usuario ?? 0,
                            Observacao = "Proposta em andamento " + ManterProposta.MemoObs
                        });
                    }
                }
                }
                catch (Exception)
                {
                    // The proposal is already committed; the lead notification is best-effort.
                }

                // The proposal number is returned even if the notification above threw.
                return Proposta;

            }
            catch (Exception ex)
            {
                // Any failure inside the try is rolled back and rethrown as a BeltaroException
                // carrying status 500. The inner exception's message and a stack trace captured at
                // this point are passed along.
                conexao.FazRollback();
                conexao.FechaConexao();

                Conexao.obj.FechaConexao();

                throw new BeltaroException("Falha ao atualizar a proposta. ", ex.Message, new System.Diagnostics.StackTrace(true), (int)HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Método responsável por realizar a seleção ao clicar na transação
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public SelRegistroListaFixa<RetornoModalTransacao> TransacaoClick(SelRegistroTransacaoRequest request)
        {
            var moduloVeiculo = new VeiVeiculoModulo();
            
            var lstResult = new List<RetornoModalTransacao>();
            
            var vResult = new RetornoModalTransacao();
            VeiVeiculoModel resultVeiculo = new VeiVeiculoModel(); 

            // The key is built from the Codigo and Transação fields joined by "."; records are
            // separated by ",". Only one row can be chosen, and the current selection comes from
            // the request.
            var selRegistro = new SelRegistroListaFixa<RetornoModalTransacao>();
            
            selRegistro.fChaveTipoString = false;
            selRegistro.fCampoChave = "Codigo,Transação";
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fCampoDescricao  = "Transacao";
            selRegistro.Colunas = new string[] 
            { 
                "Codigo", "Transação", "Uf", "Situação", "Tipo", "Subtipo", "Categoria", "CFO", "Tributação", "Referência" 
            };
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = false;
            selRegistro.fSelecionados = request.Selecionados;

            resultVeiculo =null;
            string codTributacao;
            string ufEntrega = "";
            string categoria = "";
            
            var codigoTributacao = @$"SELECT CODIGO_TRIBUTACAO CodigoTributacao,
                                                OPERACAO_FISCAL OperacaoFiscal
                                           FROM GER_CODIGO_TRIBUTACAO
                                          WHERE EMPRESA = :empresa";

            // All tax codes of the company are loaded once and later searched in memory against
            // the vehicle's tax code.
            var getCodigoTributacao = DbContext.ObterLista<RetornoCodigoTributacao>(codigoTributacao, new { empresa = request.Empresa }, null, true);
            int? CodTributacao = null;

            
            if (!string.IsNullOrEmpty(request.Veiculo))
            {
                resultVeiculo = moduloVeiculo.ObterVeiculo(request.Empresa, request.Veiculo);
            }

            // Busca o código do cliente
            var codigoCliente = $@" SELECT FINANCEIRA FROM VEI_NEGOCIACAO WHERE EMPRESA = :empresa and REVENDA = :revenda and PROPOSTA = :proposta";

            // The FINANCEIRA of the proposal's negotiation is used as the client code for the
            // FAT_CLIENTE lookup below.
            string financeira = DbContext.Obter<string>(codigoCliente, new { empresa =request.Empresa, revenda = request.Revenda, proposta = request.Proposta });

            // Busca a UF da revenda
            var codUfRevenda = @$" Select UF from GER_REVENDA where EMPRESA = :empresa and REVENDA = :revenda";
            string ufRevenda = DbContext.Obter<string>(codUfRevenda, new { empresa = request.Empresa, revenda = request.Revenda });

            // Busca a uf do cliente
            var sqlUfCliente = "select UF_ENTREGA UfEntrega, CATEGORIA Categoria from FAT_CLIENTE where CLIENTE = :cliente";
            var cliente = DbContext.Obter<RetornoCliente>(sqlUfCliente, new { cliente = financeira });

            // The delivery UF is resolved as follows. With a financeira and a client that has
            // UfEntrega, that UF is used; if the client lacks one, the revenda UF is used; if no
            // client row exists, ufEntrega stays "". Without a financeira, the client's UF is used
            // if present, otherwise the revenda UF.
            if (financeira != null)
            {
                if (cliente != null)
                {
                    if (!string.IsNullOrEmpty(cliente.UfEntrega))
                    {
                        ufEntrega = cliente.UfEntrega;
                    }
                    else
                    {
                        ufEntrega = ufRevenda;
                    }

                }
            }
            else
            {
                if (cliente == null || string.IsNullOrEmpty(cliente.UfEntrega))
                {
                    ufEntrega = ufRevenda;
                }
                else
                {
                    ufEntrega = cliente.UfEntrega;
                }
            }
 
  
            if (cliente != null)
            {
                // The category stays "" when there is no client or when its category renders as an
                // empty string.
                if (!string.IsNullOrEmpty(cliente.Categoria.ToString()))
                {
                    categoria = cliente.Categoria.ToString();
                }
            }

            // Compara se o Tributação é null ou não para continuar a regra perfeitamente
            if (resultVeiculo != null && !string.IsNullOrEmpty(resultVeiculo.TributaVeiculo.ToString()))
            {
                var getCodTributacao = getCodigoTributacao.Find(x => x.CodigoTributacao == resultVeiculo.TributaVeiculo);
                CodTributacao = getCodTributacao?.CodigoTributacao;

                if (CodTributacao.HasValue)
                {
                    codTributacao = CodTributacao.ToString();
                }
                else
                {
                    codTributacao = "X";
                }
            }
            else
            {
                codTributacao = "X";
            }

            // The first query, built with the true flag, lists transactions tagged "RefCFOP".
            var SelTransacoes = SqlFaturamento(true, request.NovoUsado, categoria, CodTributacao);
                
            var lstTransacao = DbContext.ObterLista<RetornoTributacaoModel>(SelTransacoes, new
            {empresa = request.Empresa, revenda = request.Revenda, uf = ufEntrega, categoria = categoria, Tributa = codTributacao, Tributacao = CodTributacao }, null , true);

            if (lstTransacao.Count != 0)
            {

                foreach (var item in lstTransacao)
                {
                    vResult = new RetornoModalTransacao();
                    vResult.Codigo = item.TipoTransacao;
                    vResult.Transacao = item.DesTipoTransacao;
                    vResult.Uf = item.Uf;
                    vResult.Situacao = item.Situacao;
                    vResult.Tipo = item.Tipo;
                    vResult.Subtipo = item.SubtipoTransacao;
                    vResult.Categoria = item.Categoria;
                    vResult.CFO = item.CodFiscalOperacao;
                    // The Tributação column is filled from the margin percentage of the query row.
                    vResult.Tributacao = item.PctMargemLucro;
                    vResult.Referencia = "RefCFOP";
                    lstResult.Add(vResult);
                }
            }

            // A second query runs only when a vehicle was found and its fiscal position renders
            // non-empty. Its rows, tagged "RefNCM", are appended after the first list.
            if (resultVeiculo != null)
            {
                if (!string.IsNullOrEmpty(resultVeiculo.PosicaoFiscal.ToString()))
                {
                    var transacaoUsuario = new UsuariosModulo().TransacoesPermitidasGrupoUsuario(request.Usuario);
                    SelTransacoes = SqlFaturamento(false, request.NovoUsado, categoria, CodTributacao);

                    // The codigo parameter is the user group's allowed transaction types joined by
                    // commas, or "" when no permission object is returned.
                    var lstTransacao2 = DbContext.ObterLista<RetornoTributacaoModel>(SelTransacoes, new
                    {empresa = request.Empresa, revenda = request.Revenda, uf = ufEntrega, categoria = categoria, Tributa = codTributacao, Tributacao = CodTributacao, codigo = (transacaoUsuario != null ? string.Join(',', transacaoUsuario.TipoTransacaoUsuario) : "")}
                    , null, true);

                    if (lstTransacao2.Count != 0)
                    {

                        foreach (var item in lstTransacao2)
                        {
                            vResult = new RetornoModalTransacao();
                            vResult.Codigo = item.TipoTransacao;
                            vResult.Transacao = item.DesTipoTransacao;
                            vResult.Uf = item.Uf;
                            vResult.Situacao = item.Situacao;
                            vResult.Tipo = item.Tipo;
                            vResult.Subtipo = item.SubtipoTransacao;
                            vResult.Categoria = item.Categoria;
                            vResult.CFO = item.CodFiscalOperacao;
                            vResult.Tributacao = item.PctMargemLucro;
                            vResult.Referencia = "RefNCM";
                            lstResult.Add(vResult);
                        }
                    }
                }
            }

            // The property names are given in the same order as Colunas so that each value lands
            // under its header.
            return selRegistro.SelRegistroDadosMocados(lstResult, new List<string>() {"Codigo", "Transacao", "Uf", "Situacao"
            , "Tipo", "Subtipo", "Categoria", "CFO", "Tributacao", "Referencia" },selRegistro);
        }

        /// <summary>
        /// Parâmetro responsável por indicar se a verificação de ICMS retido está bloqueada na revenda
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <returns></returns>
        public bool ObterBloqVerificaICMSRetido(int empresa, int revenda)
        {
            string result = DbContext.Obter<string>(@"SELECT BLOQ_VERIFICA_ICMS_RETIDO 
                                                          from VEI_PARAMETRO
                                                         where EMPRESA = :empresa
                                                           and REVENDA = :revenda", new { empresa, revenda });

            // Only the exact value "S" enables the block; null, an empty string or any other value
            // returns false.
            if (result == "S")
            {
                return true;
            }

            return false;
        }
    }
}
