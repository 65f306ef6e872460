using MelveLin.DTO.Models.Geral;
using MelveLin.Pecas.Modulos;
using Xunit;

namespace MelveLin.Tests.Pecas
{
    public class SelPecaPaiOrigemTests
    {
        // The parts selection tells counter and workshop origins apart by ranges of CodigoOperacoesPecas.
        [Theory]
        [InlineData(CodigoOperacoesPecas.BalcaoPecasBalcao, true, false)]
        [InlineData(CodigoOperacoesPecas.BalcaoPecasNotaFatura, true, false)]
        [InlineData(CodigoOperacoesPecas.BalcaoPecasGarantia, true, false)]      // outside the range, tested on its own
        [InlineData(CodigoOperacoesPecas.BalcaoServicos, false, false)]          // the end of the counter range
        [InlineData(CodigoOperacoesPecas.OficinaSolicitacaoPeca, false, true)]
        [InlineData(CodigoOperacoesPecas.OficinaDepartamento, false, true)]
        [InlineData(CodigoOperacoesPecas.OficinaOrdemServicoAtendimento, false, true)]
        [InlineData(CodigoOperacoesPecas.OficinaOrdemServicoCaixa, false, false)] // closing an OS is not a workshop sale
        public void The_origin_code_ranges_pick_counter_and_workshop(CodigoOperacoesPecas origem, bool balcao, bool oficina)
        {
            var modulo = SelPecaPaiOrigemModulo.TestaOrigem(new IdentificadorBaseAtendimentoModel { CodigoOrigem = (int)origem });

            Assert.Equal(balcao, modulo.VerificaSeAtendimentoBalcao());
            Assert.Equal(oficina, modulo.AtendimentoOficina());
        }
    }
}
