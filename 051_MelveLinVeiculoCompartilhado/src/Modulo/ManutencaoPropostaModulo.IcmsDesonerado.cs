/*
 * Supports vehicle sale proposal maintenance. It lists payment conditions, reads vehicle and
 * contact-file data, checks whether a proposal may still change, and decides whether the
 * transaction button is enabled. Its largest method builds the list of sale transactions with
 * desonerated ICMS from two sources: the CFOP reference, filtered in memory, and the NCM
 * reference, queried by fiscal position. Both sources are narrowed by destination UF, customer
 * category, fiscal operation and the transactions the user or user group may use. Other methods
 * report fixed user permission checks, send an LGPD access log, load a saved bank financing
 * simulation, and check change against the dealer's limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.Infra.Modulos;
using MelveLin.Veiculo.Modulo;
using MelveLin.DTO.Enums;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.DTO.Results;
using MelveLin.DTO.Results.VeiculoCompartilhado.Proposta;

using MelveLin.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro;
using MelveLin.DTO.Models.Base;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Seguranca;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;

namespace MelveLin.VeiculoCompartilhado.Modulo
{
    public partial class ManutencaoPropostaModulo : BaseModulo
    {
        /// <summary>
        /// Collects payment conditions for the new and used vehicle sale transaction types taken
        /// from the vehicle parameters. They are resolved against the dealer's accounting
        /// integration dealer. When financeira is true the filter argument is "N", otherwise an
        /// empty string; ObterComReferenciaCruzada decides what that filter selects.
        /// </summary>
        public List<FatCondicoesPagamentoListaModel> ListaCondicoesPagamento(int empresa, int revenda, bool financeira)
        {
            var revendaAtual = CarregaRevendaAtual(empresa, revenda);
            var param = ObterVeiParametros(empresa, revenda);

            var transacoes = new List<string>()
                             {
                                 param.TipoTransacaoVenda,
                                 param.TipoTransacaoVendaUsado
                             };
            // RevendaIntegracaoContabil.Value throws InvalidOperationException when the current
            // dealer has no accounting integration dealer set, so such a dealer gets an exception
            // instead of an empty list.
            return fatCondicoesPagamentoModulo.ObterComReferenciaCruzada(empresa, revendaAtual.RevendaIntegracaoContabil.Value, transacoes, financeira ? "N" : "", revenda);
        }

        public DTO.Models.Veiculo.DadosVeiculoModel ObterDadosVeiculo(int Empresa, int Revenda, string Veiculo)
        {
            // The lookup is by company and vehicle code only.
            return veiVeiculoModulo.ObterDadosVeiculo(Empresa, Veiculo);
        }

        /// <summary>
        /// Returns the proposal's contact together with the CAC file whose main contact is that
        /// same contact, within the proposal's company and dealer.
        /// </summary>
        public DadosFichaResult ObterDadosFicha(int Empresa, int Revenda, long Proposta)
        {
            // Messages for all three inputs are collected before RaiseBeltaroException is called
            // with PreconditionFailed, so one call can report several missing values together.
            var exceptions = new ExceptionList();

            if (Empresa <= 0)
                exceptions.AddMessage("Empresa não informada.");

            if (Revenda <= 0)
                exceptions.AddMessage("Revenda não informada.");

            if (Proposta <= 0)
                exceptions.AddMessage("Proposta não informada.");

            exceptions.RaiseBeltaroException(System.Net.HttpStatusCode.PreconditionFailed, null);

            // Empresa, Revenda and Proposta are written straight into the SQL text after the
            // positive checks above. Because of the inner join, a proposal whose contact is not
            // the main contact of any file in the same company and dealer yields no row.
            var sqlFicha = $@"select VP.EMPRESA,
                                   VP.REVENDA,
                                   VP.PROPOSTA,
                                   VP.CONTATO,
                                   CF.FICHA
                              from VEI_PROPOSTA VP
                             inner join CAC_FICHA CF on (CF.EMPRESA = VP.EMPRESA and CF.REVENDA = VP.REVENDA and CF.CONTATO_PRINCIPAL = VP.CONTATO)
                             where VP.EMPRESA = {Empresa}
                               and VP.REVENDA = {Revenda}
                               and VP.PROPOSTA = {Proposta}";

            return Conexao.GetInstance().Obter<DadosFichaResult>(sqlFicha);
        }

        public void ValidaAlteracaoProposta(int empresa, int revenda, int proposta)
        {
            // Situations that convert to 0 or 1 allow the change. Any value above 1 stops it with
            // a BeltaroException.
            if (new DuplicarPropostaModulo().BuscaSituacaoProposta(empresa, revenda, proposta).ToInt() > 1)
            {
                throw new BeltaroException("Proposta não pode ser alterada!");
            }
        }

        /// <summary>
        /// Returns true when the customer is a legal entity ("J") buying new ('N'), or when the
        /// dealer's state has FCP_PARTILHA_NT2021_04 set to "S". For example, a "F" customer buying
        /// used gets true in a state flagged "S" and false in any other state.
        /// </summary>
        public bool HabilitaBotaoTransacao(int empresa, int revenda, long cliente, char novoUsado)
        {
            var Fisjur = DbContext.Obter<string>("SELECT FISJUR FROM FAT_CLIENTE WHERE CLIENTE = :cliente", new { cliente });
            var ufRevenda = DbContext.Obter<string>("SELECT UF FROM GER_REVENDA WHERE EMPRESA = :empresa and REVENDA = :revenda", new { empresa, revenda });
            // The state is taken from the dealer's UF, not from the customer.
            var ufFcp = DbContext.Obter<string>("SELECT FCP_PARTILHA_NT2021_04 from GER_ESTADO where UF = :uf", new { uf = ufRevenda });

            string valida = "";

            if (Fisjur == "J" && novoUsado == 'N')
            {
                valida = "S";
            }
            else
            {
                valida = "N";
            }

            if (valida == "S" || ufFcp == "S")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Maps the interest code to its label: 'N' new, 'U' used, 'C' direct sale. Any other
        /// character returns an empty string.
        /// </summary>
        string InteresseDescricao(char Interesse)
        {
            string Desc = "";
            switch (Interesse){
                case 'N': Desc = "Novo"; break;
                case 'U': Desc = "Usado"; break;
                case 'C': Desc = "Venda Direta"; break;
            }
            return Desc;
        }

        /// <summary>
        /// First resolves the destination UF, the customer category and the fiscal operation of the
        /// vehicle's tax code. It then adds matching CFOP reference rows tagged "RefCFOP", followed
        /// by matching NCM reference rows tagged "RefNCM". The result can mix both sources, can be
        /// empty, and keeps that order.
        /// </summary>
        public List<ConsultaTransacaoICMSDesoneradoResult> ConsultaTransacaoICMSDesonerado(ConsultaTransacaoICMSDesoneradoRequest request)
        {
            string operacaoFiscal = "";
            GerCodigoTributacaoModulo gerCodigoTributacaoModulo = new GerCodigoTributacaoModulo();
            string categoria = "";
            string uf = "";
            var listCodTriFiscal = new List<ConsultaTransacaoICMSDesoneradoResult>();

            FatClienteModulo fatClienteModulo = new FatClienteModulo();
            // When the request names a finance company, its customer record is used instead of the
            // buyer's, so UF and category come from the financier.
            var fatCliente = fatClienteModulo.GetFatCliente(request.Financeira ?? request.Cliente);
            if (!string.IsNullOrEmpty(fatCliente.UfEntrega))
            {
                uf = fatCliente.UfEntrega;
            }
            else
            {
                // Falls back to the dealer's state when the customer has no delivery UF.
                uf = new GerRevendaModulo().ObterUf(request.Empresa, request.Revenda);
            }
            // A null category becomes "0", so the string comparison with x.Categoria below always
            // has a value.
            categoria = (fatCliente.Categoria ?? 0).ToString();

            VeiVeiculoModel veiVeiculo = new VeiVeiculoModulo().ObterVeiculo(request.Empresa, request.Veiculo);
            
            if (veiVeiculo == null) 
            {
                // "X" is the fiscal operation used when the vehicle is not found or its tax code
                // has no entries. Both filters compare OperacaoFiscal exactly, so only rows
                // carrying that same value match.
                operacaoFiscal = "X";
            }
            else
            {
                var gerCodigoTributacaoModel = gerCodigoTributacaoModulo.ObterListaGerCodigoTributacao(request.Empresa, veiVeiculo.TributaVeiculo).ToList();
                if (gerCodigoTributacaoModel.Any())
                {
                    // Only the first tax code entry's fiscal operation is used.
                    operacaoFiscal = gerCodigoTributacaoModel.FirstOrDefault()?.OperacaoFiscal;
                }
                else
                {
                    operacaoFiscal = "X";
                }
            }
            var codigoTributacaoRefCodigoFiscalResult = gerCodigoTributacaoModulo.CodigoTributacaoRefCodigoFiscal(request.Empresa, request.Revenda);
            // This result feeds the SQL filter in the NCM branch. The CFOP branch makes its own
            // call at the next permission check.
            var transacoesPermitidasGrupoUsuario =  new UsuariosModulo().TransacoesPermitidasGrupoUsuario(null);
            if (codigoTributacaoRefCodigoFiscalResult.Any())
            {
                // Keeps only outgoing ('S'), normal-subtype ('N') transactions whose UF, category,
                // fiscal operation and tax code match the resolved values. When the vehicle was
                // not found, the tax code compared is null.
                codigoTributacaoRefCodigoFiscalResult = codigoTributacaoRefCodigoFiscalResult.Where(x => x.Tipo == 'S' &&
                x.Uf == uf &&
                x.Categoria == categoria &&
                x.OperacaoFiscal == operacaoFiscal &&
                x.Tipo == 'S' && x.SubtipoTransacao == 'N' &&
                x.CodigoTributacao == veiVeiculo?.TributaVeiculo).ToList();

                TipoTransacaoUsuarioModel transacoesPermitidas = new UsuariosModulo().TransacoesPermitidasGrupoUsuario(null);
                if (transacoesPermitidas != null)
                {
                    // The user's own transaction list takes precedence. The group list applies
                    // only when the user list is null or empty, and when both are empty no rows
                    // are removed.
                    if (transacoesPermitidas.TipoTransacaoUsuario != null && transacoesPermitidas.TipoTransacaoUsuario.Length > 0)
                    {
                        codigoTributacaoRefCodigoFiscalResult = codigoTributacaoRefCodigoFiscalResult.Where(x => transacoesPermitidas.TipoTransacaoUsuario.Contains(x.TipoTransacao)).ToList();
                    }
                    else if (transacoesPermitidas.TipoTransacaoGrupo != null && transacoesPermitidas.TipoTransacaoGrupo.Length > 0)
                    {
                        codigoTributacaoRefCodigoFiscalResult = codigoTributacaoRefCodigoFiscalResult.Where(x => transacoesPermitidas.TipoTransacaoGrupo.Contains(x.TipoTransacao)).ToList();
                    }
                }

                // Each surviving reference row becomes one result entry.
                foreach (var item in codigoTributacaoRefCodigoFiscalResult)
                {
                    var transacaoIcms = new ConsultaTransacaoICMSDesoneradoResult();
                    transacaoIcms.Codigo = item.TipoTransacao;
                    transacaoIcms.Transacao = item.DesTipoTransacao;
                    transacaoIcms.Uf = item.Uf;
                    transacaoIcms.Situacao = item.Situacao;
                    transacaoIcms.Tipo = item.Tipo.ToString();
                    transacaoIcms.Subtipo = item.SubtipoTransacao.ToString();
                    transacaoIcms.Categoria = item.Categoria.ToInt();
                    transacaoIcms.Cfo = item.CodfiscalOperacao;
                    transacaoIcms.Tributacao = item.CodigoTributacao;
                    transacaoIcms.Margem = item.PctMargemLucroCfop.ToString();
                    // Tags rows from the CFOP reference so callers can tell the two sources apart.
                    transacaoIcms.Referencia = "RefCFOP";
                    listCodTriFiscal.Add(transacaoIcms);
                }
            }

            if (veiVeiculo != null)
            {
                if (veiVeiculo.PosicaoFiscal != null)
                {
                    // Selects NCM reference ranges that contain the vehicle's fiscal position for
                    // this company and dealer. The criteria are the same UF, category and fiscal
                    // operation, plus outgoing normal transactions usable for vehicles. Further
                    // filters are appended below before ORDER BY.
                    var sqlRefNCMCodTrib = @"SELECT TT.UTILIZA_PECAS UtilizaPecas,
						   CF.COD_TRIBUTACAO_ORI CodigoTributacaoOri, 
						   TT.UTILIZA_VEICULOS UtilizaVeiculos,
						   TT.UTILIZA_VEICULOS_NOVOS UtilizaVeiculosNovos,
						   TT.UTILIZA_VEICULOS_USADOS UtilizaVeiculosUsados,
						   TT.UTILIZA_OFICINA UtilizaOficina,
						   TT.UTILIZA_DESPESAS UtilizaDespesas,
						   TT.UTILIZA_DESCLIVRE UtilizaDesclivre,
						   0 PctMargemLucroCfop, 
						   CF.TIPO_TRANSACAO TipoTransacao,
						   CF.UF Uf,
						   CF.CATEGORIA Categoria,
						   CF.COD_TRIBUTACAO_DEST CodigoTributacao,
						   CF.CODFISCAL_OPERACAO CodfiscalOperacao,
						   CF.SITUACAO Situacao,
						   CT.OPERACAO_FISCAL OperacaoFiscal,
						   ST.DES_SITUACAO DesSituacao,
						   CO.DES_CODFISCAL_OPERACAO DesCodfiscalOperacao, 
						   CO.ALIQUOTA_ICMS AliquotaIcms,
						   CO.ICMS_RETIDO IcmRetido,
						   CO.ICMS_RETIDO_SUBST IcmRetidoSubst,
						   CO.SOMA_ICMS_RETIDO SomaIcmsRetido,
						   CO.ARREDONDA_ICMS ArredondaIcms,
						   CO.CODIGO_ECF CodigoEcf,
						   CO.PAGA_COMISSAO PagaComissao,
						   CO.ENVIA_GARANTIA EnviaGarantia,
						   TT.DES_TIPO_TRANSACAO DesTipoTransacao,
						   TT.TIPO Tipo,
						   TT.SUBTIPO_TRANSACAO SubtipoTransacao,
						   TT.ATUALIZA_DEMANDA AtualizaDemanda,
						   TT.VALORIZACAO Valorizacao,
						   TT.CALCULA_PIS_COFINS CalculaPisCofins,
						   CC.DES_CATEGORIA_CLIENTE DesCategoriaCliente,
						   CC.LINHA_RMP LinhaRmp,
						   CC.LINHA_RMP_VW LinhaRmpVw,
						   CC.CONHECIMENTO_FRETE ConhecimentoFrete,
						   CC.OBJETIVO_VENDAS ObjetivoVendas,
						   CC.PERDESCONTO Perdesconto,
						   CC.INDICA_CONTRATO IndicaContrato,
						   CC.VENDAS_REALIZADAS VendasRealizadas,
						   CC.INDICA_SEGURADORA IndicaSeguradora,
						   CC.ISS_RETIDO IssRetido,
						   ES.NOME Nome,
						   TT.ARMAZENAGEM Armazenagem
					FROM FAT_REF_NCM_COD_TRIB CF,
						 GER_CODIGO_TRIBUTACAO CT,
						 FAT_CODFISCAL_OPERACAO CO,
						 FAT_TIPO_TRANSACAO TT ,
						 FAT_CATEGORIA_CLIENTE CC,
						 VEI_SITUACAO ST,
						 GER_ESTADO ES
					WHERE CF.EMPRESA = CO.EMPRESA 
                      AND CF.REVENDA = CO.REVENDA 
                      AND CF.CODFISCAL_OPERACAO = CO.CODFISCAL_OPERACAO 
                      AND CF.TIPO_TRANSACAO = TT.TIPO_TRANSACAO 
                      AND CF.CATEGORIA = CC.CATEGORIA 
                      AND CF.EMPRESA = ST.EMPRESA 
                      AND CF.SITUACAO = ST.SITUACAO 
                      AND CF.UF = ES.UF 
                      AND CF.EMPRESA = CT.EMPRESA 
                      AND CF.COD_TRIBUTACAO_ORI = CT.CODIGO_TRIBUTACAO 
                      AND CF.EMPRESA = :Empresa
                      AND CF.REVENDA = :Revenda
                      AND :PosicaoFiscal between CF.NCM_INICIAL AND CF.NCM_FINAL 
                      AND TT.TIPO = 'S'
                      AND CF.UF = :uf
                      AND CF.CATEGORIA= :categoria
                      AND CT.OPERACAO_FISCAL = :operacaoFiscal
                      AND TT.SUBTIPO_TRANSACAO= 'N'
                     AND TT.UTILIZA_VEICULOS = 'S' ";

                var sqlFiltroTransacao = string.Empty;
                if (transacoesPermitidasGrupoUsuario != null)
                {
                    if (transacoesPermitidasGrupoUsuario.TipoTransacaoUsuario != null && transacoesPermitidasGrupoUsuario.TipoTransacaoUsuario.Length > 0)
                    {
                        // The codes are joined unquoted into the IN list. For example, codes 101
                        // and 102 give " and CF.TIPO_TRANSACAO in (101,102) ".
                        sqlFiltroTransacao = " and CF.TIPO_TRANSACAO in (" + string.Join(',', transacoesPermitidasGrupoUsuario.TipoTransacaoUsuario) + ") ";
                    }
                    else if (transacoesPermitidasGrupoUsuario.TipoTransacaoGrupo != null && transacoesPermitidasGrupoUsuario.TipoTransacaoGrupo.Length > 0)
                    {
                        sqlFiltroTransacao = " and CF.TIPO_TRANSACAO in (" + string.Join(',', transacoesPermitidasGrupoUsuario.TipoTransacaoGrupo) + ") ";
                    }
                }
                sqlRefNCMCodTrib += sqlFiltroTransacao;

                // A vehicle marked 'N' requires transactions flagged for new vehicles. Any other
                // value requires the used-vehicle flag.
                if (veiVeiculo?.NovoUsado == 'N') sqlRefNCMCodTrib += " AND TT.UTILIZA_VEICULOS_NOVOS = 'S' ";
                else sqlRefNCMCodTrib += " AND TT.UTILIZA_VEICULOS_USADOS = 'S' ";

                // In both branches the origin tax code must equal the vehicle's tax code. The
                // branch without the new reference also states this through the
                // GER_CODIGO_TRIBUTACAO join.
                if (!FuncoesGerais.UtilizaNovaRefCTCFOP())
                {
                    sqlRefNCMCodTrib +=
                        " AND CT.CODIGO_TRIBUTACAO = :TributaVeiculo\n                           AND CT.CODIGO_TRIBUTACAO = CF.COD_TRIBUTACAO_ORI";
                } else
                {
                    sqlRefNCMCodTrib +=
                        " AND CF.COD_TRIBUTACAO_ORI = :TributaVeiculo ";
                }

                // ORDER BY is appended after every filter so it stays at the end of the statement.
                sqlRefNCMCodTrib += " ORDER BY CO.DES_CODFISCAL_OPERACAO, CF.CODFISCAL_OPERACAO ";

                // The anonymous object's property names bind by name to :Empresa, :Revenda,
                // :PosicaoFiscal, :categoria, :uf, :operacaoFiscal and :TributaVeiculo.
                // TributaVeiculo is supplied in both branches because both use it.
                var refNCMCodTribData = DbContext.ObterLista<CodigoTributacaoRefCodigoFiscalResult>(sqlRefNCMCodTrib,
                    new { request.Empresa, request.Revenda, veiVeiculo.PosicaoFiscal, categoria, uf, operacaoFiscal, veiVeiculo.TributaVeiculo });

                foreach (var item in refNCMCodTribData)
                {
                    var transacaoIcms = new ConsultaTransacaoICMSDesoneradoResult();
                    transacaoIcms.Codigo = item.TipoTransacao;
                    transacaoIcms.Transacao = item.DesTipoTransacao;
                    transacaoIcms.Uf = item.Uf;
                    transacaoIcms.Situacao = item.Situacao;
                    transacaoIcms.Tipo = item.Tipo.ToString();
                    transacaoIcms.Subtipo = item.SubtipoTransacao.ToString();
                    transacaoIcms.Categoria = item.Categoria.ToInt();
                    transacaoIcms.Cfo = item.CodfiscalOperacao;
                    // With the new reference, Tributacao shows the origin tax code. Otherwise it
                    // shows the destination code, aliased as CodigoTributacao.
                    if (FuncoesGerais.UtilizaNovaRefCTCFOP())
                    {
                        transacaoIcms.Tributacao = item.CodigoTributacaoOri;
                    } else
                    {
                        transacaoIcms.Tributacao = item.CodigoTributacao;
                    }                    
                    transacaoIcms.Margem = item.PctMargemLucroCfop.ToString();
                    // Tags rows from the NCM reference, appended after any CFOP rows.
                    transacaoIcms.Referencia = "RefNCM";
                    listCodTriFiscal.Add(transacaoIcms);
                }
                }
            }
            return listCodTriFiscal;
        }

        /// <summary>
        /// Returns one entry per fixed permission number, in a fixed order, each saying whether the
        /// user has that function.
        /// </summary>
        public List<RetornoPermissaoUsuario> ValidaFuncaoUsuario(int usuario)
        {
            var retorno = new List<RetornoPermissaoUsuario>();
            var permissao= new RetornoPermissaoUsuario()
            {
                NumeroPermissao = 316,
                Valido = UsuariosModulo.getObterUsuarioPossuiFuncao(usuario, 316)
            };
            retorno.Add(permissao);
            permissao = new RetornoPermissaoUsuario()
            {
                NumeroPermissao = 54,
                Valido = UsuariosModulo.getObterUsuarioPossuiFuncao(usuario, 54)
            };
            retorno.Add(permissao);
            permissao = new RetornoPermissaoUsuario()
            {
                NumeroPermissao = 878,
                Valido = UsuariosModulo.getObterUsuarioPossuiFuncao(usuario, 878)
            };
            retorno.Add(permissao);
            permissao = new RetornoPermissaoUsuario()
            {
                NumeroPermissao = 423,
                Valido = UsuariosModulo.getObterUsuarioPossuiFuncao(usuario, 423)
            };
            retorno.Add(permissao);
            permissao = new RetornoPermissaoUsuario()
            {
                NumeroPermissao = 216,
                Valido = UsuariosModulo.getObterUsuarioPossuiFuncao(usuario, 216)
            };
            retorno.Add(permissao);
            permissao = new RetornoPermissaoUsuario()
            {
                NumeroPermissao = 989,
                Valido = UsuariosModulo.getObterUsuarioPossuiFuncao(usuario, 989)
            };
            retorno.Add(permissao);
            return retorno;
        }

        /// <summary>
        /// Does nothing when no customer is given. Otherwise it creates, fills and sends one log
        /// entry in that order, all keyed by the same menu, which defaults to 91600 when none is
        /// passed.
        /// </summary>
        public void EnviaLogLgpd(int empresa, int revenda, int usuario, int? cliente, string cnpj, string tipoDeInformacao, string instituicao, int? menu = null)
        {
            if (!cliente.HasValue)
            {
                return;
            }

            GerLogLgpdModulo gerLogLgpdModulo = new GerLogLgpdModulo();
            int menuAux = menu ?? 91600;

            gerLogLgpdModulo.CriaLogLgpd(menuAux);
            // The fallback to 0 is never taken, because the early return guarantees cliente has a
            // value.
            gerLogLgpdModulo.AdicionaLogLgpd(menuAux, empresa, revenda, usuario, cliente ?? 0, "PROPOSTA", tipoDeInformacao, instituicao, cnpj);
            gerLogLgpdModulo.EnviaLogLgpd(menuAux);
        }

        /// <summary>
        /// Reads the simulation ID stored on the negotiation and requires the dealer's financing
        /// and regional codes. It then loads the simulation through the bank module and maps its
        /// figures into the result. Each missing precondition stops with PreconditionFailed, and
        /// the message names the portal chosen below.
        /// </summary>
        public CarregarBancoVWResult CarregarBancoVW(CarregarBancoVWRequest model)
        {
            var resultado = new CarregarBancoVWResult();
            var empresaMarcaVw = new GerRevendaModulo().ObterMarca(model.Empresa, model.Revenda);
            // Only the "VALVIVIA" brand switches the name; every other brand uses the Teltara name
            // in messages.
            var nomeApi = empresaMarcaVw == "VALVIVIA" ? "Portal Digital Valvivia Financial Services" : "Portal Digital Banco Teltara";
            var idSimulacao = "";
            var codFinanceira = "";
            var codRegional = "";

            string sqlLicitaBancoVW = @"SELECT ID_BANCOVW 
                   FROM VEI_NEGOCIACAO
                  WHERE EMPRESA = :Empresa
                    and REVENDA = :Revenda
                    and PROPOSTA = :Proposta
                    and NEGOCIACAO = :Negociacao ";

            // The model's Empresa, Revenda, Proposta and Negociacao properties bind to the query
            // parameters by name.
            idSimulacao = DbContext.ExecuteScalar<string>(sqlLicitaBancoVW, model);

            bool licitaBancoVW = true;
            // A null or empty ID means no simulation was saved for this negotiation.
            if (string.IsNullOrEmpty(idSimulacao))
            {
                licitaBancoVW = false;
            }

            if (licitaBancoVW == false)
            {
                throw new BeltaroException("A simulação do " + nomeApi + ", não foi realizada.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            }

            sqlLicitaBancoVW = @"select COD_FINANCEIRA_BANCOVW, COD_REGIONAL_BANCOVW 
                    from VEI_PARAMETRO 
                   where EMPRESA = :Empresa
                     and REVENDA = :Revenda";

            var parametroBancoVW = DbContext.Obter<CarregaConsultaBancoVW>(sqlLicitaBancoVW, model);
            // When the parameter row is missing, both codes stay empty, and the check below
            // rejects the request.
            if (parametroBancoVW != null)
            {
                codFinanceira = parametroBancoVW.CodFinanceiraBancovw;
                codRegional = parametroBancoVW.CodRegionalBancovw;
            }

            // Both codes are required. Either one empty stops the load before the bank module is
            // called.
            if (string.IsNullOrEmpty(codFinanceira) || string.IsNullOrEmpty(codRegional))
            {
                throw new BeltaroException("Financeira do " + nomeApi + " não cadastrada, acesse os parametros de veiculo na aba Financiamento.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            }
            var request = new MelveLin.DTO.Models.Fabrica.VW.CarregarSimulacao();
            request.IdSimulacao = idSimulacao;
            var response = new MelveLin.Fabrica.VW.Modulo.BancoVWModulo().CarregarSimulacao(request, codFinanceira, true);
            resultado.Entrada = response.ValorEntrada;
            // Financed amount is the financing value minus the down payment. For example, 50000
            // with an entry of 10000 gives 40000.
            resultado.ValFinanciado = response.ValorFinanciamento - resultado.Entrada;
            resultado.ValParcelas = response.ValorParcela;
            resultado.QtdParcelas = response.Prazo;
            // Total is installment times term. For example, 1500 over 36 gives 54000.
            resultado.TotalFinanciamento = (response.ValorParcela * response.Prazo);
            // The rate is read as a percentage. A rate of 1.5 over 36 gives 1.015^36 ≈ 1.709,
            // divided by 36 ≈ 0.0475.
            resultado.FatorParcela = Math.Pow((response.TaxaFinanciamento + 100) / 100, response.Prazo) / response.Prazo;

            resultado.Financeira = codFinanceira.ToInt();
            return resultado;
        }

        /// <summary>
        /// Applies only while VigenciaLimiteTroco returns true. The optional transaction lets the
        /// limit read run inside the caller's transaction.
        /// </summary>
        private void ValidarLimiteTroco(int empresa, int revenda, decimal valorTroco = 0.00M, System.Data.IDbTransaction conexao = null)
        {
            if (VigenciaLimiteTroco())
            {
                string sqlLimiteTroco = "Select VAL_LIMITE_TROCO from GER_REVENDA where EMPRESA = :empresa and REVENDA = :revenda";
                var limiteTroco = DbContext.ExecuteScalar<decimal?>(sqlLimiteTroco, new { empresa, revenda }, conexao);
                // A missing or non-positive limit raises error e3709 before any comparison.
                if (limiteTroco == null || limiteTroco <= 0)
                {
                    throw new BeltaroException("[Erro e3709] O campo 'Limite de Troco' não está cadastrado nesta empresa. Acesse o Menu [Configurações - Cadastros - Empresas e Revendas - Aba NFe/Parâmetros.");
                }

                // Change arrives as a negative value and is compared by its negation. With a limit
                // of 100, -150 fails and -80 passes, while zero or positive values never exceed
                // the limit.
                if (((valorTroco * -1) > limiteTroco))
                {
                    throw new BeltaroException($"[Erro e3710] Valor do Troco [{valorTroco}] maior do que o Limite de Troco [{limiteTroco}] cadastrado em Menu [Configurações - Cadastros - Empresas e Revendas - Aba NFe/Parâmetros. 'Nota Técnica 2023.004 - Regra de validação YA09-20, que limita o 'Valor de Troco ocasionando rejeição da NF-e pela SEFAZ'");
                }
            }
        }

    }

}
