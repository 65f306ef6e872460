using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Pecas.Modulos;
using MelveLin.Pecas.Relatorios;
using Xunit;

namespace MelveLin.Tests.Pecas
{
    /// <summary>
    /// Parts selection and kits: the checklists of a service kit, the raw-material rule
    /// of production orders and the item lines of the counter quotation.
    /// </summary>
    public class PecKitMateriaPrimaOrcamentoTests
    {
        /// <summary>
        /// Keeps the checklists of one kit as the table would: every read returns fresh rows, a
        /// delete removes only the row with the given checklist and ORDEM, and an update of ORDEM
        /// is stored.
        /// </summary>
        public class ContextoKit : ContextoGravado
        {
            public List<(int Checklist, int Ordem)> Linhas = new List<(int, int)>();

            protected override object Invoke(MethodInfo metodo, object[] args)
            {
                var resposta = base.Invoke(metodo, args);
                if (metodo.ReturnType == typeof(List<PecKitChecklistModel>))
                    return Linhas.Select(l => new PecKitChecklistModel { Empresa = 1, Kit = 5, Checklist = l.Checklist, Ordem = l.Ordem }).ToList();
                if (metodo.Name == nameof(IMelveLinDbContext.ExecuteCommand) && args[1] is PecKitChecklistModel linha)
                {
                    var sql = (string)args[0];
                    if (sql.TrimStart().StartsWith("DELETE"))
                        return Linhas.RemoveAll(l => l.Checklist == linha.Checklist && l.Ordem == linha.Ordem);
                    Linhas = Linhas.Select(l => l.Checklist == linha.Checklist ? (l.Checklist, linha.Ordem.Value) : l).ToList();
                    return 1;
                }
                return resposta;
            }
        }

        [Fact]
        public void Removing_two_checklists_from_a_kit_in_one_sync_removes_both()
        {
            var contexto = (ContextoKit)(object)DispatchProxy.Create<IMelveLinDbContext, ContextoKit>();
            contexto.Linhas = new List<(int, int)> { (11, 1), (12, 2), (13, 3) };
            var modulo = ContextoGravado.Modulo<PecKitChecklistModulo>(contexto.Contexto);

            modulo.IncluiExcluiCheckList(new InserePecKitChecklistModel { Empresa = 1, Kit = 5, Selecionados = "13" });

            Assert.Equal(new[] { 13 }, contexto.Linhas.Select(l => l.Checklist));
        }

        // The production order (ORDEM_PRODUCAO 'S') lists tax code 10 as raw material.
        [Theory]
        [InlineData(10, false)]
        [InlineData(20, true)]
        public void A_production_order_takes_raw_material_and_refuses_other_items(int codigoTributacao, bool recusado)
        {
            var contexto = ContextoGravado.Novo();
            contexto.Respostas[typeof(char?)] = (char?)'S';
            contexto.Respostas[typeof(string)] = "10";
            if (!recusado)
                contexto.Respostas[typeof(int?)] = (int?)codigoTributacao;
            var modulo = ContextoGravado.Modulo<SelPecaPaiSelectionModulo>(contexto.Contexto);

            var erro = Record.Exception(() => modulo.VerificaSomenteMateriaPrimaEmOsIndustrializacao(new IdentificadorBaseAtendimentoModel { Empresa = 1, Revenda = 1 }, 300, codigoTributacao));

            if (recusado)
                Assert.IsType<BeltaroParametrosRequestInvalidos>(erro);
            else
                Assert.Null(erro);
        }

        [Fact]
        public void A_quotation_line_of_a_free_item_is_printed()
        {
            // Unit price zero, no discount and no retained ICMS or FCP-ST.
            var item = new PecPecaBalcaoModel { ItemEstoquePub = "A1", ItemEstoquePubPaf = "A1", DesItemEstoque = "Brinde", Quantidade = 1, ValUnitario = 0, ValDesconto = 0 };
            var formato = new System.Globalization.NumberFormatInfo { NumberDecimalSeparator = ",", NumberGroupSeparator = "." };

            var linha = typeof(PecRelatorioOrcamentoAtendimentoBalcao).GetMethod("FormataLinhaDetalhesAtendimento", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(new PecRelatorioOrcamentoAtendimentoBalcao(), new object[] { new iTextSharp.text.Document(iTextSharp.text.PageSize.A4), item, new PecInformacoesItemOrcamentoModel(), formato, false, false, new ConfiguraImpressaoOrcamentoModel { CkbImprimeDesconto = true } });

            Assert.NotNull(linha);
        }
    }
}
