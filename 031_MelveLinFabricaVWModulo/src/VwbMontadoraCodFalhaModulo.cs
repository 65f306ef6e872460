/*
 * Offers two read-only views of VWB_MONTADORA_COD_FALHA: a lookup definition for choosing one
 * failure code by its description, and a single description fetched by code. Neither method
 * changes the table.
 */
using System.Data;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.VW.Modulo
{
    public class VwbMontadoraCodFalhaModulo : BaseModulo
    {
        public SelRegistro SelRegistroCodFalha(BuscaSelRegistro pFiltro)
        {
            var result = new SelRegistro();
            {
                // The object gets a numeric key, headers matching the two selected columns, a
                // single choice, ordering by description and the caller's current selection. It is
                // returned as configured.
                result.fChaveTipoString = false;
                result.fSeparadorCampo = ".";
                result.fSeparadorRegistro = ",";
                result.fCampoChave = "Cód.Falha";
                result.fCampoDescricao = "Descrição";
                result.Colunas = new string[] { "Cód.Falha", "Descrição" };
                result.fCommandText = @"select COD_FALHA,
                                                 DES_COD_FALHA
                                            from VWB_MONTADORA_COD_FALHA
                                           order by DES_COD_FALHA";
                result.fIndice = 0;
                result.fMultiplaEscolha = false;
                result.fSelecionados = pFiltro.Selecionados;
            }
            return result;
        }

        public string RetornaDesCodigoFalha(int? codFalha, IDbTransaction transaction = null)
        {
            // The nullable codFalha is bound to :codFalha, and the description column is read
            // directly into a string.
            var result = DbContext.Obter<string>(@"select DES_COD_FALHA
                                                from VWB_MONTADORA_COD_FALHA
                                               where COD_FALHA = :codFalha", new
            {
                codFalha
            }, transaction);
            return result;
        }
    }
}
