/*
 * Runs shared payment, retreading and security code. The payment and order methods run through
 * ContextoGravado with answers primed by type and are checked against the totals or values they
 * derive. The date, AES and file-path checks use plain instances with no context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.DTO.Models.Recapagem;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.DTO.Results.Recapagem;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Recapagem.Modulos;
using MelveLin.Seguranca;
using MelveLin.Seguranca.Interfaces;
using Xunit;

namespace MelveLin.Tests.Pecas
{
    /// <summary>
    /// Shared parts modules, retreading and security: advance titles summed over all
    /// titles, a repeated condition's day offset, a day count turned into a date, merged order
    /// lines' discount, AES with the key passed in, and file paths built from parts.
    /// </summary>
    public class PecFormasPagamentoRecapagemSegurancaTests
    {
        /// <summary>
        /// Every List&lt;decimal?&gt; query answers with the given values, so each title sum below
        /// sees 100 and 50.
        /// </summary>
        private static ContextoGravado ContextoComTitulos(params decimal?[] valores)
        {
            var contexto = ContextoGravado.Novo();
            contexto.Respostas[typeof(List<decimal?>)] = valores.ToList();
            return contexto;
        }

        [Fact]
        public void Paid_and_used_advances_of_a_customer_add_up_every_title()
        {
            var modulo = ContextoGravado.Modulo<FormasPagamentoModulo>(ContextoComTitulos(100m, 50m).Contexto);

            // 100 + 50 = 150 shows every title is counted, not only the first.
            Assert.Equal(150m, modulo.ValorTotalPagoAdiantamentosCliente(1, 1, 9, 5, false));
            Assert.Equal(150m, modulo.ValorTotalUtilizadoAdiantamentosCliente(1, 1, 5, false));
        }

        [Fact]
        public void Used_and_paid_amounts_of_the_difference_calculation_add_up_every_title()
        {
            var modulo = ContextoGravado.Modulo<FormasPagamentoModulo>(ContextoComTitulos(100m, 50m).Contexto);

            Assert.Equal(150m, modulo.ValorUtilizadoTitulo(1, 1, 5, 0));
            Assert.Equal(150m, modulo.ValorPagoTitulo(1, 1, 9, 5));
        }

        [Fact]
        public void A_repeated_condition_is_moved_by_the_repeat_count_once()
        {
            var contexto = ContextoGravado.Novo();
            // Condition 7 has 30 days, and a repeat count of 1 yields 31, so the count is added
            // once.
            contexto.Respostas[typeof(List<FatCondicaoDiasModel>)] = new List<FatCondicaoDiasModel> { new FatCondicaoDiasModel { Condicao = 7, QuantidadeDias = 30 } };
            var modulo = ContextoGravado.Modulo<FormasPagamentoModulo>(contexto.Contexto);
            var item = new ValorPagamentoRequest { Empresa = 1, Revenda = 1, Contato = 9, Valor = 10m, CondicaoSelecionada = new OfiFormaPagamentoModel { Condicao = 7, ValorTaxaAdicional = 0 } };

            modulo.CalculaNumeroDiasEInsereFormaPagamento(item, 1);

            // The last parameter object is the inserted payment line, cast to read its day count.
            var linha = (OfiFormaPagamentoAuxiliarPost)contexto.Parametros.Last();
            Assert.Equal(31, linha.NumeroDeDias);
        }

        [Fact]
        public void A_day_count_becomes_the_date_that_many_days_ahead()
        {
            // A null date with 1 day gives tomorrow. Only the date part is compared, so the time
            // of day is ignored.
            var data = (DateTime)new ValorPagamentoModulo().RetornaNumeroDiasDeAcordoComAData(null, 1);

            Assert.Equal(DateTime.Today.AddDays(1), data.Date);
        }

        [Fact]
        public void Merged_lines_of_a_detailed_order_add_up_their_discounts()
        {
            var modulo = ContextoGravado.Modulo<JunIntegracaoPedidoModulo>(ContextoGravado.Novo().Contexto);
            // The module's non-public Parametros field is set by reflection before grouping.
            typeof(JunIntegracaoPedidoModulo).GetField("Parametros", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(modulo, new JunParametroModel { AbeOsIdMovimentoAlvodor = 99 });
            // Two lines of item 3 in movement 1 merge: quantity 1 + 2 = 3, total 90 + 180 = 270,
            // discount 10 + 20 = 30.
            var itens = new List<ItensPedido>
            {
                new ItensPedido { item = new JunItemResult { id = 3 }, idMovimentacao = 1, qtd = 1, vlTotal = 90m, vlDesconto = 10m },
                new ItensPedido { item = new JunItemResult { id = 3 }, idMovimentacao = 1, qtd = 2, vlTotal = 180m, vlDesconto = 20m }
            };

            var linha = Assert.Single(modulo.AgruparItensPedidos(itens, new List<JunPedidoItemObs>()));

            Assert.Equal((3m, 270m, 30m), (linha.qtd, linha.vlTotal, linha.vlDesconto));
        }

        [Fact]
        public void Aes_uses_the_key_and_iv_passed_to_encrypt_and_decrypt()
        {
            byte[] Bytes(byte valor, int tamanho) => Enumerable.Repeat(valor, tamanho).ToArray();
            // The two instances get different constructor keys. Decrypting with the other instance
            // succeeds only if each call uses the key and IV passed to it.
            ICriptografia cifra = new AesCripto(Bytes(1, 32), Bytes(2, 16));
            ICriptografia outra = new AesCripto(Bytes(3, 32), Bytes(4, 16));

            var cifrado = cifra.Encrypt("texto", Bytes(5, 32), Bytes(6, 16));

            Assert.Equal("texto", outra.Decrypt(cifrado, Bytes(5, 32), Bytes(6, 16)));
        }

        [Fact]
        public void File_paths_keep_the_given_name_and_the_origin_file()
        {
            // Built from path parts, the last part is the name. Built from an origin and
            // destination pair, the name comes from the origin, a.txt and not b.txt.
            Assert.Equal("a.txt", new SegurancaArquivos(new[] { "/dados", "entrada", "a.txt" }).NomeArquivo);
            Assert.Equal("a.txt", new SegurancaArquivos(new ArquivoOrigemDestinoModel("/dados/entrada/a.txt", "/dados/lidos/b.txt")).NomeArquivo);
        }
    }
}
