using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Leaving the counter service (next scheduling), the warehouse items tab, the profitability type and the
    /// transactions offered for a new service.
    /// </summary>
    public partial class AtendimentoBalcaoModulo
    {
        /// <summary>
        /// Writes, for each item of the warehouse tab, the warehouse client the item is taken from (PegarDesteArmazem
        /// 'S'); the others are taken from the dealer's own stock.
        /// </summary>
        public void AlteraArmazem(PecasPorArmazemModel dados)
        {
            const string sql = @"UPDATE PEC_PECA_BALCAO
                                    SET CLIENTE_ARMAZEM = :clienteArmazem
                                  WHERE EMPRESA = :empresa
                                    AND REVENDA = :revenda
                                    AND ATENDE_BALCAO = :contato
                                    AND ITEM_ESTOQUE = :itemEstoque
                                    AND ORDEM = :ordem";

            foreach (PecArmazemModel item in dados.ItensArmazem ?? new List<PecArmazemModel>())
            {
                DbContext.Execute(sql, new
                {
                    clienteArmazem = item.PegarDesteArmazem == "S" ? item.ClienteArmazem : (int?)null,
                    empresa = dados.Empresa,
                    revenda = dados.Revenda,
                    contato = dados.Contato,
                    itemEstoque = item.ItemEstoqueTela,
                    ordem = item.Ordem
                });
            }
        }

        /// <summary>
        /// On leaving the service the next scheduling is asked for when the service is still open (not cancelled, not at
        /// the cashier or dispatch); the date offered is the one it has (OFI_ATENDIMENTO.DTA_AGENDAMENTO).
        /// </summary>
        public ValidacaoBotaoSairModel ValidaBotaoSair(DadosIdentificacaoAtendimentoModel dados)
        {
            bool aberto = selPecaPai.VerificaSeAtendimentoFoiCancelado(dados.Empresa, dados.Revenda, dados.Contato, false) == 0
                          && !selPecaPai.VerificaSeJaFoiEnviadoParaFatFrenteCaixa(dados.Empresa, dados.Revenda, dados.Contato, true)
                          && !selPecaPai.VerificaSeJaFoiEnviadoParaExpedicao(dados.Empresa, dados.Revenda, dados.Contato, true);

            const string sql = @"SELECT DTA_AGENDAMENTO
                                   FROM OFI_ATENDIMENTO
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND CONTATO = :Contato";

            return new ValidacaoBotaoSairModel
            {
                MostrarModalAgendamento = aberto,
                DataAgendamento = aberto ? DbContext.ObterScalar<System.DateTime?>(sql, new { dados.Empresa, dados.Revenda, dados.Contato }) : null
            };
        }

        /// <summary>
        /// Writes the next scheduling date of the service; with FecharContato the contact is closed
        /// (situation F) as pending (P).
        /// </summary>
        public string BotaoSair(GravarProximoAgendamentoModel dados)
        {
            const string sql = @"UPDATE OFI_ATENDIMENTO
                                    SET DTA_AGENDAMENTO = :DataAgendamento
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND CONTATO = :Contato";

            DbContext.Execute(sql, new { dados.DataAgendamento, dados.Empresa, dados.Revenda, dados.Contato });

            if (dados.FecharContato)
            {
                AtualizaSituacaoContato(dados.Empresa, dados.Revenda, dados.Contato, 'F', 'P', null);
            }

            return $"Próximo agendamento do atendimento [{dados.Contato}] gravado para {dados.DataAgendamento:dd/MM/yyyy}.";
        }

        /// <summary>
        /// Whether the dealer works out profitability with the given type (PEC_PARAMETRO.TIPO_RENTABILIDADE).
        /// </summary>
        public bool VerificaTipoRentabilidade(int empresa, int revenda, string tipoRent)
        {
            RetornoParametro parametros = new PecParametroModulo().RetornaParametrosRentabilidade(empresa, revenda);
            return parametros != null && !string.IsNullOrEmpty(tipoRent) && parametros.TipoRentabilidade == tipoRent[0];
        }

        /// <summary>
        /// Whether the default transaction of a new service (TipoTransacao) has tax codes (FAT_REF_CODIGO_FISCAL) for the
        /// client's state and category.
        /// </summary>
        public async Task<TipoTransacaoAtendimentoModel> ValidaTransacaoDefaultNovoAtendimentoAsync(DadosCriaAtendimentoModel item)
        {
            List<TipoTransacaoAtendimentoModel> transacoes = await ListaTransacoesUfCategoriaClienteAsync(item);

            return new TipoTransacaoAtendimentoModel
            {
                Empresa = item.Empresa,
                Revenda = item.Revenda,
                TipoTransacao = item.TipoTransacao,
                Uf = transacoes.FirstOrDefault()?.Uf,
                Categoria = transacoes.FirstOrDefault()?.Categoria,
                ExisteTransacao = transacoes.Any(x => x.TipoTransacao == item.TipoTransacao)
            };
        }

        /// <summary>
        /// The transactions with tax codes (FAT_REF_CODIGO_FISCAL) for the client's delivery state and category.
        /// </summary>
        public async Task<List<TipoTransacaoAtendimentoModel>> ListaTransacoesUfCategoriaClienteAsync(DadosCriaAtendimentoModel item)
        {
            const string sql = @"SELECT DISTINCT CF.EMPRESA Empresa,
                                        CF.REVENDA Revenda,
                                        CF.TIPO_TRANSACAO TipoTransacao,
                                        CF.UF Uf,
                                        CF.CATEGORIA Categoria
                                   FROM FAT_REF_CODIGO_FISCAL CF
                                  INNER JOIN FAT_CLIENTE FCL ON (FCL.UF_ENTREGA = CF.UF AND FCL.CATEGORIA = CF.CATEGORIA)
                                  WHERE CF.EMPRESA = :Empresa
                                    AND CF.REVENDA = :Revenda
                                    AND FCL.CLIENTE = :Cliente
                                  ORDER BY CF.TIPO_TRANSACAO";

            List<TipoTransacaoAtendimentoModel> transacoes = await DbContext.QueryAsync<TipoTransacaoAtendimentoModel>(sql, new { item.Empresa, item.Revenda, item.Cliente });
            transacoes.ForEach(x => x.ExisteTransacao = true);
            return transacoes;
        }
    }
}
