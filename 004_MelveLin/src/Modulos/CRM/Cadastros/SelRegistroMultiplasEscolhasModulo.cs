using MelveLin.DTO.Models.CRM.Cadastros;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Modulos.CRM.Cadastros
{
    /// <summary>
    /// Record selection of the choices that can still be added to a question.
    /// </summary>
    public static class SelRegistroMultiplasEscolhasModulo
    {
        /// <summary>
        /// The company's choices (CAC_ESCOLHA) that the question does not have yet in
        /// CAC_QUE_ESCOLHA, ordered by code.
        /// </summary>
        public static SelRegistro SelRegistroListaQuestoes(ModelAuxiliar pFiltro)
        {
            return new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Código;Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = @"select E.ESCOLHA,
                                        E.DES_ESCOLHA
                                   from CAC_ESCOLHA E
                                  where E.EMPRESA = :Empresa
                                    and E.ESCOLHA not in (select QE.ESCOLHA
                                                            from CAC_QUE_ESCOLHA QE
                                                           where QE.EMPRESA = :Empresa
                                                             and QE.QUESTAO = :Questao)
                                  order by E.ESCOLHA",
                Parameters = new { pFiltro.Empresa, pFiltro.Questao },
                Colunas = new string[] { "Código", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados
            };
        }
    }
}
