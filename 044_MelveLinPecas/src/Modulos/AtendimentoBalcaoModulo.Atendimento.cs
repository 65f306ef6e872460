using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Atendimentos;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// The life of a counter service (OFI_ATENDIMENTO, CAC_CONTATO and its items in PEC_PECA_BALCAO): opening,
    /// removing items, closing, cancelling and the checks made before it goes to the cashier.
    /// </summary>
    public partial class AtendimentoBalcaoModulo
    {
        /// <summary>
        /// Opens the counter service (OFI_ATENDIMENTO) of a new contact for the client, with the user's salesperson
        /// (FAT_VENDEDOR) and the validity the parts parameters give; contatoOrigem, when above 0, is the contact it
        /// came from.
        /// </summary>
        public static void CriaAtendimento(int empresa, int revenda, long contato, int usuario, int cliente, long contatoOrigem = 0)
        {
            var modulo = new AtendimentoBalcaoModulo();

            // A user who is not a salesperson is stored with salesperson 0.
            int vendedor = modulo.DbContext.ObterScalar<int?>("SELECT VENDEDOR FROM FAT_VENDEDOR WHERE EMPRESA = :empresa AND REVENDA = :revenda AND USUARIO = :usuario",
                new { empresa, revenda, usuario }) ?? 0;

            int? diasValidade = PecParametroModulo.GetParametroDiaValidadeAtendimento(empresa, revenda);
            DateTime? dataValidade = diasValidade.HasValue
                ? GerCalendario.CalculaDataValidade(empresa, revenda, DateTime.Now, diasValidade.Value)
                : (DateTime?)null;

            const string sql = @"INSERT INTO OFI_ATENDIMENTO
                                        (EMPRESA, REVENDA, CONTATO, ORIGEM, SITUACAO, USUARIO, VENDEDOR, BRIRAZO_SOLICITACAO,
                                         CLIENTE_EMISSAO_NF, CLIENTE_FATURAMENTO, DTA_AGENDAMENTO, DTA_VALIDADE, CONTATO_ORIGEM)
                                 VALUES (:empresa, :revenda, :contato, 'P', '0', :usuario, :vendedor, 1,
                                         :cliente, :cliente, :dataAgendamento, :dataValidade, :contatoOrigem)";

            modulo.DbContext.Execute(sql, new
            {
                empresa,
                revenda,
                contato,
                usuario,
                vendedor,
                cliente,
                dataAgendamento = DateTime.Now,
                dataValidade,
                contatoOrigem = contatoOrigem > 0 ? contatoOrigem : (long?)null
            });
        }

        /// <summary>
        /// Takes one item (stock item and line ORDEM) out of the service: the quantity it holds in negotiation goes back
        /// to stock and the line is deleted.
        /// </summary>
        public static void RemoveItemDoAtendimento(int empresa, int revenda, long contato, int usuario, int itemEstoque, int? ordem, DateTime? dataProcessamento)
        {
            var modulo = new AtendimentoBalcaoModulo();
            PecPecaBalcaoModel item = GetPecaSelecionada(empresa, revenda, contato, itemEstoque, ordem);
            if (item == null)
            {
                return;
            }

            modulo.DescomprometeItem(item, dataProcessamento);

            const string sql = @"DELETE FROM PEC_PECA_BALCAO
                                  WHERE EMPRESA = :empresa
                                    AND REVENDA = :revenda
                                    AND ATENDE_BALCAO = :contato
                                    AND ITEM_ESTOQUE = :itemEstoque
                                    AND ORDEM = :ordem";

            modulo.DbContext.Execute(sql, new { empresa, revenda, contato, itemEstoque, ordem });
        }

        /// <summary>
        /// Gives the committed quantity of an item back to stock (negotiation down by it), except for exchange (subtype
        /// P) items, which are committed without moving stock.
        /// </summary>
        private void DescomprometeItem(PecPecaBalcaoModel item, DateTime? dataProcessamento)
        {
            decimal quantidadeComprometida = item.QtdeComprometida ?? 0;
            if (item.Comprometido != 'S' || quantidadeComprometida <= 0)
            {
                return;
            }

            if (SelPecaPaiSelectionModulo.SubTipoTransacao(item.TipoTransacao) != "P")
            {
                new MovimentaItemModulo(DbContext).MovimentaItem(item.Empresa, item.Revenda, item.ItemEstoque, "NEGOCIACAO", "BALCAO", -Convert.ToDouble(quantidadeComprometida), dataProcessamento);
            }
        }

        /// <summary>
        /// Releases every committed item of the service (the stock they hold in negotiation goes back) and marks them not
        /// committed.
        /// </summary>
        public static void DescomprometeItensDoAtendimento(int empresa, int revenda, long contato, int usuario, DateTime? dataProcessamento)
        {
            var modulo = new AtendimentoBalcaoModulo();

            foreach (PecPecaBalcaoModel item in GetPecasSelecionadas(empresa, revenda, contato))
            {
                modulo.DescomprometeItem(item, dataProcessamento);
            }

            const string sql = @"UPDATE PEC_PECA_BALCAO
                                    SET COMPROMETIDO = 'N',
                                        QTDE_COMPROMETIDA = 0,
                                        USUARIO = :usuario
                                  WHERE EMPRESA = :empresa
                                    AND REVENDA = :revenda
                                    AND ATENDE_BALCAO = :contato";

            modulo.DbContext.Execute(sql, new { empresa, revenda, contato, usuario });
        }

        /// <summary>
        /// Takes the service's items off the purchase providence list: the pending rows of the contact (OFI_PECA_PENDENTE)
        /// not yet acted on (status 0, no purchase order) and not tied to a workshop order or request are deleted, so no
        /// purchase is suggested for a cancelled service.
        /// </summary>
        public static void RetiraQuantidadeDaOrdem(int empresa, int revenda, long contato, DateTime dataProcessamento)
        {
            const string sql = @"DELETE FROM OFI_PECA_PENDENTE
                                  WHERE EMPRESA = :empresa
                                    AND REVENDA = :revenda
                                    AND CONTATO = :contato
                                    AND STATUS_PROVIDENCIA = '0'
                                    AND PEDIDO IS NULL
                                    AND NRO_OS IS NULL
                                    AND NRO_SOLICITACAO IS NULL";

            new AtendimentoBalcaoModulo().DbContext.Execute(sql, new { empresa, revenda, contato });
        }

        /// <summary>
        /// Cancels (status 9) the purchase providences of the contact still open (status 0).
        /// </summary>
        public static void CancelaStatusProvidenciaAtendimento(int empresa, int revenda, long contato)
        {
            const string sql = @"UPDATE OFI_PECA_PENDENTE
                                    SET STATUS_PROVIDENCIA = '9'
                                  WHERE EMPRESA = :empresa
                                    AND REVENDA = :revenda
                                    AND CONTATO = :contato
                                    AND STATUS_PROVIDENCIA = '0'";

            new AtendimentoBalcaoModulo().DbContext.Execute(sql, new { empresa, revenda, contato });
        }

        /// <summary>
        /// Deletes the service: its items, payment terms and the attendance row.
        /// </summary>
        public static void DeletaAtendimento(int empresa, int revenda, long contato)
        {
            var modulo = new AtendimentoBalcaoModulo();
            var parametros = new { empresa, revenda, contato };

            modulo.DbContext.Execute("DELETE FROM PEC_PECA_BALCAO WHERE EMPRESA = :empresa AND REVENDA = :revenda AND ATENDE_BALCAO = :contato", parametros);
            modulo.DbContext.Execute("DELETE FROM OFI_FORMA_PAGAMENTO WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CONTATO = :contato AND ORIGEM = 'P'", parametros);
            modulo.DbContext.Execute("DELETE FROM OFI_ATENDIMENTO WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CONTATO = :contato", parametros);
        }

        /// <summary>
        /// Sets the situation and result of the contact (CAC_CONTATO); a closed contact ('F') gets the closing date
        /// (dataProcessamento, else now).
        /// </summary>
        public void AtualizaSituacaoContato(int empresa, int revenda, long contato, char situacao, char resultado, DateTime? dataProcessamento)
        {
            const string sql = @"UPDATE CAC_CONTATO
                                    SET SITUACAO = :situacao,
                                        RESULTADO = :resultado,
                                        DTA_FECHAMENTO = :dataFechamento
                                  WHERE EMPRESA = :empresa
                                    AND REVENDA = :revenda
                                    AND CONTATO = :contato";

            DbContext.Execute(sql, new
            {
                empresa,
                revenda,
                contato,
                situacao = situacao.ToString(),
                resultado = resultado.ToString(),
                dataFechamento = situacao == 'F' ? dataProcessamento ?? DateTime.Now : (DateTime?)null
            });
        }

        /// <summary>
        /// Sets the situation of the service (OFI_ATENDIMENTO.SITUACAO).
        /// </summary>
        public void AtualizaSituacaoAtendimento(int empresa, int revenda, long contato, int situacao)
        {
            const string sql = @"UPDATE OFI_ATENDIMENTO
                                    SET SITUACAO = :situacao
                                  WHERE EMPRESA = :empresa
                                    AND REVENDA = :revenda
                                    AND CONTATO = :contato";

            DbContext.Execute(sql, new { empresa, revenda, contato, situacao = situacao.ToString() });
        }

        /// <summary>
        /// Whether the transaction type of the service is a return (subtype D).
        /// </summary>
        public bool TransacaoDeDevolucao(int empresa, int revenda, long contato)
        {
            string tipoTransacao = CacContatoModulo.ObterTipoTransacao(empresa, revenda, contato);
            if (string.IsNullOrEmpty(tipoTransacao))
            {
                return false;
            }

            return BuscaDadosTransacao(tipoTransacao)?.SubTipoTransacao == 'D';
        }

        /// <summary>
        /// Refuses (412) the work when the service was opened by another user (OFI_ATENDIMENTO.USUARIO).
        /// </summary>
        public void VerificaAtendimentoDeOutroUsuario(int empresa, int revenda, long contato, int usuario)
        {
            const string sql = @"SELECT USUARIO
                                   FROM OFI_ATENDIMENTO
                                  WHERE EMPRESA = :empresa
                                    AND REVENDA = :revenda
                                    AND CONTATO = :contato";

            int? usuarioAtendimento = DbContext.ObterScalar<int?>(sql, new { empresa, revenda, contato });

            if (usuarioAtendimento.HasValue && usuarioAtendimento.Value != usuario)
            {
                throw new BeltaroException($"Atendimento [{contato}] pertence ao usuário [{usuarioAtendimento.Value}]. Operação não permitida.", "", null, CodigoStatusWarning);
            }
        }

        /// <summary>
        /// Refuses (412) taking an item out of the service when the service is already at the cashier, was cancelled,
        /// or the item is already on a printed romaneio or dispatched.
        /// </summary>
        public void ItemPodeSerExcluido(int empresa, int revenda, long contato, int usuario, int itemEstoque, int? ordem, int codigoOrigem)
        {
            selPecaPai.VerificaSeAtendimentoFoiCancelado(empresa, revenda, contato, true);
            selPecaPai.VerificaAtendimentoJaEnviadoAoCaixa(empresa, revenda, contato, false);

            PecPecaBalcaoModel item = VerificaItemDoAtendimento(empresa, revenda, contato, itemEstoque, ordem);

            if ((item.QtdeRomaneio ?? 0) > 0)
            {
                throw new BeltaroException($"Item [{item.ItemEstoquePub}] já possui romaneio impresso e não pode ser excluído.", "", null, CodigoStatusWarning);
            }

            if ((item.QtdExpedicao ?? 0) > 0)
            {
                throw new BeltaroException($"Item [{item.ItemEstoquePub}] já foi expedido e não pode ser excluído.", "", null, CodigoStatusWarning);
            }
        }

        /// <summary>
        /// Works the IPI of the item out again from its total (base = item total; value = base x IPI rate, to four places
        /// when the dealer uses four decimal places, else two), writes base and value to the item and adds the base to
        /// valorTotalBaseIPI. Brands of type 'M' (motorcycles) take the IPI over the unit price with four places before
        /// the quantity. Returns the new IPI value.
        /// </summary>
        public decimal? AlteraValorEBaseIPI(PecPecaBalcaoModel item, string tipoMarca, bool usaQuatroCasasDecimais, ref double valorTotalBaseIPI)
        {
            decimal aliquota = item.AliquotaIpi ?? 0;
            int casas = usaQuatroCasasDecimais ? 4 : 2;

            decimal baseIpi = tipoMarca == "M" && item.ValUnitario4Casas.HasValue
                ? Math.Round(item.ValUnitario4Casas.Value * item.Quantidade - item.ValDesconto, 2)
                : item.ValTotal;

            decimal valorIpi = Math.Round(baseIpi * aliquota / 100, casas);

            item.BaseIpi = baseIpi;
            item.ValIpi = valorIpi;
            valorTotalBaseIPI += Convert.ToDouble(baseIpi);

            const string sql = @"UPDATE PEC_PECA_BALCAO
                                    SET BASE_IPI = :BaseIpi,
                                        VAL_IPI = :ValIpi
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND ATENDE_BALCAO = :AtendeBalcao
                                    AND ITEM_ESTOQUE = :ItemEstoque
                                    AND ORDEM = :Ordem";

            DbContext.Execute(sql, new { item.BaseIpi, item.ValIpi, item.Empresa, item.Revenda, item.AtendeBalcao, item.ItemEstoque, item.Ordem });

            return valorIpi;
        }

        /// <summary>
        /// Puts the quantity of the item the stock cannot serve (required less available) in a new counter service of the
        /// same client, opened from the contact. With retiraDoAtendimentoOrigem
        /// the origin service keeps only the available quantity (the line goes when none is available). local is the
        /// stock place the available quantity is read from. Returns the message for the user.
        /// </summary>
        public string AdicionaItemEmNovoAtendimento(ProvidenciaItemAtendimentoModel item, string local, bool retiraDoAtendimentoOrigem)
        {
            PecPecaBalcaoModel pecaOrigem = GetPecaSelecionada(item.Empresa, item.Revenda, item.Contato, item.ItemEstoque, item.Ordem);
            if (pecaOrigem == null)
            {
                throw new BeltaroException($"Item [{item.ItemEstoquePubPaf}] não encontrado no atendimento [{item.Contato}].", "", null, CodigoStatusWarning);
            }

            decimal disponivel = Math.Max(0, (decimal)new MovimentaItemModulo(DbContext).MovimentaItem(item.Empresa, item.Revenda, item.ItemEstoque, "DISPONIVEL", local, 0, null));
            disponivel = Math.Min(disponivel, pecaOrigem.Quantidade);
            decimal quantidadeNova = pecaOrigem.Quantidade - disponivel;
            if (quantidadeNova <= 0)
            {
                return $"Item [{item.ItemEstoquePubPaf}] possui estoque disponível para o atendimento.";
            }

            // The new contact copies the origin one (department, kind, client), with the counter's contact form and
            // traffic origin of the parts parameters when set, and the origin contact as its source.
            var cacContatoModulo = new CacContatoModulo();
            CacDetalheContatoModel dadosContato = cacContatoModulo.DadosContato(item.Empresa, item.Revenda, item.Contato);
            PecParametrosNovoContato parametrosContato = new PecParametroModulo().GetParametrosNovoContato(item.Empresa, item.Revenda);
            int novoContato = cacContatoModulo.NovoContato("A", "ATENDIMENTO BALCAO", dadosContato.AtivoPassivo, "P", dadosContato.Departamento,
                dadosContato.TipoContato, dadosContato.SubtipoContato, item.Usuario, item.Usuario, dadosContato.Cliente,
                parametrosContato?.FormaContato ?? dadosContato.FormaContato, parametrosContato?.OrigemTrafego ?? dadosContato.OrigemTrafego,
                item.Empresa, item.Revenda, item.Contato);
            CriaAtendimento(item.Empresa, item.Revenda, novoContato, item.Usuario, item.CodigoCliente, item.Contato);

            PecPecaBalcaoModel pecaNova = PecaProporcional(pecaOrigem, quantidadeNova);
            pecaNova.AtendeBalcao = novoContato;
            pecaNova.Ordem = 1;
            pecaNova.Comprometido = 'N';
            pecaNova.QtdeComprometida = 0;
            pecaNova.QtdeRomaneio = 0;
            pecaNova.Situacao = 'A';
            pecaNova.Usuario = item.Usuario;

            const string sqlInsert = @"INSERT INTO PEC_PECA_BALCAO
                                              (EMPRESA, REVENDA, ATENDE_BALCAO, ITEM_ESTOQUE, ORDEM, QUANTIDADE, QTDE_DISPONIVEL,
                                               VAL_DESCONTO, VAL_UNITARIO, VAL_TOTAL, TIPO_TRANSACAO, USUARIO)
                                       VALUES (:Empresa, :Revenda, :AtendeBalcao, :ItemEstoque, :Ordem, :Quantidade, :QtdeDisponivel,
                                               :ValDesconto, :ValUnitario, :ValTotal, :TipoTransacao, :Usuario)";

            DbContext.Execute(sqlInsert, pecaNova, useNomePropriedadesParams: true);
            DbContext.Execute(SqlUpdatePecPecaBalcao(pecaNova), pecaNova, useNomePropriedadesParams: true);

            if (retiraDoAtendimentoOrigem)
            {
                if (disponivel <= 0)
                {
                    RemoveItemDoAtendimento(item.Empresa, item.Revenda, item.Contato, item.Usuario, item.ItemEstoque, item.Ordem, null);
                }
                else
                {
                    PecPecaBalcaoModel pecaRestante = PecaProporcional(pecaOrigem, disponivel);
                    DbContext.Execute(SqlUpdatePecPecaBalcao(pecaRestante), pecaRestante, useNomePropriedadesParams: true);
                }
            }

            return $"Item [{item.ItemEstoquePubPaf}] incluído no novo atendimento [{novoContato}] com a quantidade [{quantidadeNova:0.###}] sem estoque.";
        }

        /// <summary>
        /// A copy of the item for another quantity, with totals, discount and taxes in the same proportion.
        /// </summary>
        private static PecPecaBalcaoModel PecaProporcional(PecPecaBalcaoModel peca, decimal quantidade)
        {
            decimal fator = peca.Quantidade > 0 ? quantidade / peca.Quantidade : 0;
            PecPecaBalcaoModel copia = GetPecaSelecionada(peca.Empresa, peca.Revenda, peca.AtendeBalcao, peca.ItemEstoque, peca.Ordem);

            copia.Quantidade = quantidade;
            copia.ValTotal = Math.Round(peca.ValTotal * fator, 2);
            copia.ValDesconto = Math.Round(peca.ValDesconto * fator, 2);
            copia.BaseIpi = peca.BaseIpi.HasValue ? Math.Round(peca.BaseIpi.Value * fator, 2) : (decimal?)null;
            copia.ValIpi = peca.ValIpi.HasValue ? Math.Round(peca.ValIpi.Value * fator, 4) : (decimal?)null;
            copia.BaseIcmsRetido = peca.BaseIcmsRetido.HasValue ? Math.Round(peca.BaseIcmsRetido.Value * fator, 2) : (decimal?)null;
            copia.ValorIcmsRetido = peca.ValorIcmsRetido.HasValue ? Math.Round(peca.ValorIcmsRetido.Value * fator, 2) : (decimal?)null;
            copia.ValFcpSt = peca.ValFcpSt.HasValue ? Math.Round(peca.ValFcpSt.Value * fator, 2) : (decimal?)null;
            return copia;
        }
    }
}
