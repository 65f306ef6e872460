/*
 * Exercises PecItemEstoqueModulo.ConfereItens and the static ComparaCodItemCodBarraSemLetra
 * directly, with no database context. One test feeds a mixed list and checks the single confirmed
 * item. One checks the three refusal messages. One checks barcode matching on short and long
 * reads.
 */
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using Xunit;

namespace MelveLin.Tests.Pecas
{
    // Checking of received items: only the items in checking ("S") are confirmed with the invoice quantity,
    // and a read barcode matches the item code once the long-barcode prefix and quantity suffix are cut.
    public class ConferenciaItensTests
    {
        [Fact]
        public void ConfereItens_confirms_only_the_items_in_checking_with_the_invoice_quantity()
        {
            // Only A1 is expected back: B2 is "N", and C3's lowercase "s" is not taken as in
            // checking, so the match on Conferencia is case-sensitive. A1's QtdConferida of 1 is
            // expected to be replaced by its QuantidadeNf of 4.
            var itens = new ConfereItensModel
            {
                ItensEmConferencia = new List<ItemEmConferenciaModel>
                {
                    new ItemEmConferenciaModel { ItemEstoquePub = "A1", Conferencia = "S", QuantidadeNf = 4, QtdConferida = 1 },
                    new ItemEmConferenciaModel { ItemEstoquePub = "B2", Conferencia = "N", QuantidadeNf = 2 },
                    new ItemEmConferenciaModel { ItemEstoquePub = "C3", Conferencia = "s", QuantidadeNf = 3 },
                }
            };

            var resultado = new PecItemEstoqueModulo().ConfereItens(itens);

            var item = Assert.Single(resultado.ItensEmConferencia);
            // Besides the quantity, the confirmed item must come back with Conferido set to "S".
            Assert.Equal(("A1", 4.0, "S"), (item.ItemEstoquePub, item.QtdConferida, item.Conferido));
        }

        [Fact]
        public void ConfereItens_refuses_an_empty_list_and_lists_with_no_item_in_checking()
        {
            var modulo = new PecItemEstoqueModulo();
            var nenhumEmConferencia = new List<ItemEmConferenciaModel>
            {
                new ItemEmConferenciaModel { ItemEstoquePub = "A1", Conferencia = "N" },
                new ItemEmConferenciaModel { ItemEstoquePub = "B2" },
            };

            // An empty list is refused with its own message, distinct from a list that has items
            // but none in checking.
            Assert.Equal("Não há itens para conferir.",
                Assert.Throws<BeltaroException>(() => modulo.ConfereItens(new ConfereItensModel { ItensEmConferencia = new List<ItemEmConferenciaModel>() })).Message);
            // A one-item list whose item is not in checking names that item and carries error
            // number 2294.
            Assert.Equal("[Erro 2294] Item [A1] não está em conferência.",
                Assert.Throws<BeltaroException>(() => modulo.ConfereItens(new ConfereItensModel { ItensEmConferencia = nenhumEmConferencia.Take(1).ToList() })).Message);
            // With two items and none in checking, including B2 whose Conferencia is unset, the
            // general message is used instead of the per-item one.
            Assert.Equal("Não há itens em conferência.",
                Assert.Throws<BeltaroException>(() => modulo.ConfereItens(new ConfereItensModel { ItensEmConferencia = nenhumEmConferencia })).Message);
        }

        [Fact]
        public void ComparaCodItemCodBarraSemLetra_cuts_the_letter_prefix_and_quantity_suffix_of_long_barcodes_only()
        {
            // The 28-character read is longer than 20, so its prefix up to the first space and its
            // trailing quantity are cut, leaving 0123456789ABCDEF to equal the item code.
            Assert.True(PecItemEstoqueModulo.ComparaCodItemCodBarraSemLetra("0123456789ABCDEF", "PC 0123456789ABCDEF 00001,00"));
            // Equal short codes match as they are.
            Assert.True(PecItemEstoqueModulo.ComparaCodItemCodBarraSemLetra("12345", "12345"));

            // a barcode of up to 20 characters is compared as read
            Assert.Equal("Item/Código de Barras não encontrado!",
                Assert.Throws<BeltaroException>(() => PecItemEstoqueModulo.ComparaCodItemCodBarraSemLetra("12345", "PC 12345")).Message);
            // A long read that differs from the item code only in its last character is still
            // refused with the same exception type.
            Assert.Throws<BeltaroException>(() => PecItemEstoqueModulo.ComparaCodItemCodBarraSemLetra("0123456789ABCDEF", "PC 0123456789ABCDEX 00001,00"));
        }
    }
}
