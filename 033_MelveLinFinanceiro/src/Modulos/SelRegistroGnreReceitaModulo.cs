using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Financeiro.Modulos
{
    /// <summary>
    /// Seleção das receitas GNRE de uma UF (FIN_GNRE_RECEITAS, gravadas por IntegracaoGnreModulo.AtualizarReceitas).
    /// O próprio objeto chega como filtro no corpo da requisição (UF; Receita opcional) e monta a seleção.
    /// </summary>
    public class SelRegistroGnreReceitaModulo : BuscaSelRegistro
    {
        /// <summary>UF das receitas.</summary>
        public string UF { get; set; }

        /// <summary>Quando maior que zero, só a receita com este código.</summary>
        public int? Receita { get; set; }

        public SelRegistro SelRegistroGnreReceita(SelRegistroGnreReceitaModulo filtro)
        {
            SelRegistro selRegistro = new SelRegistro
            {
                fCommandText = @"select COD_RECEITA, DES_RECEITA
                                   from FIN_GNRE_RECEITAS
                                  where UF = :UF" +
                               (filtro.Receita > 0 ? " and COD_RECEITA = :Receita" : "") +
                               " order by COD_RECEITA",
                Parameters = new { filtro.UF, filtro.Receita },
                Colunas = new[] { "Receita", "Descrição" },
                fChaveTipoString = false,
                fCampoChave = "Receita",
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = filtro.Selecionados ?? "",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ", "
            };
            selRegistro.execute();
            return selRegistro;
        }
    }
}
