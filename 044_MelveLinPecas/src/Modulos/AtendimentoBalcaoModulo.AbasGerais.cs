using MelveLin.DTO.Models.Atendimentos;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// The cancel button, the added salespeople, warehouse, credit and "in service" tabs of the counter service.
    /// </summary>
    public partial class AtendimentoBalcaoModulo
    {
        /// <summary>
        /// The cancel button is enabled while the service is not cancelled, not at the cashier and belongs to the user.
        /// </summary>
        public StatusBotaoModel VerificaStatusBotaoCancelar(int empresa, int revenda, int usuario, long contato)
        {
            string mensagem = null;
            if (selPecaPai.VerificaSeAtendimentoFoiCancelado(empresa, revenda, contato, false) != 0)
            {
                mensagem = "Atendimento cancelado.";
            }
            else if (selPecaPai.VerificaSeJaFoiEnviadoParaFatFrenteCaixa(empresa, revenda, contato, true))
            {
                mensagem = "Atendimento já enviado para o caixa.";
            }
            else
            {
                int? usuarioAtendimento = DbContext.ObterScalar<int?>("SELECT USUARIO FROM OFI_ATENDIMENTO WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CONTATO = :contato",
                    new { empresa, revenda, contato });
                if (usuarioAtendimento.HasValue && usuarioAtendimento.Value != usuario)
                {
                    mensagem = $"Atendimento [{contato}] pertence ao usuário [{usuarioAtendimento.Value}].";
                }
            }

            return new StatusBotaoModel
            {
                BotaoVisivel = true,
                BotaoHabilitado = mensagem == null,
                Mensagem = mensagem
            };
        }

        /// <summary>
        /// Refuses (412) cancelling a service of another user, cancelled already, at the cashier or an e-commerce order
        /// not paid; returns the question to confirm the cancellation.
        /// </summary>
        public string TestaCondicoesParaCancelar(DadosIdentificacaoAtendimentoModel atendimento, DateTime? dataProcessamento)
        {
            return TestaCondicoesParaCancelarAtendimento(atendimento, dataProcessamento).MensagemConfirmacao;
        }

        /// <summary>
        /// The checks before cancelling the service (see TestaCondicoesParaCancelar), with whether the lost sale is
        /// registered automatically (PEC_PARAMETRO) and whether it is an e-commerce order.
        /// </summary>
        public PermissaoExcluirAtendimentoModel TestaCondicoesParaCancelarAtendimento(DadosIdentificacaoAtendimentoModel atendimento, DateTime? dataProcessamento)
        {
            VerificaAtendimentoDeOutroUsuario(atendimento.Empresa, atendimento.Revenda, atendimento.Contato, atendimento.Usuario);
            selPecaPai.VerificaSeAtendimentoFoiCancelado(atendimento.Empresa, atendimento.Revenda, atendimento.Contato, true);
            selPecaPai.VerificaAtendimentoJaEnviadoAoCaixa(atendimento.Empresa, atendimento.Revenda, atendimento.Contato, false);
            bool ecommerce = selPecaPai.VerificaPedidoCommerce(atendimento.Empresa, atendimento.Revenda, atendimento.Contato);

            var parametros = PecParametroModulo.GetParametroVendaPerdida(atendimento.Empresa, atendimento.Revenda);

            return new PermissaoExcluirAtendimentoModel
            {
                EhECommerce = ecommerce,
                RegistrarVendaPerdidaAuto = parametros?.RegistroAutoVendaPerdida == "S",
                MensagemConfirmacao = $"Confirma o cancelamento do atendimento [{atendimento.Contato}]?"
            };
        }

        /// <summary>
        /// The salespeople added to the service (OFI_VENDEDOR_AGREGADO).
        /// </summary>
        public List<VendedorAgregadoRequest> GetVendedorAgregado(int empresa, int revenda, int contato, int codigoUsuario)
        {
            return new OfiVendedorAgregadoModulo(DbContext).ObterVendedoresAgregados(empresa, revenda, contato)
                .Select(x => new VendedorAgregadoRequest { Empresa = empresa, Revenda = revenda, Contato = contato, Vendedor = x.Codigo, Nome = x.Nome })
                .ToList();
        }

        /// <summary>
        /// The dealer's active salespeople (FAT_VENDEDOR) to add to the service, those already added selected.
        /// </summary>
        public SelRegistro ObterVendedores(AtendimentoBalcaoModulo atendimento)
        {
            string selecionados = string.Join(",", new OfiVendedorAgregadoModulo(DbContext)
                .ObterVendedoresAgregados(atendimento.Empresa, atendimento.Revenda, (int)atendimento.Contato)
                .Select(x => x.Codigo));

            var sel = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Vendedor",
                fCampoDescricao = "Nome",
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fCommandText = $@"SELECT VENDEDOR, NOME FROM FAT_VENDEDOR WHERE EMPRESA = {atendimento.Empresa}
                                     AND REVENDA = {atendimento.Revenda} AND ATIVO = 'S' ORDER BY NOME",
                Colunas = new[] { "Vendedor", "Nome" },
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = selecionados
            };
            return sel;
        }

        /// <summary>
        /// Replaces the salespeople added to the service with the ones chosen (codes separated by commas).
        /// </summary>
        public void GravaSelecionadosVendedor(SelRegistroModel vendedor)
        {
            new OfiVendedorAgregadoModulo(DbContext).InsereDeletaSelRegistroVendedoresAgregados(new AtualizaVendedoresAgregados
            {
                Empresa = vendedor.Empresa,
                Revenda = vendedor.Revenda,
                Contato = (int)vendedor.Contato,
                VendedoresSelecionados = vendedor.Selecionados
            });
        }

        /// <summary>
        /// For each item of the service, the warehouses (PEC_ITEM_ARMAZEM of the current month) holding it, marking the
        /// one the item is taken from (PEC_PECA_BALCAO.CLIENTE_ARMAZEM).
        /// </summary>
        public List<PecArmazemModel> GetListaPecasArmazem(int empresa, int revenda, int contato)
        {
            const string sql = @"SELECT CASE WHEN PP.CLIENTE_ARMAZEM = PIA.CLIENTE_ARMAZEM THEN 'S' ELSE 'N' END PegarDesteArmazem,
                                        PIA.QUANTIDADE QuantArmazem,
                                        PIA.CLIENTE_ARMAZEM ClienteArmazem,
                                        FC.NOME Nome,
                                        PP.ITEM_ESTOQUE ItemEstoqueTela,
                                        PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                                        PIE.UNIDADE_MEDIDA UnidadeMedida,
                                        PP.ORDEM Ordem,
                                        PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                        CASE WHEN PP.CLIENTE_ARMAZEM IS NULL THEN 0 ELSE 1 END ArmazemEmUso
                                   FROM PEC_PECA_BALCAO PP
                                  INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = PP.EMPRESA AND PIE.ITEM_ESTOQUE = PP.ITEM_ESTOQUE)
                                  INNER JOIN PEC_ITEM_ARMAZEM PIA ON (PIA.EMPRESA = PP.EMPRESA AND PIA.REVENDA = PP.REVENDA AND PIA.ITEM_ESTOQUE = PP.ITEM_ESTOQUE)
                                   LEFT JOIN FAT_CLIENTE FC ON (FC.CLIENTE = PIA.CLIENTE_ARMAZEM)
                                  WHERE PP.EMPRESA = :empresa
                                    AND PP.REVENDA = :revenda
                                    AND PP.ATENDE_BALCAO = :contato
                                    AND PIA.ANO = :ano
                                    AND PIA.MES = :mes
                                  ORDER BY PP.ORDEM, FC.NOME";

            return DbContext.ObterLista<PecArmazemModel>(sql, new { empresa, revenda, contato, ano = DateTime.Now.Year, mes = DateTime.Now.Month });
        }

        /// <summary>
        /// The credit data of the client (FAT_CLIENTE and its group FAT_GRUPO_CLIENTE).
        /// </summary>
        public AbaCreditoModel GetAbaCredito(int empresa, int revenda, int contato, int codigoCliente, int codigoUsuario)
        {
            const string sql = @"SELECT FCL.SITUACAO_CREDITO Cadastro,
                                        FCL.BLOQUEIO_CREDITO BloqueioCredito,
                                        FCL.CONCEITO Conceito,
                                        FCL.LIMITE_CREDITO LimiteCredito,
                                        FCL.PCT_DESCONTO PercentualDeDesconto,
                                        FCL.AVALISTA Avalista,
                                        COALESCE(FCL.COBRA_TAXA, 'N') CobraTaxa,
                                        FCL.DATA_LIMITE_CREDITO DataLimiteCredito,
                                        FGC.LIMITE_CREDITO LimiteGrupo,
                                        FGC.DATA_LIMITE_CREDITO_GRUPO DataLimiteCreditoGrupo
                                   FROM FAT_CLIENTE FCL
                                   LEFT OUTER JOIN FAT_GRUPO_CLIENTE FGC ON (FGC.GRUPO_CLIENTE = FCL.GRUPO_CLIENTE)
                                  WHERE FCL.CLIENTE = :codigoCliente";

            return DbContext.Obter<AbaCreditoModel>(sql, new { codigoCliente });
        }

        /// <summary>
        /// Changes of the client's credit limit (FAT_CLIENTE.LIMITE_CREDITO) recorded in the change log
        /// (GER_LOG_CADASTROS, keyed by the client code), newest first, with the name of the user who made them.
        /// The requesting user is not a filter: every change of the client is listed.
        /// </summary>
        public List<AlteracaoCreditoResponse> GetAlteracoesCredito(int codigoCliente, int codigoUsuario)
        {
            const string sql = @"SELECT GLC.DTA_ALTERACAO DtaAlteracao,
                                        GU.NOME Nome,
                                        GLCI.VALOR_ANTERIOR ValorAnterior,
                                        GLCI.VALOR_ATUAL ValorAtual
                                   FROM GER_LOG_CADASTROS GLC
                                  INNER JOIN GER_LOG_CADASTROS_ITENS GLCI ON (GLCI.LOG_CADASTROS = GLC.LOG_CADASTROS)
                                   LEFT JOIN GER_USUARIO GU ON (GU.USUARIO = GLC.USUARIO)
                                  WHERE GLC.TABELA = 'FAT_CLIENTE'
                                    AND GLCI.CAMPO = 'LIMITE_CREDITO'
                                    AND GLCI.CONTEUDO_CHAVE = :chave
                                  ORDER BY GLC.DTA_ALTERACAO DESC";

            return DbContext.ObterLista<AlteracaoCreditoResponse>(sql, new { chave = codigoCliente.ToString() });
        }

        /// <summary>
        /// Who is working on the service (OFI_ATENDIMENTO.ATENDIMENTO 'S' and USUARIO_ATENDIMENTO). A service free or
        /// held by the user himself is taken for him when liberaAtendimento; one held by another user is reported in
        /// MensagemBloqueio.
        /// </summary>
        public AbaAtendimentoModel GetEmAtendimento(int empresa, int revenda, int contato, int usuario, bool liberaAtendimento)
        {
            const string sql = @"SELECT OA.EMPRESA Empresa,
                                        OA.REVENDA Revenda,
                                        OA.CONTATO Contato,
                                        OA.ATENDIMENTO Atendimento,
                                        OA.USUARIO_ATENDIMENTO UsuarioAtendimento,
                                        GU.NOME Nome
                                   FROM OFI_ATENDIMENTO OA
                                   LEFT JOIN GER_USUARIO GU ON (GU.USUARIO = OA.USUARIO_ATENDIMENTO)
                                  WHERE OA.EMPRESA = :empresa
                                    AND OA.REVENDA = :revenda
                                    AND OA.CONTATO = :contato";

            AbaAtendimentoModel model = DbContext.Obter<AbaAtendimentoModel>(sql, new { empresa, revenda, contato })
                                        ?? new AbaAtendimentoModel { Empresa = empresa, Revenda = revenda, Contato = contato };
            model.UsuarioSolicitante = usuario;

            bool emUsoPorOutro = model.Atendimento == 'S' && model.UsuarioAtendimento.HasValue && model.UsuarioAtendimento.Value != usuario;
            if (emUsoPorOutro)
            {
                model.MensagemBloqueio = $"Atendimento [{contato}] em uso pelo usuário [{model.UsuarioAtendimento.Value} - {model.Nome}].";
            }
            else if (liberaAtendimento)
            {
                AtribuiUsuarioEmAtendimento(empresa, revenda, usuario, contato, 1, false);
                model.Atendimento = 'S';
                model.UsuarioAtendimento = usuario;
            }

            return model;
        }

        /// <summary>
        /// Marks the service as being worked on by the user (situacao 1) or frees it (any other value). With
        /// verificaOutroUsuario a service held by another user is refused (412).
        /// </summary>
        public string AtribuiUsuarioEmAtendimento(int empresa, int revenda, int? usuario, long contato, int situacao, bool verificaOutroUsuario)
        {
            if (verificaOutroUsuario && situacao == 1)
            {
                int? usuarioAtendimento = DbContext.ObterScalar<int?>(@"SELECT USUARIO_ATENDIMENTO FROM OFI_ATENDIMENTO
                                                                         WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CONTATO = :contato AND ATENDIMENTO = 'S'",
                    new { empresa, revenda, contato });
                if (usuarioAtendimento.HasValue && usuarioAtendimento != usuario)
                {
                    throw new BeltaroException($"Atendimento [{contato}] em uso pelo usuário [{usuarioAtendimento.Value}].", "", null, CodigoStatusWarning);
                }
            }

            const string sql = @"UPDATE OFI_ATENDIMENTO
                                    SET ATENDIMENTO = :atendimento,
                                        USUARIO_ATENDIMENTO = :usuarioAtendimento
                                  WHERE EMPRESA = :empresa
                                    AND REVENDA = :revenda
                                    AND CONTATO = :contato";

            DbContext.Execute(sql, new
            {
                empresa,
                revenda,
                contato,
                atendimento = situacao == 1 ? "S" : "N",
                usuarioAtendimento = situacao == 1 ? usuario : null
            });

            return situacao == 1 ? $"Atendimento [{contato}] assumido pelo usuário [{usuario}]." : $"Atendimento [{contato}] liberado.";
        }
    }
}
