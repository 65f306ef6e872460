/*
 * Offers two read-only views of VWB_MONTADORA_CAUSADOR_PROB: a lookup definition for picking one
 * code by its description, and one description fetched by its code. Neither method writes to the
 * table.
 */
namespace MelveLin.Fabrica.VW.Modulo
{
    using System.Data;
    using Infra.Modulos;
    using Utils.CNPComponentes;
    using MelveLin.DTO.Models.Fabrica.VW;

    public class VwbMontadoraCausadorProbModulo : BaseModulo
    {
        public SelRegistro SelRegistroCausadorProblema(BuscaSelRegistro pFiltro)
        {
            var result = new SelRegistro();
            {
                // The object gets a numeric key, headers matching the two selected columns, a
                // single choice, ordering by description and the caller's current selection from
                // pFiltro. It is returned as configured.
                result.fChaveTipoString = false;
                result.fSeparadorCampo = ".";
                result.fSeparadorRegistro = ",";
                result.fCampoChave = "Causador";
                result.fCampoDescricao = "Descrição";
                result.Colunas = new string[] { "Causador", "Descrição" };
                result.fCommandText = @"select CAUSADOR_PROBLEMA,
                                                 DES_CAUSADOR_PROBLEMA
                                            from VWB_MONTADORA_CAUSADOR_PROB
                                           order by DES_CAUSADOR_PROBLEMA";
                result.fIndice = 0;
                result.fMultiplaEscolha = false;
                result.fSelecionados = pFiltro.Selecionados;
            }
            return result;
        }

        public string RetornaDesCausadorProblema(int? codCausador, IDbTransaction transaction = null)
        {
            // The nullable code is bound to :codCausador, and the one description column is read
            // straight into a string.
            var result = DbContext.Obter<string>(@"select DES_CAUSADOR_PROBLEMA
                                                from VWB_MONTADORA_CAUSADOR_PROB
                                               where CAUSADOR_PROBLEMA = :codCausador", new
            {
                codCausador
            }, transaction);
            return result;
        }
    }
}
