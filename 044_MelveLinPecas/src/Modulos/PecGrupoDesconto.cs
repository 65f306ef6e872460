using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Pecas
{
    /// <summary>
    /// Filter of the discount-group selection: the company and the groups already picked. The
    /// SelRegistro built here is run by the caller (execute()).
    /// </summary>
    public class PecGrupoDesconto
    {
        public int Empresa { get; set; }

        public string Selecionados { get; set; }

        /// <summary>
        /// The company's discount groups with their discount percentage; the group code is the
        /// key and only one can be picked.
        /// </summary>
        public static SelRegistro SelRegistroGrupoDesconto(PecGrupoDesconto pFiltro)
        {
            SelRegistro selRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Grupo",
                fCampoDescricao = "Desconto",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "Grupo", "Desconto" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados,
                fCommandText = @"SELECT GRUPO_DESCONTO AS Grupo,
                                        PCT_DESCONTO AS Desconto
                                   FROM PEC_GRUPO_DESCONTO
                                  WHERE EMPRESA = :Empresa
                               ORDER BY GRUPO_DESCONTO",
                Parameters = new { pFiltro.Empresa }
            };
            return selRegistro;
        }
    }
}
