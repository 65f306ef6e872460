using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Atendimentos;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// The general tab of the counter service: sale kind, commitment of items, transaction lists, salesperson,
    /// department and client.
    /// </summary>
    public partial class AtendimentoBalcaoModulo
    {
        /// <summary>
        /// Sets the sale kind (PEC_PECA_BALCAO.TIPO_VENDA: A wholesale, V retail) of every item of the service.
        /// </summary>
        public MultiplasMensagensDeRetornoModel AlteraTipoVenda(int empresa, int revenda, long contato, char tipoVenda)
        {
            selPecaPai.VerificaAtendimentoJaEnviadoAoCaixa(empresa, revenda, contato, false);

            const string sql = @"UPDATE PEC_PECA_BALCAO
                                    SET TIPO_VENDA = :tipoVenda
                                  WHERE EMPRESA = :empresa
                                    AND REVENDA = :revenda
                                    AND ATENDE_BALCAO = :contato";

            DbContext.Execute(sql, new { empresa, revenda, contato, tipoVenda = tipoVenda.ToString() });

            return new MultiplasMensagensDeRetornoModel
            {
                MensagensDeSucesso = string.Format("{0} alterado com sucesso!", "Tipo de venda")
            };
        }

        /// <summary>
        /// For each item of the service, the quantity, the quantity committed and what is left to commit.
        /// </summary>
        public List<ComprometimentoItensRequest> GetComprometimentoItens(int empresa, int revenda, long contato)
        {
            return GetPecasSelecionadas(empresa, revenda, contato)
                .Select(x => new ComprometimentoItensRequest
                {
                    ItemEstoquePub = x.ItemEstoquePub,
                    Quantidade = x.Quantidade,
                    QtdeComprometida = x.QtdeComprometida,
                    AComprometer = x.Quantidade - (x.QtdeComprometida ?? 0)
                })
                .ToList();
        }

        /// <summary>
        /// The valuations a transaction may have (FAT_TIPO_TRANSACAO.VALORIZACAO) with their labels.
        /// </summary>
        public List<ValorizacaoTransacao> GetValorizacao()
        {
            return new[] { 'P', 'G', 'M', 'R', 'U', 'F' }
                .Select(x => new ValorizacaoTransacao { Value = x, Label = new TipoTransacaoModel { Valorizacao = x }.DescricaoValorizacao })
                .ToList();
        }

        /// <summary>
        /// The transaction types (FAT_TIPO_TRANSACAO) with subtype and valuation.
        /// </summary>
        public List<TipoTransacaoModel> RetornaListaParaSelectTransacao()
        {
            const string sql = @"SELECT TIPO_TRANSACAO TipoTransacao,
                                        SUBTIPO_TRANSACAO SubtipoTransacao,
                                        DES_TIPO_TRANSACAO DescricaoTipoTransacao,
                                        VALORIZACAO Valorizacao
                                   FROM FAT_TIPO_TRANSACAO
                                  ORDER BY TIPO_TRANSACAO";

            return DbContext.ObterLista<TipoTransacaoModel>(sql, null);
        }

        /// <summary>
        /// All transaction types, to choose the one of an entry invoice imported into the service.
        /// </summary>
        public SelRegistro ListaTransacaoModalImportaNotaFiscal()
        {
            return SelRegistroTransacoes("");
        }

        /// <summary>
        /// The outgoing transaction types (FAT_TIPO_TRANSACAO.TIPO 'S'), those a counter sale of parts uses.
        /// </summary>
        public SelRegistro ListaTransacaoPecasModal()
        {
            return SelRegistroTransacoes(" WHERE TIPO = 'S'");
        }

        private static SelRegistro SelRegistroTransacoes(string filtro)
        {
            return new SelRegistro
            {
                fChaveTipoString = true,
                fCampoChave = "Transação",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fCommandText = "SELECT TIPO_TRANSACAO, DES_TIPO_TRANSACAO FROM FAT_TIPO_TRANSACAO" + filtro + " ORDER BY TIPO_TRANSACAO",
                Colunas = new[] { "Transação", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = ""
            };
        }

        /// <summary>
        /// The dealer's active salespeople (FAT_VENDEDOR), the one of the service (OFI_ATENDIMENTO.VENDEDOR) selected.
        /// </summary>
        public SelRegistro GetVendedoresAtivos(int empresa, int revenda, long contato)
        {
            int? vendedor = DbContext.ObterScalar<int?>("SELECT VENDEDOR FROM OFI_ATENDIMENTO WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CONTATO = :contato",
                new { empresa, revenda, contato });

            var sel = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Vendedor",
                fCampoDescricao = "Nome",
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fCommandText = $@"SELECT VENDEDOR, NOME FROM FAT_VENDEDOR WHERE EMPRESA = {empresa}
                                     AND REVENDA = {revenda} AND ATIVO = 'S' ORDER BY NOME",
                Colunas = new[] { "Vendedor", "Nome" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = vendedor?.ToString() ?? ""
            };
            sel.execute();
            return sel;
        }

        /// <summary>
        /// Moves the service to the department chosen (CAC_CONTATO.DEPARTAMENTO).
        /// </summary>
        public MultiplasMensagensDeRetornoModel AlteraDepartamento(SelRegistroModel departamento, int usuario)
        {
            if (!int.TryParse(departamento.Selecionados?.Split(';', ',').FirstOrDefault(), out int codigoDepartamento))
            {
                throw new BeltaroException("Departamento não informado.", "", null, CodigoStatusWarning);
            }

            VerificaAtendimentoDeOutroUsuario(departamento.Empresa, departamento.Revenda, departamento.Contato, usuario);
            selPecaPai.VerificaAtendimentoJaEnviadoAoCaixa(departamento.Empresa, departamento.Revenda, departamento.Contato, false);

            new CacContatoModulo().AlteraDepartamentoContato(departamento.Empresa, departamento.Revenda, departamento.Contato, codigoDepartamento);

            return new MultiplasMensagensDeRetornoModel
            {
                MensagensDeSucesso = string.Format("{0} alterado com sucesso!", "Departamento")
            };
        }

        /// <summary>
        /// Sets the salesperson chosen on the service (OFI_ATENDIMENTO.VENDEDOR).
        /// </summary>
        public void AlteraVendedor(SelRegistroModel vendedor, int usuario)
        {
            if (!int.TryParse(vendedor.Selecionados?.Split(';', ',').FirstOrDefault(), out int codigoVendedor))
            {
                throw new BeltaroException("Vendedor não informado.", "", null, CodigoStatusWarning);
            }

            VerificaAtendimentoDeOutroUsuario(vendedor.Empresa, vendedor.Revenda, vendedor.Contato, usuario);

            const string sql = @"UPDATE OFI_ATENDIMENTO
                                    SET VENDEDOR = :codigoVendedor
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND CONTATO = :Contato";

            DbContext.Execute(sql, new { codigoVendedor, vendedor.Empresa, vendedor.Revenda, vendedor.Contato });
        }

        /// <summary>
        /// Gives the service to another client: the contact (CAC_CONTATO.CLIENTE) and the invoice and billing client of
        /// the service that were the old one; the withheld taxes and totals are worked out again for the new client.
        /// </summary>
        public void TrocaCliente(int empresa, int revenda, long contato, int clienteAntigo, int clienteAtual)
        {
            selPecaPai.VerificaAtendimentoJaEnviadoAoCaixa(empresa, revenda, contato, false);
            var parametros = new { empresa, revenda, contato, clienteAntigo, clienteAtual };

            DbContext.Execute(@"UPDATE CAC_CONTATO
                                   SET CLIENTE = :clienteAtual
                                 WHERE EMPRESA = :empresa
                                   AND REVENDA = :revenda
                                   AND CONTATO = :contato", parametros);

            DbContext.Execute(@"UPDATE OFI_ATENDIMENTO
                                   SET CLIENTE_EMISSAO_NF = CASE WHEN CLIENTE_EMISSAO_NF = :clienteAntigo OR CLIENTE_EMISSAO_NF IS NULL THEN :clienteAtual ELSE CLIENTE_EMISSAO_NF END,
                                       CLIENTE_FATURAMENTO = CASE WHEN CLIENTE_FATURAMENTO = :clienteAntigo OR CLIENTE_FATURAMENTO IS NULL THEN :clienteAtual ELSE CLIENTE_FATURAMENTO END
                                 WHERE EMPRESA = :empresa
                                   AND REVENDA = :revenda
                                   AND CONTATO = :contato", parametros);

            RecalculaIR(empresa, revenda, contato);
            Totaliza(empresa, revenda, contato);
        }

        /// <summary>
        /// Releases every committed item of the service (the stock goes back).
        /// </summary>
        public string DescomprometerTodosItens(int empresa, int revenda, long contato, int usuarioLogado)
        {
            VerificaAtendimentoDeOutroUsuario(empresa, revenda, contato, usuarioLogado);
            DescomprometeItensDoAtendimento(empresa, revenda, contato, usuarioLogado, null);
            return "Itens descomprometidos com sucesso!";
        }

        /// <summary>
        /// Releases one committed item of the service (the stock it holds goes back) and marks it not committed.
        /// </summary>
        public void DescomprometerUmItem(PecPecaBalcaoModel item, long contato, int usuarioLogado)
        {
            PecPecaBalcaoModel itemGravado = VerificaItemDoAtendimento(item.Empresa, item.Revenda, contato, item.ItemEstoque, item.Ordem);

            DescomprometeItem(itemGravado, null);

            const string sql = @"UPDATE PEC_PECA_BALCAO
                                    SET COMPROMETIDO = 'N',
                                        QTDE_COMPROMETIDA = 0,
                                        USUARIO = :usuarioLogado
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND ATENDE_BALCAO = :contato
                                    AND ITEM_ESTOQUE = :ItemEstoque
                                    AND ORDEM = :Ordem";

            DbContext.Execute(sql, new { usuarioLogado, itemGravado.Empresa, itemGravado.Revenda, contato, itemGravado.ItemEstoque, itemGravado.Ordem });
        }
    }
}
