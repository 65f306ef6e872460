using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Seleções da tela do Payhub: as condições de pagamento enviadas ao Payhub
    /// (FAT_CONDICAO_PAGAMENTO.ENVIA_PAYHUB), os bancos e as origens financeiras da revenda, e os
    /// valores padrão de banco e origens do Payhub configurados na revenda (GER_REVENDA), o cliente
    /// do contato e os parcelamentos das condições.
    /// </summary>
    public partial class PecInterfacePayhub
    {
        private const string SqlCondicoesPayhub = @"SELECT CONDICAO, DES_CONDICAO
                                                      FROM FAT_CONDICAO_PAGAMENTO
                                                     WHERE EMPRESA = :Empresa
                                                       AND COALESCE(ENVIA_PAYHUB, 'N') = 'S'";

        private const string SqlPadroesPayhub = @"SELECT GR.BANCO_ADIANTAMENTO_PAYHUB Banco,
                                                         FB.DES_BANCO DesBanco,
                                                         GR.ORIGEM_CARTAO_PAYHUB OrigemCartao,
                                                         OC.DES_ORIGEM DesOrigemCartao,
                                                         GR.ORIGEM_ADIANTAMENTO_PAYHUB OrigemAdiantamento,
                                                         OA.DES_ORIGEM DesOrigemAdiantamento
                                                    FROM GER_REVENDA GR
                                                    LEFT JOIN FIN_BANCO FB ON (FB.EMPRESA = GR.EMPRESA AND FB.REVENDA = GR.REVENDA AND FB.BANCO = GR.BANCO_ADIANTAMENTO_PAYHUB)
                                                    LEFT JOIN FIN_ORIGEM OC ON (OC.EMPRESA = GR.EMPRESA AND OC.REVENDA = GR.REVENDA AND OC.ORIGEM = GR.ORIGEM_CARTAO_PAYHUB)
                                                    LEFT JOIN FIN_ORIGEM OA ON (OA.EMPRESA = GR.EMPRESA AND OA.REVENDA = GR.REVENDA AND OA.ORIGEM = GR.ORIGEM_ADIANTAMENTO_PAYHUB)
                                                   WHERE GR.EMPRESA = :Empresa
                                                     AND GR.REVENDA = :Revenda";

        private class PadroesPayhub
        {
            public int? Banco { get; set; }
            public string DesBanco { get; set; }
            public int? OrigemCartao { get; set; }
            public string DesOrigemCartao { get; set; }
            public int? OrigemAdiantamento { get; set; }
            public string DesOrigemAdiantamento { get; set; }
        }

        private PadroesPayhub ObtemPadroesPayhub(int empresa, int revenda)
        {
            return DbContext.Obter<PadroesPayhub>(SqlPadroesPayhub, new { Empresa = empresa, Revenda = revenda }) ?? new PadroesPayhub();
        }

        private static SelRegistro SelecaoSimples(string sql, object parametros, string selecionado = null)
        {
            var selRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCampoChave = "Cód.",
                fCampoDescricao = "Descrição",
                Colunas = new string[] { "Cód.", "Descrição" },
                fCommandText = sql,
                Parameters = parametros,
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = selecionado
            };
            selRegistro.execute();
            return selRegistro;
        }

        /// <summary>
        /// Condições de pagamento da empresa que são enviadas ao Payhub.
        /// </summary>
        public SelRegistro SelecionaMeiosPagamento(string selecionado, int empresa, long contato, int revenda, string tipo)
        {
            return SelecaoSimples(SqlCondicoesPayhub + " ORDER BY CONDICAO", new { Empresa = empresa }, selecionado);
        }

        /// <summary>
        /// Condições de pagamento enviadas ao Payhub, paginadas.
        /// </summary>
        public SQLPaginacaoResultado<FormaPagamentoCartaoModel> ObterFormaPagamentoCartaoPaginado(SQLPaginacaoRequest<FormaPagamentoCartaoModel, FormaPagamentoCartaoRequest> pFiltro)
        {
            const string sql = @"SELECT CONDICAO Condicao,
                                        DES_CONDICAO DesCondicao
                                   FROM FAT_CONDICAO_PAGAMENTO
                                  WHERE EMPRESA = :Empresa
                                    AND COALESCE(ENVIA_PAYHUB, 'N') = 'S'";

            return new SQLPaginacao().SQLPaginationExecute<FormaPagamentoCartaoModel, FormaPagamentoCartaoRequest, FormaPagamentoCartaoModel>(pFiltro, sql, true, "CONDICAO", false);
        }

        /// <summary>
        /// Banco e origens (cartão e adiantamento) padrão do Payhub na revenda, como chave e
        /// descrição das seleções; vazios quando a revenda não os tem.
        /// </summary>
        public ValoresDefaultSelRegistrosModel CalculaValoresDefault(int empresa, int revenda, int condicao)
        {
            var padroes = ObtemPadroesPayhub(empresa, revenda);

            return new ValoresDefaultSelRegistrosModel
            {
                ValorDefaultBanco = new ValorDefaultModel { fCampoChave = padroes.Banco?.ToString(), fCampoDescricao = padroes.DesBanco },
                ValorDefaultOrigemCartao = new ValorDefaultModel { fCampoChave = padroes.OrigemCartao?.ToString(), fCampoDescricao = padroes.DesOrigemCartao },
                ValorDefaultOrigemAdiantamento = new ValorDefaultModel { fCampoChave = padroes.OrigemAdiantamento?.ToString(), fCampoDescricao = padroes.DesOrigemAdiantamento }
            };
        }

        /// <summary>
        /// Bancos da revenda.
        /// </summary>
        public SelRegistro SelecionaBanco(int empresa, int revenda, int condicao)
        {
            return SelecaoSimples(@"SELECT BANCO, DES_BANCO FROM FIN_BANCO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda ORDER BY BANCO",
                                  new { Empresa = empresa, Revenda = revenda });
        }

        /// <summary>
        /// Origens financeiras da revenda (para o cartão e para o adiantamento).
        /// </summary>
        public SelRegistro SelecionaOrigem(int empresa, int revenda, int condicao)
        {
            return SelecaoSimples(@"SELECT ORIGEM, DES_ORIGEM FROM FIN_ORIGEM WHERE EMPRESA = :Empresa AND REVENDA = :Revenda ORDER BY ORIGEM",
                                  new { Empresa = empresa, Revenda = revenda });
        }

        /// <summary>
        /// Origens financeiras da revenda, paginadas.
        /// </summary>
        public static SQLPaginacaoResultado<OrigemCartaoModel> ObterOrigemCartaoPaginado(SQLPaginacaoRequest<OrigemCartaoModel, OrigemCartaoRequest> pFiltro)
        {
            const string sql = @"SELECT ORIGEM Origem,
                                        DES_ORIGEM DesOrigem
                                   FROM FIN_ORIGEM
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda";

            return new SQLPaginacao().SQLPaginationExecute<OrigemCartaoModel, OrigemCartaoRequest, OrigemCartaoModel>(pFiltro, sql, true, "ORIGEM", false);
        }

        /// <summary>
        /// Banco padrão do Payhub na revenda (BANCO_ADIANTAMENTO_PAYHUB) com a descrição.
        /// </summary>
        public BancoCondicaoModel ObterCondicaoBancoPadrao(int empresa, int revenda, int condicao)
        {
            var padroes = ObtemPadroesPayhub(empresa, revenda);
            return new BancoCondicaoModel { Banco = padroes.Banco, DesBanco = padroes.DesBanco };
        }

        /// <summary>
        /// Origem padrão do cartão no Payhub na revenda (ORIGEM_CARTAO_PAYHUB) com a descrição.
        /// </summary>
        public OrigemCartaoModel ObterOrigemPadraoCartao(int empresa, int revenda, int condicao)
        {
            var padroes = ObtemPadroesPayhub(empresa, revenda);
            return new OrigemCartaoModel { Origem = padroes.OrigemCartao, DesOrigem = padroes.DesOrigemCartao };
        }

        /// <summary>
        /// Cliente do contato do atendimento (código, nome e e-mail) para o envio do link ou do
        /// retorno do pagamento. Null quando o contato não tem cliente.
        /// </summary>
        public PecDadosClientePayhubModel ObtemDadosClientePayhub(DadosIdentificacaoAtendimentoModel dadosOrigem, int tipoEmail)
        {
            const string sql = @"SELECT FC.CLIENTE CodigoCliente,
                                        FC.NOME Nome,
                                        FC.E_MAIL_CASA Email
                                   FROM CAC_CONTATO CC
                                  INNER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = CC.CLIENTE)
                                  WHERE CC.EMPRESA = :Empresa
                                    AND CC.REVENDA = :Revenda
                                    AND CC.CONTATO = :Contato";

            return DbContext.Obter<PecDadosClientePayhubModel>(sql, new { dadosOrigem.Empresa, dadosOrigem.Revenda, dadosOrigem.Contato });
        }

        /// <summary>
        /// Parcelamentos das condições informadas (códigos separados por vírgula) que são enviadas
        /// ao Payhub: de QTDE_PARCELAS_CARTAO_MIN (ao menos 1) a QTDE_PARCELAS_CARTAO_MAX parcelas,
        /// cada uma com o valor total dividido pelo número de parcelas, em centavos.
        /// </summary>
        public List<ListaCondicoesPagamentoPayhubModel> ListaCondicoesPagamento(FiltroCondicoesPagamentoPayhubModel filtro)
        {
            var lista = new List<ListaCondicoesPagamentoPayhubModel>();
            var condicoes = (filtro.CondicaoPagamento ?? string.Empty)
                .Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(c => int.TryParse(c.Trim(), out int condicao) ? condicao : (int?)null)
                .Where(c => c.HasValue)
                .Select(c => c.Value)
                .Distinct();

            const string sql = @"SELECT CONDICAO Condicao,
                                        COALESCE(QTDE_PARCELAS_CARTAO_MIN, 1) ParcelaMinima,
                                        COALESCE(QTDE_PARCELAS_CARTAO_MAX, 1) ParcelaMaxima
                                   FROM FAT_CONDICAO_PAGAMENTO
                                  WHERE EMPRESA = :Empresa
                                    AND CONDICAO = :Condicao
                                    AND COALESCE(ENVIA_PAYHUB, 'N') = 'S'";

            foreach (int condicao in condicoes)
            {
                var parcelamento = DbContext.Obter<ParcelamentoCondicao>(sql, new { filtro.Empresa, Condicao = condicao });
                if (parcelamento == null)
                {
                    continue;
                }

                for (int parcela = Math.Max(1, parcelamento.ParcelaMinima); parcela <= Math.Max(1, parcelamento.ParcelaMaxima); parcela++)
                {
                    lista.Add(new ListaCondicoesPagamentoPayhubModel
                    {
                        Condicao = condicao,
                        Parcela = parcela,
                        ValorParcela = Math.Round((decimal)filtro.ValorTotal / parcela, 2)
                    });
                }
            }

            return lista;
        }

        /// <summary>
        /// Botões do Payhub no atendimento: o envio do link quando a revenda usa o Payhub e o
        /// atendimento não tem envio finalizado (FAT_PAYHUB_CAPA), a consulta do status quando já
        /// houve envio; com um envio em aberto, a mensagem pede confirmação para gerar outro link.
        /// </summary>
        public PecVisibilidadeBotoesPayhubModel PayhubVisivel(DadosIdentificacaoAtendimentoModel dadosOrigem)
        {
            var visibilidade = new PecVisibilidadeBotoesPayhubModel();
            if (!new FuncoesGerais().UtilizaPayHub(dadosOrigem.Empresa, dadosOrigem.Revenda))
            {
                return visibilidade;
            }

            const string sql = @"SELECT ID_ENVIO IdEnvio,
                                        SITUACAO Situacao,
                                        REQUEST_ID TipoRequisicao
                                   FROM FAT_PAYHUB_CAPA
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND CONTATO = :Contato";

            var envio = DbContext.Obter<PecStatusEnvioPayhubModel>(sql, new { dadosOrigem.Empresa, dadosOrigem.Revenda, dadosOrigem.Contato });

            visibilidade.HabilitaEnvioDoLink = envio == null || envio.Situacao != 'F';
            visibilidade.HabilitaConsultaDoStatus = envio != null;
            if (envio != null && envio.Situacao != 'F')
            {
                visibilidade.MensagemConfirmacao = "Já foi gerado link de pagamento para este atendimento. Deseja gerar um novo link?";
            }

            return visibilidade;
        }

        private class ParcelamentoCondicao
        {
            public int Condicao { get; set; }
            public int ParcelaMinima { get; set; }
            public int ParcelaMaxima { get; set; }
        }
    }
}
